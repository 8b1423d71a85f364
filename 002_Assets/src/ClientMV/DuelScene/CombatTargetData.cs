/*
 * Snapshot of one combat participant, either a character slot or a leader, so presentation code
 * can read card id, name, damage, HP and side without touching Character or Leader directly.
 * Values come from the result object when one is given, otherwise from the live slot or leader at
 * construction time. Only one of the private slot and leader references is set by each
 * constructor, and IsLeader tells which. The position and image lookups rely on this. The two
 * flags at the end default to true and are set through chainable methods.
 */
using UnityEngine;
using UnityEngine.UI;
using EvtaRel;
using EvtaRel.Duel;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// 攻撃、防御対象のデータを保持する
    /// 演出の作成時にCharacter, Leaderのクラスに依存しないようにする
    /// </summary>
    public class CombatTargetData
    {
        /// <summary>
        /// -1 for leaders, and for empty slots when no result is given.
        /// </summary>
        public readonly int CardID;
        public readonly string Name;
        public readonly int SlotEnum;
        public readonly int Damage;
        public readonly int Hp;
        public readonly PlayerNo PlayerNo;
        public readonly bool IsLeader;

        private readonly Leader leader;
        private readonly Slot slot;

        /// <summary>
        /// With a result, its values win. Without one, the current occupant is read, and an empty
        /// slot yields CardID -1, an empty name, zero damage and zero HP.
        /// </summary>
        public CombatTargetData(Slot slot, CombatCharacterResult result = null)
        {
            SlotEnum = (int)slot.SlotEnum;
            
            if (result != null)
            {
                CardID = result.CardID;
                Name = result.CardName;
                Damage = result.Damage;
                Hp = result.Hp;
            }
            else
            {
                var summon = slot.Character;

                if (summon != null)
                {
                    CardID = summon.Card.CardId;
                    Name = summon.Card.Name;
                    Damage = 0;
                    Hp = summon.GetHp();
                }
                else
                {
                    CardID = -1;
                    Name = string.Empty;
                    Damage = 0;
                    Hp = 0;
                }
            }

            PlayerNo = slot.PlayerNo;
            IsLeader = false;

            this.slot = slot;
        }

        /// <summary>
        /// スロットにまだ来ていないキャラ（移動して来るキャラ）を対象にする
        /// </summary>
        public CombatTargetData(Slot slot, Character character, CombatCharacterResult result)
            : this(slot, result)
        {
            // The incoming character replaces the slot's data only when there is no result. Damage
            // stays 0, and SlotEnum and PlayerNo still come from the destination slot.
            if (result == null && character != null)
            {
                CardID = character.Card.CardId;
                Name = character.Card.Name;
                Hp = character.GetHp();
            }
        }

        /// <summary>
        /// Leader targets have no card or slot, so CardID and SlotEnum are -1. HP comes from
        /// HpRemains in a result, or from the leader's CurrentHp otherwise.
        /// </summary>
        public CombatTargetData(Leader leader, CombatLeaderResult result = null)
        {
            CardID = -1;
            Name = string.Empty;
            SlotEnum = -1;

            if (result != null)
            {
                Damage = result.Damage;
                Hp = result.HpRemains;
            }
            else
            {
                Damage = 0;
                Hp = leader.CurrentHp;
            }
            PlayerNo = leader.PlayerNo;
            IsLeader = true;

            this.leader = leader;
        }

        public Slot GetSlot()
        {
            return slot;
        }

        public Leader GetLeader()
        {
            return leader;
        }

        public Image FindImage()
        {
            if (IsLeader)
            {
                return leader.FigureImage;
            }
            // A slot with no character has no image, so null is returned and callers must handle
            // it.
            return slot.Character != null ? slot.Character.Figure.Image : null;
        }

        public RectTransform FindFigureRect()
        {
            if (IsLeader)
            {
                return leader.FigureTransform;
            }
            if (slot.Character != null)
            {
                var rect = slot.Character.Figure.Transform;
                return rect.GetComponent<RectTransform>();
            }
            return null;
        }

        /// <summary>
        /// 対象の位置を取得する
        /// 要塞の場合はBillboardAnchor
        /// キャラの場合はCharacterRoot
        /// </summary>
        public Vector3 GetTargetPosition()
        {
            // The leader position takes precedence, then the slot root; Vector3.zero is returned
            // only when neither reference is set.
            if (leader != null)
            {
                return leader.BillboardTransform.position;
            }

            if (slot != null)
            {
                return slot.transform.position;
            }
            
            return Vector3.zero;
        }

        /// <summary>
        /// 対象の中心位置を取得する
        /// 要塞の場合はBillboardAnchor
        /// キャラの場合はCharacterCenterTransform
        /// </summary>
        public Vector3 GetCenterPosition()
        {
            if (leader != null)
            {
                return leader.BillboardTransform.position;
            }

            if (slot != null)
            {
                //Slot の子にCharacterがいなければ、CharacterRootを返す
                return slot.Character != null? slot.Character.CharacterCenterTransform.position : slot.transform.position;
            }

            return Vector3.zero;
        }

        /// <summary>
        /// Chainable: sets PlayEffect and returns this instance.
        /// </summary>
        public CombatTargetData SetPlayEffectFlag(bool flag)
        {
            PlayEffect = flag;
            return this;
        }

        /// <summary>
        /// Chainable: CombatShotBase copies PlayRedBlink into the melee attack message's
        /// ShowRedBlink.
        /// </summary>
        public CombatTargetData PlayRedBlinkFlag(bool flag)
        {
            PlayRedBlink = flag;
            return this;
        }

        public bool PlayEffect = true;
        public bool PlayRedBlink = true;
    }
}
