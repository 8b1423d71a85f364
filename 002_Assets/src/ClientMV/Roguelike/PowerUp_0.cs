using ClientMV.Data;

namespace ClientMV.Roguelike
{
    // 처음부터 가진 기본 파워업
    public class PowerUp_0 : PowerUpBase
    {
        public PowerUp_0(PowerUpData data)
            : base(data)
        {
        }
    }
}
