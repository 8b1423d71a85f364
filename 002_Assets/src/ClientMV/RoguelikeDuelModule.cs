/*
 * Runs a roguelike-run duel. At start it sets the local leader's HP from the run's saved status
 * and applies power-ups. At finish it copies the leader's remaining HP back, applies power-ups
 * again and always reports success.
 */
namespace ClientMV
{
    using System;
    using Melvezo;
    using ClientMV.Protocol;
    using EvtaRel.Duel;
    using EvtaRel.Duel.Action;
    using ClientMV.Roguelike;

    internal class RoguelikeDuelModule : ScenarioDuelModule
    {
        [Injection] private RoguelikeModule roguelikeModule = null;
        public RoguelikeDuelModule() : base()
        {
        }

        public override void StartDuel()
        {
            var userStatus = this.roguelikeModule.UserStatus;
            // Passes the current HP and the missing amount; for example, Hp 30 of MaxHp 40 gives
            // 30 and 10.
            AddDuelAction(new SetLeaderHpScript(this.Duel.MyPlayerNo, userStatus.Hp, userStatus.MaxHp - userStatus.Hp));
            AddDuelAction(new DuelActionStartDuel(this.Duel.MyPlayerNo));
            userStatus.ProcessPowerUp(this);
        }

        public override void Finish(ClientMV.Protocol.PVPResult result, Action success, Action failed)
        {
            var userStatus = this.roguelikeModule.UserStatus;
            userStatus.SetHp(this.Duel.UserPlayer.HP);
            userStatus.ProcessPowerUp(this);
            success();
        }
    }
}
