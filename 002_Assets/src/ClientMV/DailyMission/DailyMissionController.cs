/*
 * Routes daily mission UI clicks and the reward and navigation messages to DailyMissionMainModule,
 * which does the work. The show handler ignores clicks while the popup is open, sends a
 * placement-creation message, checks the DailyMission unlock query, and only then opens the menu
 * as a fresh open rather than a refresh. The three message classes carry mission names from the
 * popup to these handlers.
 */
using ClientMV.Localization;
using ClientMV.UI;
using ClientMV.UI.Modal;
using Melvezo;
using System.Collections.Generic;
using SELRINOR.Network;
using ClientMV.Sound;
using IxmeZa;

namespace ClientMV.DailyMission
{
    class DailyMissionController : Module
    {
        [Injection]
        DailyMissionMainModule model;

        [Handler("DailyMission/Show")]
        private void OnTouchDailyMissionButton(MVUIInputModule.MVUIClick msg)
        {
            if (DailyMissionPopup.IsShowing)
                return;

            var createTapjoyPlacement = new ToyModule.CreateTapjoyPlacement();
            createTapjoyPlacement.placementID = "EnterDailyQuest";
            createTapjoyPlacement.Dispatch();

            UnlockMessage.IsAvailableProgressQuery isAvailableProgressQuery = new UnlockMessage.IsAvailableProgressQuery("DailyMission");

            if (isAvailableProgressQuery.Query())
            {
                if (!isAvailableProgressQuery.IsAvailable)
                {
                    return; // 잠김
                }
            }
            
            model.ShowMenu(false);

            SoundModule.PlayUISound(UISound.Click, this);
        }

        [Handler("DailyMission/Close")]
        private void OnTouchDailyMissionCloseButton(MVUIInputModule.MVUIClick msg)
        {
            model.CloseMenu();

            SoundModule.PlayUISound(UISound.Cancel, this);
        }

        [Handler]
        void Handler(OpenMissionRewards msg)
        {
            model.ShowRewardsAll(new List<string> { msg.Name});
        }

        [Handler]
        void Handler(OpenMissionRewardsAll msg)
        {
            model.ShowRewardsAll(msg.NameList);
        }

        [Handler]
        void Handler(MoveToMissionObjective msg)
        {
            model.MoveToObjective(msg.Name);
        }
    }

    public class OpenMissionRewards : MessageBase
    {
        public string Name;
    }

    public class OpenMissionRewardsAll : MessageBase
    {
        public List<string> NameList;
    }

    public class MoveToMissionObjective : MessageBase
    {
        /// <summary>
        /// Readonly and set only by the constructor.
        /// </summary>
        public readonly string Name;

        public MoveToMissionObjective(string name)
        {
            this.Name = name;
        }
    }
}
