/*
 * Turns one attacker and a list of targets into a chain of combat shots. The constructor only
 * stores its arguments; Build asks the CombatShotFactory module for one shot per target and merges
 * each into this shot's timeline, then returns the end time.
 */
using ClientMV;
using ClientMV.DuelScene;
using ClientMV.Presentation;
using Melvezo;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
    public class CombatToTriggerShotBase : TriggerShotBase
    {
        private List<Slot> targets;

        private Slot from;

        private CombatDataType dataType;
        private bool playDefenderEffect;

        #region Public Methods
        public CombatToTriggerShotBase(Slot from, List<Slot> targets, CombatDataType dataType, bool playDefenderEffect = true)
        {
            this.targets = targets;
            this.from = from;
            this.dataType = dataType;
            this.playDefenderEffect = playDefenderEffect;
        }

        public override float Build()
        {
            foreach (var item in targets)
            {
                var factory = GameSystem.FindModule<CombatShotFactory>();
                var shot = factory.Invoke(from, item, dataType, playDefenderEffect);
                // Each Merge returns the duration fed into the next iteration; with no targets
                // Build returns duration unchanged.
                duration = Merge(shot, duration);
            }

            return duration;
        }
        #endregion Public Methods
    } 
}
