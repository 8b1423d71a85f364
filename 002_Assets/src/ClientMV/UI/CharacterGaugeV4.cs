/*
 * Shows a character's health and attack values, the per-side results of a fight, a standby mark
 * and a synergy state, all through child objects bound by SceneObject paths. Awake registers with
 * GameSystem, resets both meters, hides the combat, standby and synergy parts, and builds a child
 * CenterTransform laid out between the attack and health texts. Setting HP or attack schedules a
 * layout update one second later so the center follows the texts. OnDestroy unregisters only while
 * GameSystem is still initialized.
 */
namespace ClientMV.UI
{
    using ClientMV.Localization;
    using Melvezo;
    using DG.Tweening;
    using IxmeZa;
    using UnityEngine;
    using UnityEngine.UI;

    public class CharacterGaugeV4 : MonoBehaviour
    {
        [SceneObject("./Synergy")]
        private StateSelector.StateSelector_V3 synergySelector;
        [SceneObject("./SynergyIcon")]
        private StateSelector.StateSelector_V3 synergyIconSelector;

        /// <summary>
        /// Meter and Text for health come from the same child object; the attack pair works the
        /// same way.
        /// </summary>
        [SceneObject("./HealthText")]
        private MeterBase healthMeter;
        [SceneObject("./HealthText")]
        private Text healthText;

        [SceneObject("./AttackText")]
        private MeterBase attackMeter;
        [SceneObject("./AttackText")]
        private Text attackText;

        [SceneObject("./CombatInfo")]
        private StatusSelector combatInfoStatusSelector;
        [SceneObject("./P1KillIcon")]
        private GameObject killIconP1;
        [SceneObject("./P2KillIcon")]
        private GameObject killIconP2;
        [SceneObject("./P1DamageText")]
        private Text damageTextP1;
        [SceneObject("./P2DamageText")]
        private Text damageTextP2;
        [SceneObject("./LineAttackText")]
        private GameObject lineAttackText;

        [SceneObject("./StandbyGroup")]
        private StateSelector.StateSelector_V3 standbyStatusSelector;

        /// <summary>
        /// Created in Awake, so it is null until then.
        /// </summary>
        public RectTransform CenterTransform
        {
            get;
            private set;
        }


        private void Awake()
        {
            GameSystem.RegisterObject(this, null);
            // The value 0 is set on both meters, with 9999 as the last argument; SetHPMax later
            // calls the same method for health with its own last argument.
            healthMeter.SetValueAndRange(0, 0, 9999);
            attackMeter.SetValueAndRange(0, 0, 9999);

            DisableCombatInfo();
            DisableStandbyMark();
            DisableSynergy();

            // A unit-sized child placed at the parent's origin with no rotation and unit scale.
            CenterTransform = new GameObject("CenterTransform").AddComponent<RectTransform>();
            CenterTransform.SetParent(transform);
            CenterTransform.sizeDelta = Vector2.one;
            CenterTransform.anchoredPosition3D = Vector3.zero;
            CenterTransform.localRotation = Quaternion.identity;
            CenterTransform.localScale = Vector3.one;

            // The left edge anchors at the attack text's left-middle point (0, 0.5) and the right
            // edge at the health text's right-middle point (1, 0.5).
            var layout = CenterTransform.gameObject.AddComponent<RelativeLayout>();
            layout.LeftAnchorTarget = attackText.transform;
            layout.LeftAnchorPoint = new Vector2(0, 0.5f);
            layout.RightAnchorTarget = healthText.transform;
            layout.RightAnchorPoint = new Vector2(1f, 0.5f);

            // The layout update runs after a one-second delay.
            DOVirtualEx.DelayedCallFix(1f, () => { layout.UpdateNow(); }, false);
        }

        /// <summary>
        /// Combat info and the health range are not touched here.
        /// </summary>
        public void ClearValues()
        {
            SetAttack(0);
            SetHP(0);
            DisableStandbyMark();
            DisableSynergy();
        }

        private void OnDestroy()
        {
            if (GameSystem.IsInitialized)
                GameSystem.UnregisterObject(this, null);
        }

        public int GetHP()
        {
            // The meter value is cast to int, which truncates any fraction.
            return (int)this.healthMeter.Value;
        }

        public int GetAttack()
        {
            return (int)this.attackMeter.Value;
        }


        /// <summary>
        /// Each call schedules its own delayed layout update, so rapid calls queue several.
        /// </summary>
        public void SetHP(int value)
        {
            healthMeter.Value = value;

            var layout = CenterTransform.GetComponent<RelativeLayout>();
            DOVirtualEx.DelayedCallFix(1f, () => { layout.UpdateNow(); }, false);
        }

        /// <summary>
        /// Also sets current health back to 0, so call SetHP after this.
        /// </summary>
        public void SetHPMax(int value)
        {
            healthMeter.SetValueAndRange(0, 0, value);
        }

        public void SetAttack(int value)
        {
            attackMeter.Value = value;

            var layout = CenterTransform.GetComponent<RelativeLayout>();
            DOVirtualEx.DelayedCallFix(1f, () => { layout.UpdateNow(); }, false);
        }
        
        /// <summary>
        /// 전투 정보 보이기.
        /// </summary>
        public void SetCombatInfo(bool isP1Dead, int p1Damage, bool isP2Dead, int p2Damage, bool isBattleLIneAttack, int battleLineDamage)
        {
            // Show is applied only when the selector is not already active, so repeated calls
            // while it is shown do not re-apply it.
            if (!combatInfoStatusSelector.IsActive())
                combatInfoStatusSelector.Set("Show");

            // A dead side shows its kill icon instead of damage text; damage 35 is shown as "-35".
            if (isP1Dead)
            {
                killIconP1.SetActive(true);
                damageTextP1.SetActive(false);
            }
            else
            {
                killIconP1.SetActive(false);
                damageTextP1.SetActive(true);
                damageTextP1.CheckDefaultFont().text = string.Format("-{0}", p1Damage);
            }

            if (isP2Dead)
            {
                killIconP2.SetActive(true);
                damageTextP2.SetActive(false);
            }
            else
            {
                killIconP2.SetActive(false);
                damageTextP2.SetActive(true);
                damageTextP2.CheckDefaultFont().text = string.Format("-{0}", p2Damage);
            }

            // Line attack damage is shown without the minus sign.
            if (isBattleLIneAttack)
            {
                lineAttackText.SetActive(true);
                lineAttackText.GetComponent<Text>().CheckDefaultFont().text = battleLineDamage.ToString();
            }
            else
            {
                lineAttackText.SetActive(false);
            }
        }

        /// <summary>
        ///  전투 정보 숨기기.
        /// </summary>
        public void DisableCombatInfo()
        {
            combatInfoStatusSelector.Set("Hide");
        }

        public void EnableStandbyMark()
        {
            standbyStatusSelector.Set("Show");
        }

        public void DisableStandbyMark()
        {
            standbyStatusSelector.Set("Hide");
        }

        public void DisableSynergy()
        {
            // Only the synergy selector is reset; the icon selector keeps its last state.
            synergySelector.Set("NoSynergy");
        }

        public void SetSynergy(bool isMine, string collectionTeam)
        {
            if (isMine)
            {
                // Passes through NoSynergy before the side-specific state on every call.
                synergySelector.Set("NoSynergy");
                synergySelector.Set("SynergyOn_My");
            }
            else
            {
                synergySelector.Set("NoSynergy");
                synergySelector.Set("SynergyOn_Oppo");
            }

            // collectionTeam is used directly as a state name of the icon selector.
            synergyIconSelector.Set(collectionTeam);
        }
    }
}
