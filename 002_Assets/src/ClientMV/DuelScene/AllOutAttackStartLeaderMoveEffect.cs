/*
 * Manages the two pooled particle objects shown while a leader rises. The constructor spawns back
 * and front particles from the side-specific prefab paths under the given container and leaves
 * them inactive. It orders them so the back one is the container's first child and the front one
 * its last. For my leader it also moves both to fixed local positions. Show activates both, and
 * Despawn returns each non-null one to the pool.
 */
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene
{
    class AllOutAttackStartLeaderMoveEffect
    {
        public AllOutAttackStartLeaderMoveEffect(Transform particleContainer, bool isMyLeaders)
        {
            this.particleContainer = particleContainer;
            this.isMyLeaders = isMyLeaders;


            Initialize();
        }

        private void Initialize()
        {
            LoadPrefabs();
            
            // This runs after both spawns, so the back particle ends up first and the front one
            // last among the container's children.
            backParticle.transform.SetAsFirstSibling();
            frontParticle.transform.SetAsLastSibling();

            if (isMyLeaders)
            {
                // Only my leader's particles are moved; the opponent's keep the position they
                // spawned with.
                backParticle.transform.localPosition = new Vector2(-0.397f, -0.323f);
                frontParticle.transform.localPosition = new Vector2(-0.412f, -0.717f);
            }
        }

        private void LoadPrefabs()
        {
            backParticle = EffectPrefabPool.Spawn(sequenceDataGetter.GetPrefabPath(AllOutAttackSequencePrefabType.LeaderMove_BackParticle, isMyLeaders),
                particleContainer);
            frontParticle = EffectPrefabPool.Spawn(sequenceDataGetter.GetPrefabPath(AllOutAttackSequencePrefabType.LeaderMove_FrontParticle, isMyLeaders),
                particleContainer);
            // The particles stay inactive until Show is called.
            backParticle.SetActive(false);
            frontParticle.SetActive(false);
        }

        public void Show()
        {
            backParticle.SetActive(true);
            frontParticle.SetActive(true);
        }

        public void Despawn()
        {
            // Each particle is checked on its own, so one missing object does not stop the other
            // from being returned.
            if (backParticle != null)
                EffectPrefabPool.Despawn(backParticle);
            
            if (frontParticle != null)
                EffectPrefabPool.Despawn(frontParticle);
        }

        private Transform particleContainer;
        private bool isMyLeaders;
        private GameObject backParticle;
        private GameObject frontParticle;
        private AllOutAttackSequenceDataGetter sequenceDataGetter = new AllOutAttackSequenceDataGetter();
    }
}
