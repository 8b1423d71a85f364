namespace ClientMV.Data
{
    // 로그라이크 파워업 한 줄. PowerUpID 로 ClientMV.Roguelike.PowerUp_<PowerUpID> 클래스를 만듭니다
    public class PowerUpData
    {
        public string PowerUpID;
        public string AliasName;
        public string Description;
    }
}
