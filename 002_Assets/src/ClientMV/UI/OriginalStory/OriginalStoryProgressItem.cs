using UnityEngine;
using ClientMV.Data;
using UnityEngine.UI;
using Melvezo;
using IxmeZa;
using DG.Tweening;

namespace ClientMV.UI.OriginalStory
{
    /// <summary>
    /// 오리지널 스토리 진행도 바의 원소 한개에 해당되는 클래스
    /// </summary>
    public class OriginalStoryProgressItem : MVUIPartBehaviour {
        //#region Scene Objects
        [SceneObject("./")]
        StatusSelector selector;
        [SceneObject("./ProgressText")]
        Text progressText;
        //#endregion Scene Objects
        
        #region Public Method
        /// <summary>
        /// 이 UI 컴포넌트를 실제의 게임 데이터를 이용해 설정하기 위한 메서드
        /// </summary>
        /// <param name="data">
        /// 이 오브젝트가 표현해야 하는 데이터
        /// </param>
		public void SetData(OriginalStoryStageData data, int progress, int stageCount) {
            // Stage number 0 with no progress is forced to status 1, whatever its stored clear
            // state.
            if (data.Number == 0 && progress == 0) {
                this.selector.SetStatus(1);
            } else {
                this.selector.SetStatus((int)data.ClearData.State);
            }
            // Shown as progress over total, e.g. "3/10".
            this.progressText.text = string.Format("{0}/{1}", progress, stageCount);
        }
		#endregion Public Method
    }
}
