/*
 * Spawns a one-shot effect prefab on the character standing in a battlefield slot when an
 * AllOutAttackPlaySlotEffectMessage arrives. The handler drops messages with an empty prefab path.
 * It then sends the prefab down the timeline route or the particle route, depending on
 * IsTimelinePrefab. Both routes resolve the slot through BattlefieldModule and do nothing when the
 * slot or its character is missing. The spawned instance is parented under the character transform
 * and moved to the end of its siblings.
 */
using ClientMV.CommonTools;
using ClientMV.Data;
using EvtaRel;
using Melvezo;
using IxmeZa;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// 올아웃어택 시퀀스에서 캐릭터가 이펙트를 재생하게 하는 컴포넌트
    /// </summary>
	internal class AllOutAttackPlaySlotEffectMessage : MessageBase
    {
        public string PrefabPath;
        /// <summary>
        /// True sends the prefab through DirectorTool as a timeline; false sends it through
        /// EffectTool as a particle effect.
        /// </summary>
        public bool IsTimelinePrefab;
        public SlotEnum SlotEnum;
    }

    /// <summary>
    /// 올아웃어택 시퀀스에서 캐릭터가 이펙트를 재생하게 하는 컴포넌트
    /// </summary>
    internal class AllOutAttackBattlefieldSlotEffectPlayer : AllOutAttackSubModule
    {
        /// <summary>
        /// Source of slots. GetSlotCharacter asks it for the slot on every message, so the
        /// character is looked up at spawn time rather than kept from earlier.
        /// </summary>
        BattlefieldModule battlefieldModule;

        public AllOutAttackBattlefieldSlotEffectPlayer(BattlefieldModule battlefieldModule) : base()
        {
            this.battlefieldModule = battlefieldModule;
        }

        /// <summary>
        /// 캐릭터에 Timeline 이펙트 프리팹를 소환
        /// </summary>
        /// <param name="prefabPath"></param>
        private void SpawnTimelineEffectAtCharacter(string prefabPath, SlotEnum slotEnum)
        {
            Transform characterTransform = GetCharacterTransform(slotEnum);
            if (characterTransform == null)
            {
                return;
            }

            if (!prefabPath.IsNullOrEmpty())
            {
                var timelineEffect = DirectorTool.PlayOnce(prefabPath, characterTransform);
                // In Unity UI, the last sibling draws on top of the character's other children.
                timelineEffect.gameObject.transform.SetAsLastSibling();
                timelineEffect.Play();
            }
        }

        /// <summary>
        /// 캐릭터에 파티클 이펙트 프리팹을 스폰
        /// </summary>
        /// <param name="prefabPath"></param>
        private void SpawnEffectAtCharacter(string prefabPath, SlotEnum slotEnum)
        {
            Transform characterTransform = GetCharacterTransform(slotEnum);
            if (characterTransform == null)
            {
                return;
            }

            if (!prefabPath.IsNullOrEmpty())
            {
                GameObject effect = EffectTool.PlayOnce(prefabPath, characterTransform);
                // A null result leaves nothing to reorder, so the sibling move is skipped.
                if (effect != null)
                {
                    effect.gameObject.transform.SetAsLastSibling();
                }
            }
        }

        private Transform GetCharacterTransform(SlotEnum slotEnum)
        {
            var character = GetSlotCharacter(slotEnum);
            return character != null ? character.transform : null;
        }

        /// <summary>
        /// Returns null both when BattlefieldModule has no slot for the value and when the slot
        /// holds no character, and callers treat the two cases the same.
        /// </summary>
        private Character GetSlotCharacter(SlotEnum slotEnum)
        {
            Slot slot = battlefieldModule.GetSlot(slotEnum);
            if (slot != null)
            {
                return slot.Character;
            }
            return null;
        }

        // Message Handlers
        [Handler]
        private void OnMessage(AllOutAttackPlaySlotEffectMessage msg)
        {
            if (!msg.PrefabPath.IsNullOrEmpty())
            {
                if (msg.IsTimelinePrefab)
                {
                    SpawnTimelineEffectAtCharacter(msg.PrefabPath, msg.SlotEnum);
                }
                else
                {
                    SpawnEffectAtCharacter(msg.PrefabPath, msg.SlotEnum);
                }
            }
        }
    }
}
