/*
 * Scroll cell for one stage in the stage list. SetData puts the cover sprite into three image
 * variants, sets the status from the clear state and shows the episode number. UpdateItem scales
 * the cell between 0.8 and 1 by its distance from the reference position. It also shifts the
 * cell's x by a signed offset that the two inspector values limit.
 */
using System;
using IxmeZa;
using UnityEngine;
using ClientMV.Data;
using UnityEngine.UI;
using Melvezo;

namespace ClientMV.UI.OriginalStory {
    class OriginalStoryStageScrollItem : ScrollItem {
		//#region Scene Objects
        [SceneObject("./")]
        StatusSelector statusSelector;
        [SceneObject("./CoverImage_Complete")]
		Image imgCover_complete;
        [SceneObject("./CoverImage_Locked")]
		Image imgCover_locked;
        [SceneObject("./CoverImage")]
		Image imgCover_progress;
        [SceneObject("./EpisodeText")]
		Text epsodeCountText;
        
        
        /// <summary>
        /// Caps, in item widths, how far the signed offset used for the x shift may grow; only its
        /// absolute value is used.
        /// </summary>
        [SerializeField]
        private float positionRate;
        /// <summary>
        /// Multiplies the clamped offset to give the local x position, so 0 leaves every cell at x
        /// 0.
        /// </summary>
        [SerializeField]
        private float positionValue;
        //#endregion Scene Objects

        #region Public Method
        public override void SetData(IScrollItemData data) {
			var stageData 					= data as OriginalStoryStageData;
			var sprite 						= IxmeZa.BundleResources.Load<Sprite>(stageData.CoverPath);
			this.imgCover_complete.sprite 	= sprite;
			this.imgCover_locked.sprite 	= sprite;
			this.imgCover_progress.sprite 	= sprite;

            // The clear state's integer value is used as the status index, so the enum order must
            // match the selector's status order.
            this.statusSelector.SetStatus((int)stageData.ClearData.State);
            this.epsodeCountText.text = stageData.episodeNumber.ToString();
        }   

        public override void UpdateItem(MVScrollRect.ScrollUpdateData updateData) {
            base.UpdateItem(updateData);

            float scroll 			= updateData.Content.anchoredPosition.x;
            float parentWidth 		= updateData.View.rect.width;
            float itemWidth	 	    = updateData.SlotSize.x + updateData.Spacing;
            float itemPosition 		= (((float) Index * itemWidth) + (parentWidth * 0.5f)) * -1f;
			float itemParam 		= Mathf.Clamp (Mathf.Abs (scroll - itemPosition) / itemWidth, 0f, 1f);
			float scales 			= (1f - itemParam) * (1 - 0.8f) + 0.8f;
			// Unlike itemParam this keeps its sign, so cells on either side move opposite ways;
			// for example, with positionRate 0.5 and positionValue 100, a cell two widths away
			// clamps to 0.5 and gets x = 50.
			float moveParam			= Mathf.Clamp ((scroll - itemPosition) / itemWidth, -Mathf.Abs(this.positionRate), Mathf.Abs(this.positionRate));

            base.transform.localScale 		= Vector3.one * scales;
			base.transform.localPosition 	= base.transform.localPosition.OverrideX (this.positionValue * moveParam);
        }

        #endregion Public Method
    }
}
