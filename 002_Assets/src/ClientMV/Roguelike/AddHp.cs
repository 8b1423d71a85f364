namespace ClientMV.Roguelike
{
    // 리더 체력을 Amount 만큼 바꿉니다 (최대 체력을 넘지 않음)
    public class AddHp : IPower
    {
        public AddHp(int amount)
        {
            Amount = amount;
        }


        public int Amount { get; private set; }


        public void Process(RoguelikeModule roguelikeModule)
        {
            var userStatus = roguelikeModule.UserStatus;
            userStatus.SetHp(userStatus.Hp + Amount);
        }
    }
}
