/*
 * Extension methods that sort tutorial Progress values into the groups the UI checks. Each method
 * tests a fixed set of enum members.
 */
using EvtaRel;
using EvtaRel.Duel;
using System;

namespace ClientMV
{
	public static class ProgressExtMethod
    {
        /// <summary>
        /// True for None and the five ToCampaign steps.
        /// </summary>
        public static bool IsAutoStartProgress( this UITutorialModule.Progress progress )
        {
            return
            (
                progress == UITutorialModule.Progress.None ||
                progress == UITutorialModule.Progress.ToCampaign1 ||
                progress == UITutorialModule.Progress.ToCampaign2 ||
                progress == UITutorialModule.Progress.ToCampaign3 ||
                progress == UITutorialModule.Progress.ToCampaign4 ||
                progress == UITutorialModule.Progress.ToCampaign5
            );
        }

        public static bool IsHideBottomMenuTutorial( this UITutorialModule.Progress progress )
        {
            // Same set as IsAutoStartProgress without None, so only the five ToCampaign steps
            // pass.
            return IsAutoStartProgress(progress) && progress != UITutorialModule.Progress.None;
        }

        public static bool IsShowGoToMenuButton( this UITutorialModule.Progress progress )
        {
            // AtAIResult also belongs to IsShopTutorial, so both checks hold at that step.
            return
                progress == UITutorialModule.Progress.AddHawkeye ||
                progress == UITutorialModule.Progress.AddDaredevil ||
                progress == UITutorialModule.Progress.AddSharpshootersArrow ||
                progress == UITutorialModule.Progress.AtAIResult;
        }

        public static bool IsShopTutorial( this UITutorialModule.Progress progress )
        {
            return
                progress == UITutorialModule.Progress.StarterPack ||
                progress == UITutorialModule.Progress.AtAIResult ||
                progress == UITutorialModule.Progress.RandomBox;
        }
    }
}
