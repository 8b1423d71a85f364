/*
 * An event cut holding one power-up, which it gives to the player's status when processed,
 * possibly replacing a held one.
 */
namespace ClientMV.Roguelike
{
    public class PowerUpEventCut : EventCut
    {
        public PowerUpEventCut(PowerUpBase powerUp)
            : base(RoguelikeEventType.PowerUp)
        {
            PowerUp = powerUp;
        }


        public PowerUpBase PowerUp { get; private set; }


        public override void Process(RoguelikeModule roguelikeModule)
        {
            roguelikeModule.UserStatus.AddPowerUp(PowerUp);
        }
    }
}
