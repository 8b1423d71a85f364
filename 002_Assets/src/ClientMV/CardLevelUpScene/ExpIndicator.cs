/*
 * Drives a character info bar that shows the player's name, level and either an experience bar or,
 * at the maximum level, an activity-point bar, and animates it when those values change. Awake
 * looks up the child controls once, Initialize sets the starting values and picks the visible bar,
 * and PlayIncreaseAnimation tweens from the bar's current fill to the new ratio. Each fill tween
 * is registered in ActiveTweenPool under its progress bar's hash code, so a new call kills the
 * previous tween for that bar before adding its own. currentLevel and maxLevel, set in Initialize
 * and advanced by the animation, decide which branch a later call takes.
 */
using ClientMV.CommonTools;
using ClientMV.Localization;
using ClientMV.UI;
using DG.Tweening;
using Melvezo;
using IxmeZa;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 로비, 카드 레벨업 화면에서 캐릭터 정보 표시 바를 제어하는 클래스
/// </summary>

namespace ClientMV.CardLevelUpScene
{
    /// <summary> 로비, 카드 레벨업 화면에서 캐릭터 정보 표시 바를 제어하는 클래스 </summary>
    public class ExpIndicator : MonoBehaviour
    {
        private Text userNameText = null;                       // 플레이어 이름
        private Text userLevelText = null;                      // 플레이어 레벨
        private GameObject expGroup = null;                     // 경험치 게이지 관련 컨트롤러
        private Text userExpPercentageText = null;              // 유저 경험치 퍼센티지 텍스트
        private MVProgressBar userExpProgressBar;               // 유저 경험치 바
        private GameObject activityPointGroup = null;           // 활력 게이지 관련 컨트롤러
        private MVProgressBar userActivityPointProgressBar;     // 유저 활력 게이지 바
        private Text userActivityPointText;                     // 유저 활력 텍스트
        private GameObject receiveGroup = null;                 // 활력 회복 관련 컨트롤러
        /// <summary>
        /// Starts on the experience group's pivot; Initialize reassigns it to the pivot under
        /// whichever group it makes visible.
        /// </summary>
        public GameObject TrailEndPivot { get; private set; }   // 트레일 effect 도착 지점. 경험치/활력 게이지에 따라 개별 할당 필요
        /// <summary>
        /// Holds only the latest flash; PlayFlashEffect runs CleanUp on it before overwriting the
        /// reference.
        /// </summary>
        private GameObject flashGo;                             // 반짝임 이펙트
        /// <summary>
        /// Compared with maxLevel to choose between the experience bar and the activity bar;
        /// PlayIncreaseAnimation advances it on a level-up.
        /// </summary>
        private int currentLevel;
        private int maxLevel;

        #region 유니티 콜백들
        void Awake()
        {
            userNameText = gameObject.FindChildByName(typeof(Text), "CharNameText") as Text;
            userLevelText = gameObject.FindChildByName(typeof(Text), "CharLevelText") as Text;
            expGroup = gameObject.FindChildByName("ExpBarGroup");
            userExpPercentageText = expGroup.FindChildByName(typeof(Text), "ExpText") as Text;
            // Both groups contain a child named "BarFill", so each bar is searched inside its own
            // group rather than from the root.
            userExpProgressBar = expGroup.FindChildByName(typeof(MVProgressBar), "BarFill") as MVProgressBar;
            TrailEndPivot = expGroup.FindChildByName("TrailEndPivot");
            activityPointGroup = gameObject.FindChildByName("ActivityPointBarGroup");
            userActivityPointText = activityPointGroup.FindChildByName(typeof(Text), "ActivityPointText") as Text;
            userActivityPointProgressBar = activityPointGroup.FindChildByName(typeof(MVProgressBar), "BarFill") as MVProgressBar;
            receiveGroup = activityPointGroup.FindChildByName("ReceiveGroup");
            receiveGroup.SetActive(false);
        }
        /// <summary>
        /// Removes the flash effect whenever the bar is disabled.
        /// </summary>
        void OnDisable()
        {
            CleanUp();
        }
        #endregion

        #region 공용 메서드
        /// <summary>
        /// Must run before PlayIncreaseAnimation, since it records the level state that the
        /// animation branches on. The ratio userExp / maxExp is capped at 1 and truncated to a
        /// whole percent: 45 of 200 gives 0.225, shown as "22%".
        /// </summary>
        public void Initialize(
            string userName,
            int userLevel,
            int userExp, int maxExp, int maxLevel)
        {
            userNameText.CheckDefaultFont().text = userName;
            userLevelText.CheckDefaultFont().text = "Lv." + userLevel.ToString();
            float percentage = (float)userExp / (float)maxExp;
            // Caps only the upper end; experience above maxExp shows a full bar and "100%".
            percentage = Mathf.Min(1.0f, percentage);
            int percentageInt = (int)(percentage * 100);

            currentLevel = userLevel;
            this.maxLevel = maxLevel;

            // 경험치 바
            if (userLevel == maxLevel)
            {
                expGroup.SetActive(false);
                activityPointGroup.SetActive(true);
                TrailEndPivot = activityPointGroup.FindChildByName("TrailEndPivot");
                userActivityPointText.CheckDefaultFont().text = percentageInt.ToString() + "%";
                userActivityPointProgressBar.Value = percentage;
            }
            else
            {
                expGroup.SetActive(true);
                activityPointGroup.SetActive(false);
                TrailEndPivot = expGroup.FindChildByName("TrailEndPivot");
                userExpPercentageText.CheckDefaultFont().text = percentageInt.ToString() + "%";
                userExpProgressBar.Value = percentage;
            }
        }

        /// <summary>
        /// 페이드, 3D 효과 사용 시 정리 필요
        /// </summary>
        public void CleanUp()
        {
            if (flashGo != null && flashGo.transform.root.name.Equals("Root"))
            {
                EffectTool.Destroy(flashGo);
            }
        }
        #endregion

        #region 내부 함수들
        /// <summary>
        /// 경험치 바의 애니메이션 재생.
        /// </summary>
        /// <param name="toLevel">갱신된 플레이어 레벨</param>
        /// <param name="toValue">갱신된 플레이어 경험치/활력</param>
        /// <param name="toMaxValue">갱신된 플레이어 경험치/활력</param>
        public void PlayIncreaseAnimation(int toLevel, int toValue, int toMaxValue)
        {
            // The branch is chosen from the stored currentLevel, not from toLevel: at the maximum
            // level only activity points rise, a higher toLevel plays the level-up sequence, and
            // anything else is a plain experience rise. The target ratio is toValue / toMaxValue,
            // so 30 of 120 ends at 0.25 and "25%".
            if (currentLevel == maxLevel)
            {
                // 최대 레벨 기준. 활력만 상승하는 상황
                // 단순 활력 상승인 경우. 경험치 바에서 활력 바로 전환되는 경우는 화면 전환으로 반영
                expGroup.SetActive(false);
                activityPointGroup.SetActive(true);

                // Stops an activity tween still running from an earlier call so two tweens never
                // write the same bar.
                ActiveTweenPool.Instance.Kill(userActivityPointProgressBar.GetHashCode());

                float from = userActivityPointProgressBar.Value;
                // Starts from the bar's current value, so a repeated call continues from wherever
                // the stopped tween left the bar.
                var activityPointProgressTween = from.ToFloat(Mathf.Min(1f, (float)toValue / toMaxValue), 0.4f, f =>
                {
                    userActivityPointProgressBar.Value = Mathf.Min(1f, f);
                    float fillRateFloor = Mathf.Floor(f * 100);
                    userActivityPointText.CheckDefaultFont().text = fillRateFloor.ToString() + "%";
                });

                ActiveTweenPool.Instance.Add(userActivityPointProgressBar.GetHashCode(), activityPointProgressTween);
            }
            else if (toLevel > currentLevel)
            {
                // Updated before the tween starts, so the completion callback sees the new level
                // and any call arriving during the fill is judged against it.
                currentLevel = toLevel;

                // 레벨 상승 연출
                ActiveTweenPool.Instance.Kill(userExpProgressBar.GetHashCode());

                float from = userExpProgressBar.Value;
                // Fills the current bar to 100% in 0.2 seconds; a jump of several levels still
                // fills it once before the new level text appears.
                var expProgressTween = from.ToFloat(1f, 0.2f, f =>
                {
                    userExpProgressBar.Value = Mathf.Min(1f, f);
                    int fillRateFloor = (int)(f * 100);
                    userExpPercentageText.CheckDefaultFont().text = fillRateFloor.ToString() + "%";
                }).OnComplete(() =>
                {
                    // Reaching the maximum level swaps the experience bar for the activity bar,
                    // which then fills from 0 to the new ratio.
                    if (currentLevel == maxLevel)
                    {
                        // 만렙을 넘어 만렙 이상으로 올라가는 상황은 발생하지 않는다고 전제하는 코드.
                        userLevelText.CheckDefaultFont().text = "Lv." + currentLevel.ToString();

                        // Drops the finished fill tween's entry under the experience bar key
                        // before the follow-up tween is registered.
                        ActiveTweenPool.Instance.Kill(userExpProgressBar.GetHashCode());
                        expGroup.SetActive(false);
                        activityPointGroup.SetActive(true);

                        userActivityPointProgressBar.Value = 0f;
                        var activityPointProgressTween = 0f.ToFloat((float)toValue / toMaxValue, 0.2f, f =>
                        {
                            userActivityPointProgressBar.Value = Mathf.Min(1f, f);
                            float fillRateFloor = Mathf.Floor(f * 100);
                            userActivityPointText.CheckDefaultFont().text = fillRateFloor.ToString() + "%";
                        });

                        ActiveTweenPool.Instance.Add(userActivityPointProgressBar.GetHashCode(), activityPointProgressTween);
                    }
                    else
                    {
                        userLevelText.CheckDefaultFont().text = "Lv." + currentLevel.ToString();

                        ActiveTweenPool.Instance.Kill(userExpProgressBar.GetHashCode());

                        // Empties the bar so the next level's progress fills from 0.
                        userExpProgressBar.Value = 0f;
                        var nextExpProgressTween = 0f.ToFloat((float)toValue / toMaxValue, 0.2f, f =>
                        {
                            userExpProgressBar.Value = Mathf.Min(1f, f);
                            int fillRateFloor = (int)(f * 100);
                            userExpPercentageText.CheckDefaultFont().text = fillRateFloor.ToString() + "%";
                        });

                        ActiveTweenPool.Instance.Add(userExpProgressBar.GetHashCode(), nextExpProgressTween);
                    }
                });

                ActiveTweenPool.Instance.Add(userExpProgressBar.GetHashCode(), expProgressTween);
            }
            else
            {
                // 단순 경험치 상승
                expGroup.SetActive(true);
                activityPointGroup.SetActive(false);

                ActiveTweenPool.Instance.Kill(userExpProgressBar.GetHashCode());

                // The target ratio is not capped here, but the callback caps the bar value at 1.
                float from = userExpProgressBar.Value;
                var expProgressTween = from.ToFloat((float)toValue / toMaxValue, 0.4f, f =>
                {
                    userExpProgressBar.Value = Mathf.Min(1f, f);
                    int fillRateFloor = (int)(f * 100);
                    userExpPercentageText.CheckDefaultFont().text = fillRateFloor.ToString() + "%";
                });

                ActiveTweenPool.Instance.Add(userExpProgressBar.GetHashCode(), expProgressTween);
            }

            // Runs for every branch; in the level-up branch the groups switch only after the fill,
            // so the flash is parented to the group active at call time.
            PlayFlashEffect();
        }

        /// <summary>
        /// 이펙트 재생. FX001 에셋 사용
        /// </summary>
        private void PlayFlashEffect()
        {
            CleanUp();
            // Parents the flash to the activity group when the experience group is inactive,
            // otherwise to the experience group.
            flashGo = EffectTool.PlayOnce("Prefabs/FX001/Fx_UI_ExpGet_BarGlow", !expGroup.activeSelf ? activityPointGroup.transform : expGroup.transform, true);
        }

        #endregion
    }
}
