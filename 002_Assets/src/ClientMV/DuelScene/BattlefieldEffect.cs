/*
 * Shows and hides pooled visual effects on the duel battlefield in response to broadcast messages,
 * placing one instance under the background's transform and one under a front layer. The
 * constructor registers the instance with GameSystem only if GameSystem is already initialized,
 * and UnregisterSelf undoes that. currentEffectType remembers the requested effect even while the
 * graphics setting turns effects off, so switching the setting back on respawns it. It also
 * forwards reward popup open and close messages to the modal module.
 */
using ClientMV.Presentation;
using ClientMV.UI.Modal;
using Melvezo;
using UnityEngine;

namespace ClientMV.DuelScene
{
    internal class BattlefieldEffect
    {
        private BattlefieldBackground battlefieldBackground;
        private Transform frontLayer;
        /// <summary>
        /// True only after RegisterSelf actually registered, so UnregisterSelf does nothing for an
        /// instance that was never registered and is harmless if called twice.
        /// </summary>
        private bool isRegistered;
        /// <summary>
        /// The last requested effect, kept even while effects are disabled, so the config handler
        /// knows what to respawn.
        /// </summary>
        private BattlefieldEffectType currentEffectType;
        /// <summary>
        /// Instances taken from EffectPrefabPool; null whenever nothing is spawned, which
        /// DespawnExistingEffects relies on.
        /// </summary>
        private GameObject backgroundEffectGameObject;
        private GameObject frontEffectGameObject;

        public BattlefieldEffect(BattlefieldBackground battlefieldBackground, Transform frontLayer)
        {
            this.battlefieldBackground = battlefieldBackground;
            this.frontLayer = frontLayer;

            RegisterSelf();
        }

        [Handler]
        private void OnHandle(GraphicsConfigModule.GraphicsConfigChangedBroadcast msg)
        {
            if (msg.ConfigType == GraphicsConfigModule.ConfigType.BattlefieldEffect)
            {
                // Turning the setting on respawns whatever was last requested (nothing if the type
                // is None). Turning it off removes the instances but keeps currentEffectType.
                if (msg.ConfigValue.GetValueBool())
                {
                    ResetAndSpawnBattlefieldEffect(currentEffectType);
                }
                else
                {
                    DespawnExistingEffects();
                }
            }
        }


        private bool UseBattlefieldEffect()
        {
            return GraphicsConfig.GetConfigValue(GraphicsConfigModule.ConfigType.BattlefieldEffect).GetValueBool();
        }

        [Handler]
        private void OnHandle(ShowFlameBattlefieldMessage msg)
        {
            if (UseBattlefieldEffect())
            {
                ResetAndSpawnBattlefieldEffect(BattlefieldEffectType.FlameGround);
            }
            else
            {
                // With effects disabled only the type is recorded, so a later enable through the
                // config message spawns the flame effect.
                currentEffectType = BattlefieldEffectType.FlameGround;
            }
        }

        [Handler]
        private void OnHandle(HideFlameBattlefieldMessage msg)
        {
            // The despawn is guarded so that hiding flame does not remove a different effect's
            // instances; the type is cleared in either case.
            if (currentEffectType == BattlefieldEffectType.FlameGround)
            {
                DespawnExistingEffects();
            }

            currentEffectType = BattlefieldEffectType.None;
        }

        [Handler]
        private void Onhandle(ShowFrozenBattlefieldMesage msg)
        {
            if (UseBattlefieldEffect())
            {
                ResetAndSpawnBattlefieldEffect(BattlefieldEffectType.FrozenGround);
            }
            else
            {
                currentEffectType = BattlefieldEffectType.FrozenGround;
            }
        }

        [Handler]
        private void OnHandle(HideFrozenBattlefieldMesage msg)
        {
            if (currentEffectType == BattlefieldEffectType.FrozenGround)
            {
                DespawnExistingEffects();
            }

            currentEffectType = BattlefieldEffectType.None;
        }

        [Handler]
        private void OnHandle(OpenInfinityRewardPopupMessage msg)
        {
            new ModalModule.OpenInfinityRewardPopup() { StageId = msg.StageId }.Dispatch();
        }

        [Handler]
        private void OnHandle(CloseInfinityRewardPopupMessage msg)
        {
            new ModalModule.CloseInfinityRewardPopup().Dispatch();
        }

        private void RegisterSelf()
        {
            // When GameSystem is not initialized nothing is registered and isRegistered stays
            // false.
            if (GameSystem.IsInitialized)
            {
                GameSystem.RegisterObject(this);
                isRegistered = true;
            }
        }

        public void UnregisterSelf()
        {
            if (isRegistered)
            {
                GameSystem.UnregisterObject(this);
                isRegistered = false;
            }
        }

        private void ResetAndSpawnBattlefieldEffect(BattlefieldEffectType effectType)
        {
            // The type is set first because SpawnBattlefieldEffect reads the field. Despawning
            // before spawning keeps at most one front and one background instance. Example: flame
            // shown, then frozen shown, despawns FlameDust and FlameGround, then spawns blizzard
            // and IceGround.
            currentEffectType = effectType;

            DespawnExistingEffects();
            SpawnBattlefieldEffect();
        }

        private void SpawnBattlefieldEffect()
        {
            if (currentEffectType != BattlefieldEffectType.None)
            {
                var effectPrefabPath = new BattlefieldEffectPrefabPath(currentEffectType);
                // The front effect is spawned before the background one; each is skipped when its
                // path is empty.
                SpawnFrontEffect(effectPrefabPath.FrontEffectPrefabPath);
                SpawnBattlefieldBackgroundEffect(effectPrefabPath.BackgroundEffectPrefabPath);
            }
        }

        private void SpawnBattlefieldBackgroundEffect(string prefabPath)
        {
            // An empty path, as BattlefieldEffectPrefabPath gives for unlisted types, spawns
            // nothing and leaves the field unchanged.
            if(!prefabPath.IsNullOrEmpty())
            {
                backgroundEffectGameObject = EffectPrefabPool.Spawn(prefabPath, battlefieldBackground.transform);
            }
        }

        private void SpawnFrontEffect(string prefabPath)
        {
            if(!prefabPath.IsNullOrEmpty())
            {
                frontEffectGameObject = EffectPrefabPool.Spawn(prefabPath, frontLayer);
            }
        }

        private void DespawnExistingEffects()
        {
            if (backgroundEffectGameObject != null)
            {
                EffectPrefabPool.Despawn(backgroundEffectGameObject);
                // Clearing the reference makes a second call a no-op instead of despawning the
                // same pooled object again.
                backgroundEffectGameObject = null;
            }

            if (frontEffectGameObject != null)
            {
                EffectPrefabPool.Despawn(frontEffectGameObject);
                frontEffectGameObject = null;
            }
        }

    }

}
