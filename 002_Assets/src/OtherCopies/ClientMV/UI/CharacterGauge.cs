/*
 * Drives character gauges that show health and attack. CharacterGauge sets meter ranges and values
 * and shows the range icon group for ranged cards. CharacterGaugeV4 registers with GameSystem for
 * its lifetime and builds a CenterTransform laid out between the attack and health texts. It
 * refreshes that layout one second after each value change. It also switches combat result,
 * standby and synergy displays through named selector states.
 */
using ClientMV.Localization;
using EvtaRel.Data;
using Melvezo;
using IxmeZa;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI
{
    public partial class CharacterGauge : MonoBehaviour
    {
        /// <summary>
        /// Both meters start at 0. Health is capped at healthMax and attack at 9999, and
        /// rangeIconGroup is shown only for RangeCharacterCard.
        /// </summary>
        public void Init(int healthMax, CardType cardType_)
        {
            healthMeter.SetValueAndRange(0, 0, healthMax);
            attackMeter.SetValueAndRange(0, 0, 9999);

            rangeIconGroup.SetActive(cardType_ == CardType.RangeCharacterCard);
        }
        
        public void SetHPMax(int maxHP)
        {
            healthMeter.SetValueAndRange(0, 0, maxHP);
        }

        public void SetHP(int value, float durationSec = 0)
        {
            healthMeter.Value = value;
        }
        
        public void SetAttack(int value, int baseAtk, int enhancedAttack, float durationSec = 0)
        {
            attackMeter.Value = value;
        }
    }

    public partial class CharacterGaugeV4 : MonoBehaviour
    {
        public RectTransform CenterTransform { get; private set; }

        void Awake()
        {
            // Registered here, and unregistered in OnDestroy only while GameSystem is still
            // initialized.
            GameSystem.RegisterObject(this);

            healthMeter.SetValueAndRange(0, 0, 9999);
            attackMeter.SetValueAndRange(0, 0, 9999);
            DisableCombatInfo();
            DisableStandbyMark();
            DisableSynergy();

            // Creates a 1x1 child at the gauge's local origin. Its RelativeLayout spans from the
            // left middle of attackText to the right middle of healthText, and its first UpdateNow
            // is delayed by one second.
            CenterTransform = new GameObject("CenterTransform").AddComponent<RectTransform>();
            CenterTransform.SetParent(transform);
            CenterTransform.sizeDelta = Vector2.one;
            CenterTransform.anchoredPosition3D = Vector3.zero;
            CenterTransform.localRotation = Quaternion.identity;
            CenterTransform.localScale = Vector3.one;

            var layout = CenterTransform.gameObject.AddComponent<RelativeLayout>();
            layout.LeftAnchorTarget = attackText.transform;
            layout.LeftAnchorPoint = new Vector2(0.0f, 0.5f);
            layout.RightAnchorTarget = healthText.transform;
            layout.RightAnchorPoint = new Vector2(1.0f, 0.5f);
            DOVirtualEx.DelayedCallFix(1.0f, () =>
            {
                layout.UpdateNow();
            });
        }

        /// <summary>
        /// Resets both meters through their setters, so each schedules its own delayed layout
        /// update. Standby and synergy are hidden, but combat info is left as it is.
        /// </summary>
        public void ClearValues()
        {
            SetAttack(0);
            SetHP(0);
            DisableStandbyMark();
            DisableSynergy();
        }

        void OnDestroy()
        {
            if (GameSystem.IsInitialized == true)
                GameSystem.UnregisterObject(this);
        }

        public int GetHP()
        {
            // Meter values are truncated to int on the way out.
            return (int)healthMeter.Value;
        }

        public int GetAttack()
        {
            return (int)attackMeter.Value;
        }

        public void SetHP(int value)
        {
            healthMeter.Value = value;
            // Every call schedules another UpdateNow one second later, so rapid changes queue
            // several refreshes.
            var layout = CenterTransform.GetComponent<RelativeLayout>();
            DOVirtualEx.DelayedCallFix(1.0f, () =>
            {
                layout.UpdateNow();
            });
        }

        public void SetHPMax(int value)
        {
            healthMeter.SetValueAndRange(0, 0, value);
        }
        

        public void SetAttack(int value)
        {
            attackMeter.Value = value;
            var layout = CenterTransform.GetComponent<RelativeLayout>();
            DOVirtualEx.DelayedCallFix(1.0f, () =>
            {
                layout.UpdateNow();
            });
        }


        #region 전투결과
        /// <summary>
        /// Shows the panel only if its selector is not already active. For each side it then shows
        /// either the kill icon or a damage text, so p1Damage 7 gives "-7"; the battle line value
        /// is written without a minus sign.
        /// </summary>
        public void SetCombatInfo(bool isP1Dead, int p1Damage, bool isP2Dead, int p2Damage, bool isBattleLIneAttack, int battleLineDamage)
        {
            if (combatInfoStatusSelector.IsActive() == false)
                combatInfoStatusSelector.Set("Show");

            if (isP1Dead == true)
            {
                killIconP1.SetActive(true);
                damageTextP1.SetActive(false);
            }
            else
            {
                killIconP1.SetActive(false);
                damageTextP1.SetActive(true);
                damageTextP1.CheckDefaultFont().text = $"-{p1Damage}";
            }

            if (isP2Dead == true)
            {
                killIconP2.SetActive(true);
                damageTextP2.SetActive(false);
            }
            else
            {
                killIconP2.SetActive(false);
                damageTextP2.SetActive(true);
                damageTextP2.CheckDefaultFont().text = $"-{p2Damage}";
            }


            if (isBattleLIneAttack == true)
            {
                lineAttackText.SetActive(true);
                lineAttackText.GetComponent<Text>().CheckDefaultFont().text = battleLineDamage.ToString();
            }
            else
            {
                lineAttackText.SetActive(false);
            }
        }

        public void DisableCombatInfo()
        {
            combatInfoStatusSelector.Set("Hide");
        }
        #endregion
        #region 스탠바이
        public void EnableStandbyMark()
        {
            standbyStatusSelector.Set("Show");
        }

        public void DisableStandbyMark()
        {
            standbyStatusSelector.Set("Hide");
        }
        #endregion
        #region 시너지
        public void DisableSynergy()
        {
            synergySelector.Set("NoSynergy");
        }

        public void SetSynergy(bool isMine, string collectionTeam)
        {
            if(isMine == true)
            {
                synergySelector.Set("NoSynergy"); //UIAnimationSelector가 같은 스테이트를 넣으면 false를 반환함 
                synergySelector.Set("SynergyOn_My");
            }
            else
            {
                synergySelector.Set("NoSynergy");
                synergySelector.Set("SynergyOn_Oppo");
            }

            // collectionTeam is used directly as the icon selector's state name.
            synergyIconSelector.Set(collectionTeam);
        }

        #endregion
    }
}
