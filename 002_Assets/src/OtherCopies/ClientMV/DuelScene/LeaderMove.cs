/*
 * Plays this object's timeline on the local leader's figure with two pooled particle effects.
 * Awake gets or adds the director helper. Play finds "MyLeader", then its "Billboard" and "Figure"
 * children, spawns the back and front particles under the billboard, binds the figure and both
 * particles, and starts the timeline. The inspector button works only in play mode.
 */
using ClientMV.Presentation;
using Melvezo;
using Sirenix.OdinInspector;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public partial class LeaderMove : MonoBehaviour
    {
        void Awake()
        {
            helper = this.GetOrAddComponent<PlayableDirectorHelper>();
        }

        void Play()
        {
            Transform myLeader = GameObject.Find("MyLeader").transform;
            Transform iconGroup = myLeader.FindChildByName("Billboard");
            Transform icon = iconGroup.FindChildByName("Figure");

            GameObject backParticle = EffectPrefabPool.Spawn("Prefabs/FX/Fx_DuelLeader_MyLeader_AttackStart_Back", iconGroup, null);
            backParticle.transform.localPosition = new Vector2(-0.397f, -0.323f);
            // The back particle goes first among the billboard's children and the front particle
            // last, so they sit on either side of the figure in sibling order.
            backParticle.transform.SetAsFirstSibling();
            GameObject frontParticle = EffectPrefabPool.Spawn("Prefabs/FX/Fx_DuelLeader_MyLeader_AttackStart_Front", iconGroup, null);
            frontParticle.transform.localPosition = new Vector2(-0.412f, -0.717f);
            frontParticle.transform.SetAsLastSibling();

            helper.SetGenericBinding(0, icon.gameObject);
            helper.SetGenericBinding(1, backParticle);
            helper.SetGenericBinding(2, frontParticle);

            // Each Play spawns its own pair of particles. The completion callback returns that
            // same pair to the pool when the timeline ends.
            helper.SetOnComplete(() =>
            {
                EffectPrefabPool.Despawn(backParticle, true);
                EffectPrefabPool.Despawn(frontParticle, true);
            });

            helper.Reset();
            helper.Play();
        }

        [DisableInEditorMode]
        [Button(ButtonSizes.Medium)]
        private void PlayDebug()
        {
            Play();
        }
    }
}
