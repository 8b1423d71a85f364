/*
 * Keeps at most one effect object under a slot's parent transform, picking the prefab from the
 * effect type and the current graphics quality. Spawn always removes the existing object first. It
 * creates a new one only while Enabled is true. After RegisterSelf, each quality change respawns
 * the last type so the prefab matches the new quality, and UnregisterSelf stops that.
 */
using ClientMV.CommonTools;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class BattlefieldSlotEffect
    {
        public enum EffectType
        {
            Electric,
            GlowingBorder,
        }

        public bool Enabled { get; set; }
        /// <summary>
        /// Remembers the last spawned type so quality changes can respawn it. Until the first
        /// enabled Spawn it holds Electric, the first enum value.
        /// </summary>
        private EffectType currentEffectType { get; set; }
        private GameObject slotEffect;
        private Transform parent;

        private GraphicsConfigChangeHandler qualityChangeHandler = new GraphicsConfigChangeHandler(GraphicsConfigModule.ConfigType.Quality);

        public BattlefieldSlotEffect(Transform parent)
        {
            this.parent = parent;

            // All three levels respawn the same way, because Spawn itself reads GraphicsConfig to
            // pick the prefab. If Enabled is false, the respawn only removes the current effect.
            qualityChangeHandler.OnLowQuality = _ =>
            {
                Spawn(currentEffectType);
            };
            
            qualityChangeHandler.OnNormalQuality = _ =>
            {
                Spawn(currentEffectType);
            };
            
            qualityChangeHandler.OnHighQuality = _ =>
            {
                Spawn(currentEffectType);
            };
        }
        
        public void Spawn(EffectType effectType)
        {
            // The old effect is destroyed even when disabled, so calling Spawn while disabled
            // clears the slot.
            if (slotEffect != null)
            {
                Despawn();
            }

            if (Enabled == false)
            {
                return;
            }

            // The type is recorded only when enabled, so a disabled Spawn call does not change
            // what later respawns use.
            currentEffectType = effectType;

            // Normal and high quality both take the HQ prefabs; only low quality differs.
            if (GraphicsConfig.IsLowQuality)
            {
                SpawnSlotEffectLQ();
            }
            else
            {
                SpawnSlotEffectHQ();
            }
        }

        public void Despawn()
        {
            if (slotEffect != null)
            {
                EffectTool.Destroy(slotEffect);
                slotEffect = null;
            }
        }

        public void Show()
        {
            if (slotEffect != null)
            {
                slotEffect.SetActive(true);
            }
        }

        public void Hide()
        {
            if (slotEffect != null)
            {
                slotEffect.SetActive(false);
            }
        }

        /// <summary>
        /// Reports true whenever an object exists, including while it is hidden; IsShowing also
        /// checks that it is active.
        /// </summary>
        public bool IsPlaying()
        {
            return slotEffect != null;
        }
        
        public bool IsShowing()
        {
            return (slotEffect != null) && (slotEffect.activeSelf);
        }

        /// <summary>
        /// At low quality both effect types use the same static spark prefab.
        /// </summary>
        private void SpawnSlotEffectLQ()
        {
            switch(currentEffectType)
            {
                case EffectType.Electric:
                case EffectType.GlowingBorder:
                    slotEffect = EffectTool.PlayOnce("Prefabs/FX/Fx_Duel_SlotSparkStatic", parent);
                    break;
            }
        }

        private void SpawnSlotEffectHQ()
        {
            switch (currentEffectType)
            {
                case EffectType.Electric:
                    slotEffect = EffectTool.PlayOnce("Prefabs/FX/Fx_Duel_slot_cut_roop", parent);
                    break;
                case EffectType.GlowingBorder:
                    slotEffect = EffectTool.PlayOnce("Prefabs/FX/Fx_Duel_Slot_cut_roop_Sq01", parent);
                    break;
            }
        }

        public void RegisterSelf()
        {
            qualityChangeHandler.RegisterSelf();
        }

        public void UnregisterSelf()
        {
            qualityChangeHandler.UnregisterSelf();
        }
    }
}
