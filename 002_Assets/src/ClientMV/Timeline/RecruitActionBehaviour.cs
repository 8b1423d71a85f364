/*
 * When a clip starts, this behaviour queues duel actions that recruit a named card into a
 * battlefield slot. If the slot already holds a character, a remove action is queued first, so the
 * slot is cleared before the recruit runs. Initialize must supply the player, slot, card name and
 * quick-recruit flag before playback.
 */
namespace ClientMV.Timeline
{
    using Melvezo;
    using UnityEngine.Playables;
    using EvtaRel;
    using EvtaRel.Duel;
    using EvtaRel.Duel.Action;

    internal class RecruitActionBehaviour : PlayableBehaviour
    {
        private PlayerNo playerNo;
        private SlotEnum slotEnum;
        private string cardName;
        private bool isQuickRecruit;

        public void Initialize(PlayerNo playerNo_, SlotEnum slotEnum_, string cardName_, bool isQuickRecruit_)
        {
            playerNo = playerNo_;
            slotEnum = slotEnum_;
            cardName = cardName_;
            isQuickRecruit = isQuickRecruit_;
        }

        public override void OnBehaviourPlay(Playable playable, FrameData info)
        {
            // A missing card name stops here with a warning, before any action is queued.
            if (cardName.IsNullOrEmpty())
            {
                UnityEngine.Debug.LogWarning("CardName: 소환할 캐릭터를 지정해주세요.");
                return;
            }

            var duelModule = GameSystem.FindModule<DuelModule>();
            // Without a duel module nothing is queued.
            if (duelModule == null)
            {
                return;
            }

            var slot = duelModule.Duel.Battlefield.GetSlot(this.slotEnum);
            var character = slot.GetCharacter();
            // The check uses the duel's battlefield slot, so the remove action is queued only when
            // a character is there now.
            if (character != null)
            {
                // 원래 있던 캐릭터는 삭제
                var revmoeAction = new DuelActionRemoveCharacterDebug(
                    EvtaRel.PlayerNo.Player1,
                    this.slotEnum,
                    false);
                duelModule.AddDuelAction(revmoeAction);
            }

            var action = new RecruitCharacterDebug(
                this.playerNo,
                this.slotEnum,
                this.cardName,
                this.isQuickRecruit);
            // Queued after any remove action, keeping the required order for an occupied slot.
            duelModule.AddDuelAction(action);
        }
    }
}
