using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    /// <summary>
    /// 스킬이 만든 토큰 카드(캐릭터/이벤트 카드)를 듀얼에 등록한다. 등록한 뒤에야 FindCardDesc 로 찾을 수 있다.
    /// </summary>
    public class RegisterTokenCard : ExecutionBase
    {
        [JsonProperty]
        public readonly PlayerNo PlayerNo;

        [JsonProperty]
        public readonly CardDesc CardDesc;

        [JsonConstructor]
        public RegisterTokenCard(PlayerNo playerNo, CardDesc cardDesc)
        {
            this.PlayerNo = playerNo;
            this.CardDesc = cardDesc;
        }

        public override void Execute(Duel duel)
        {
            duel.RegisterTokenCard(PlayerNo, CardDesc.Clone() as CardDesc);
        }
    }
}
