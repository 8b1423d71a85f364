/*
 * Drives a character experience display: Awake finds the name text, the level text and two bar
 * groups by child name, Initialize writes the starting level and fill, and PlayIncreaseAnimation
 * tweens a bar toward a new ratio and then spawns a glow effect. Below maximum level the
 * experience bar is shown, and at maximum level the activity point bar replaces it. Each bar's
 * tween is stored in ActiveTweenPool under that bar's hash code, and a new tween on the same bar
 * first kills the old one so two tweens do not write the same bar at once. currentLevel and
 * maxLevel, set by Initialize, decide which branch the animation takes, so Initialize must run
 * first.
 */
using ClientMV.CommonTools;
using ClientMV.Localization;
using ClientMV.UI;
using Melvezo;
using DG.Tweening;
using IxmeZa;
using System;
using UnityEngine;
using UnityEngine.UI;
using static DG.Tweening.Ease;

namespace ClientMV.CardLevelUpScene
{
    public partial class ExpIndicator : MonoBehaviour
    {
        /// <summary>
        /// Points at the TrailEndPivot child of whichever bar group is shown; Awake and Initialize
        /// are the only places that set it.
        /// </summary>
        public GameObject TrailEndPivot { get; private set; }

        void Awake()
        {
            // The lookups rely on exact child names, and since both bar groups hold their own
            // BarFill and TrailEndPivot, those searches are scoped to the group.
            userNameText = (Text)gameObject.FindChildByName(typeof(Text), "CharNameText");
            userLevelText = (Text)gameObject.FindChildByName(typeof(Text), "CharLevelText");
            expGroup = gameObject.FindChildByName("ExpBarGroup");
            userExpPercentageText = (Text)expGroup.FindChildByName(typeof(Text), "ExpText");
            userExpProgressBar = (MVProgressBar)expGroup.FindChildByName(typeof(MVProgressBar), "BarFill");
            TrailEndPivot = expGroup.FindChildByName("TrailEndPivot");

            activityPointGroup = gameObject.FindChildByName("ActivityPointBarGroup");
            userActivityPointText = (Text)activityPointGroup.FindChildByName(typeof(Text), "ActivityPointText");
            userActivityPointProgressBar = (MVProgressBar)activityPointGroup.FindChildByName(typeof(MVProgressBar), "BarFill");
            receiveGroup = activityPointGroup.FindChildByName("ReceiveGroup");

            // The receive group starts hidden.
            receiveGroup.SetActive(false);
        }

        private void OnDisable()
        {
            CleanUp();
        }

        public void Initialize(string userName, int userLevel, int userExp, int maxExp, int maxLevel)
        {
            FontManager.CheckDefaultFont(userNameText).text = userName;
            FontManager.CheckDefaultFont(userLevelText).text = "Lv." + userLevel.ToString();

            // The ratio is capped at 1 so that overflowing experience shows a full bar; for
            // example 45 of 120 gives 0.375, shown as 37% because the int cast truncates.
            float percentage = (float)userExp / (float)maxExp;
            percentage = Mathf.Min(1.0f, percentage);

            int percentageTemp = (int)(percentage * 100.0f);

            this.currentLevel = userLevel;
            this.maxLevel = maxLevel;
            // At maximum level the activity point group is shown with the same ratio instead of
            // experience, and TrailEndPivot is re-pointed into that group.
            if (userLevel == maxLevel)
            {
                expGroup.SetActive(false);
                activityPointGroup.SetActive(true);

                TrailEndPivot = activityPointGroup.FindChildByName("TrailEndPivot");

                FontManager.CheckDefaultFont(userActivityPointText).text = percentageTemp.ToString() + "%";
                userActivityPointProgressBar.Value = percentage;
            }
            else
            {
                expGroup.SetActive(true);
                activityPointGroup.SetActive(false);

                TrailEndPivot = expGroup.FindChildByName("TrailEndPivot");

                FontManager.CheckDefaultFont(userExpPercentageText).text = percentageTemp.ToString() + "%";
                userExpProgressBar.Value = percentage;
            }
        }

        public void CleanUp()
        {
            // The flash is destroyed only while its root object is named Root; otherwise it is
            // left alone.
            if (flashGo != null && flashGo.transform.root.name.Equals("Root"))
                EffectTool.Destroy(flashGo);
        }

        public void PlayIncreaseAnimation(int toLevel, int toValue, int toMaxValue)
        {
		    // Max-level branch: tween the activity point bar from its current fill to the new
		    // ratio, capped at 1, over 0.4 seconds.
		    if (currentLevel == maxLevel)
            {
                expGroup.SetActive(false);
                activityPointGroup.SetActive(true);

                ActiveTweenPool.Instance.Kill(userActivityPointProgressBar.GetHashCode(), false);
                Tweener posBarTweener = DOTweenEx.ToFloat(userActivityPointProgressBar.Value, Mathf.Min(1.0f, (float)toValue / (float)toMaxValue), 0.4f, f =>
                {
                    userActivityPointProgressBar.Value = Mathf.Min(1.0f, f);

                    // Floor on a non-negative fraction gives the same digits as the int truncation
                    // used for the experience text, so 0.999 shows 99%.
                    float percentageTemp = Mathf.Floor(f * 100.0f);
                    FontManager.CheckDefaultFont(userActivityPointText).text = percentageTemp.ToString() + "%";
                });
                ActiveTweenPool.Instance.Add(userActivityPointProgressBar.GetHashCode(), posBarTweener);
            }
            else
            {
		        // Level-up branch: one fill-and-restart step is animated however many levels were
		        // gained, and currentLevel jumps to toLevel first so the completion callback reads
		        // the new level.
		        if (toLevel > currentLevel)
                {
                    currentLevel = toLevel;

                    ActiveTweenPool.Instance.Kill(userExpProgressBar.GetHashCode(), false);
                    // The bar first fills to 100% in 0.2 seconds; the level text and the next fill
                    // are handled in OnComplete.
                    Tweener tweener = DOTweenEx.ToFloat(userExpProgressBar.Value, 1.0f, 0.2f, f =>
                                                        {
                                                            userExpProgressBar.Value = Mathf.Min(1.0f, f);

                                                            int percentageTemp = (int)(f * 100.0f);
                                                            FontManager.CheckDefaultFont(userExpPercentageText).text = percentageTemp.ToString() + "%";
                                                        });
                    tweener.OnComplete(() =>
                                    {
                                        // Reaching the maximum level swaps the experience bar for
                                        // the activity point bar and tweens that from 0 to the new
                                        // ratio; otherwise the experience bar restarts from 0.
                                        if (currentLevel == maxLevel)
                                        {
                                            FontManager.CheckDefaultFont(userLevelText).text = "Lv." + currentLevel.ToString();

                                            // The finished fill tween's pool entry is killed
                                            // before the follow-up tween is registered.
                                            ActiveTweenPool.Instance.Kill(userExpProgressBar.GetHashCode(), false);
                                            expGroup.SetActive(false);
                                            activityPointGroup.SetActive(true);

                                            userActivityPointProgressBar.Value = 0.0f;
                                            Tweener posBarTweener = DOTweenEx.ToFloat(0.0f, (float)toValue / (float)toMaxValue, 0.2f, f =>
                                            {
                                                userActivityPointProgressBar.Value = Mathf.Min(1.0f, f);

                                                float percentageTemp = Mathf.Floor(f * 100.0f);
                                                FontManager.CheckDefaultFont(userActivityPointText).text = percentageTemp.ToString() + "%";
                                            });
                                            ActiveTweenPool.Instance.Add(userActivityPointProgressBar.GetHashCode(), posBarTweener);
                                        }
                                        else
                                        {
                                            FontManager.CheckDefaultFont(userLevelText).text = "Lv." + currentLevel.ToString();

                                            ActiveTweenPool.Instance.Kill(userExpProgressBar.GetHashCode(), false);
                                            userExpProgressBar.Value = 0.0f;
                                            Tweener barTweener = DOTweenEx.ToFloat(0.0f, (float)toValue / (float)toMaxValue, 0.2f, f =>
                                            {
                                                userExpProgressBar.Value = Mathf.Min(1.0f, f);

                                                int percentageTemp = (int)(f * 100.0f);
                                                FontManager.CheckDefaultFont(userExpPercentageText).text = percentageTemp.ToString() + "%";
                                            });
                                            ActiveTweenPool.Instance.Add(userExpProgressBar.GetHashCode(), barTweener);
                                        }
                                     });
                    // Registering the fill tween lets a later call for the same bar kill it
                    // through the pool.
                    ActiveTweenPool.Instance.Add(userExpProgressBar.GetHashCode(), tweener);
                }
		        else
                {
			        // Same-level branch: the experience bar is made visible and tweened to the new
			        // ratio over 0.4 seconds.
			        expGroup.SetActive(true);
			        activityPointGroup.SetActive(false);

                    ActiveTweenPool.Instance.Kill(userExpProgressBar.GetHashCode(), false);
			        Tweener tweener = DOTweenEx.ToFloat(userExpProgressBar.Value, (float)(toValue) / (float)(toMaxValue), 0.4f, f =>
                                        {
                                                userExpProgressBar.Value = Mathf.Min(1.0f, f);

                                                int percentageTemp = (int)(f * 100.0f);
                                                FontManager.CheckDefaultFont(userExpPercentageText).text = percentageTemp.ToString() + "%";
		                                });
                    ActiveTweenPool.Instance.Add(userExpProgressBar.GetHashCode(), tweener);
		         }
	        }

            // Runs in all three branches, right after the tweens are started.
            PlayFlashEffect();
        }

        private void PlayFlashEffect()
        {
            // The previous glow is removed first, because flashGo only tracks the latest one.
            CleanUp();
            // The parent is chosen by which group is active at this moment; when a level-up
            // reaches maximum, the swap to the activity bar happens later in the tween callback,
            // so the glow attaches to the experience group.
            flashGo = EffectTool.PlayOnce("Prefabs/FX001/Fx_UI_ExpGet_BarGlow", expGroup.activeSelf ? expGroup.transform : activityPointGroup.transform, true);
        }
    }
}
