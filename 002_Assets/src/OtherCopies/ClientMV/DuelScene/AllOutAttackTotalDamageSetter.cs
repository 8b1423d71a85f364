/*
 * Writes the total damage into damageText as plain decimal text.
 */
namespace ClientMV.DuelScene
{
    public partial class AllOutAttackTotalDamageSetter : UnityEngine.MonoBehaviour
    {
        public void Set(int totalDamage)
        {
            damageText.text = totalDamage.ToString();
        }
    }
}
