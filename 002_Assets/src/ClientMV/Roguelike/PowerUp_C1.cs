using ClientMV.Data;

namespace ClientMV.Roguelike
{
    // 가지고 있으면 덱을 고칠 수 없습니다 (RoguelikeUserStatus.IsRevisable)
    public class PowerUp_C1 : PowerUpBase
    {
        public PowerUp_C1(PowerUpData data)
            : base(data)
        {
        }
    }
}
