/*
 * Entrance-scene messages, each nested inside EntranceMessage and deriving from it so all share
 * the MessageBase dispatch path; PVPEntranceStart carries duel and tier parameters,
 * PVPEntranceReady carries readiness flags.
 */
using Melvezo;

namespace ClientMV.PVPEntranceScene {
    public class EntranceMessage : MessageBase {
        public class PVPEntranceStart : EntranceMessage {
            public DuelScene.DuelSceneParameter DuelSceneParameter;
            public EvtaRel.Duel.DuelParameter DuelParameter;
            public bool DelayedStartDebug;
            public DuelScene.ChallengeDuelSceneParameter.TierInfo MyTierInfo;
            public DuelScene.ChallengeDuelSceneParameter.TierInfo OpponentTierInfo;
        }

        public class PVPEntranceReady : EntranceMessage {
            public bool SequenceReady;
            public bool DuelSceneReady;
            public bool DuelStarted;
        }

        /// <summary>
        /// Carries no data; the message type alone is the signal.
        /// </summary>
        public class DuelSceneInitReady : EntranceMessage {}

        public class SlotEffectEnd : EntranceMessage {}
    }
}
