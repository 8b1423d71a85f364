/*
 * Writes an all-out attack's total damage into a UI Text; for example, 1250 is shown as "1250".
 */
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.DuelScene
{
    public class AllOutAttackTotalDamageSetter : MonoBehaviour
    {
        [SerializeField]
        private Text damageText;
        
        public void Set (int totalDamage)
        {
            damageText.text = totalDamage.ToString();
        }
    }
}
