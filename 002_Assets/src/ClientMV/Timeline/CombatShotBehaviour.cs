/*
 * When a clip starts, this behaviour builds a combat shot from one battlefield slot to another
 * slot or to the opponent leader and adds it to a SchedulerTrack. When the clip pauses, it clears
 * that track's scheduler. Slots are checked for characters on the duel's battlefield; the shot's
 * source and target data come from the scene's BattlefieldModule. The shot's presentation is
 * looked up by the source character's name and the combat data type. Initialize must run before
 * playback, because both callbacks use the stored track.
 */
namespace ClientMV.Timeline
{
    using EvtaRel.Duel;
    using Melvezo;
    using UnityEngine;
    using UnityEngine.Playables;

    public class CombatShotBehaviour : PlayableBehaviour
    {
        /// <summary>
        /// Receives shots on play and is cleared on pause.
        /// </summary>
        private SchedulerTrack track;
        private EvtaRel.SlotEnum sourceSlotEnum;
        private EvtaRel.SlotEnum targetSlotEnum;
        private ClientMV.DuelScene.CombatDataType combatDataType;
        private bool isLeaderTarget;

        /// <summary>
        /// Stores the settings used by both callbacks; nothing is checked here.
        /// </summary>
        public void Initialize(SchedulerTrack track_, EvtaRel.SlotEnum sourceSlotEnum_, EvtaRel.SlotEnum targetSlotEnum_, ClientMV.DuelScene.CombatDataType combatDataType_, bool isLeaderTarget_)
        {
            this.track = track_;
            this.sourceSlotEnum = sourceSlotEnum_;
            this.targetSlotEnum = targetSlotEnum_;
            this.combatDataType = combatDataType_;
            this.isLeaderTarget = isLeaderTarget_;
        }

        /// <summary>
        /// Clears the whole track scheduler, not only this clip's shot.
        /// </summary>
        public override void OnBehaviourPause(Playable playable, FrameData info)
        {
            track.ClearScheduler();
        }

        public override void OnBehaviourPlay(Playable playable, FrameData info)
        {
            // Without a duel module no shot is made, and nothing is logged.
            var duelModule = GameSystem.FindModule<DuelModule>();
            if (duelModule == null)
            {
                return;
            }

            var battlefield = duelModule.Duel.Battlefield;

            var sourceSlot = battlefield.GetSlot(sourceSlotEnum);
            var sourceCharacter = sourceSlot.GetCharacter();
            if (sourceCharacter == null)
            {
                Debug.LogWarningFormat("Source: {0} 에는 캐릭터가 없습니다.", this.sourceSlotEnum);
                return;
            }

            var targetSlot = battlefield.GetSlot(this.targetSlotEnum);
            var targetCharacter = targetSlot.GetCharacter();
            // An empty target slot stops the shot only for slot targets; a leader target skips
            // this check.
            if (targetCharacter == null && !this.isLeaderTarget)
            {
                Debug.LogWarningFormat("Target: {0} 에는 캐릭터가 없습니다.", this.targetSlotEnum);
                return;
            }

            var battlefieldModule = GameSystem.FindModule<DuelScene.BattlefieldModule>();

            // The source always comes from the scene slot for sourceSlotEnum; only the target
            // switches between the opponent leader and a slot.
            var sourceData = new DuelScene.CombatTargetData(battlefieldModule.GetSlot(sourceSlotEnum));
            DuelScene.CombatTargetData targetData;
            if (this.isLeaderTarget)
            {
                targetData = new DuelScene.CombatTargetData(battlefieldModule.OpponentLeader);
            }
            else
            {
                targetData = new DuelScene.CombatTargetData(battlefieldModule.GetSlot(targetSlotEnum));
            }

            var shotFactory = GameSystem.FindModule<DuelScene.CombatShotFactoryBase>();
            // The presentation data is chosen by the source character's name together with
            // combatDataType.
            var shotPresData = shotFactory.GetCombatPresData(sourceCharacter.Name, this.combatDataType);
            var shot = shotFactory.CreateShot(sourceData, targetData, shotPresData);
            track.AddShot(shot);
        }
    }
}
