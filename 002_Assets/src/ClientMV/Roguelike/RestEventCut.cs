/*
 * A rest event cut that heals the player by REST_HP_RECOVERY_AMOUNT, sending the heal through the
 * status's power chain.
 */
namespace ClientMV.Roguelike
{
    public class RestEventCut : EventCut
    {
        public RestEventCut()
            : base(RoguelikeEventType.Rest)
        {

        }

        public override void Process(RoguelikeModule roguelikeModule)
        {
            roguelikeModule.UserStatus.ProcessPowers(new AddHp(RoguelikeModule.REST_HP_RECOVERY_AMOUNT));
        }
    }
}
