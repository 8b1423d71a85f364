/*
 * Plays the leader run-in timeline. It finds the Billboard and Figure children of MyLeader and
 * spawns back and front particle effects from the pool under Billboard. The figure and both
 * effects are bound to timeline tracks 0 to 2, and the effects return to the pool when the
 * timeline completes.
 */
using ClientMV.Presentation;
using Melvezo;
using Sirenix.OdinInspector;
using UnityEngine;

namespace ClientMV.DuelScene
{
    //リーダーの走り込み演出
    public class LeaderMove : MonoBehaviour
    {
        PlayableDirectorHelper helper;

        void Awake()
        {
            helper = this.GetOrAddComponent<PlayableDirectorHelper>();
        }

        void Play()
        {
            // Requires MyLeader, with Billboard and Figure below it, to be present in the scene
            // under these exact names.
            var character = GameObject.Find("MyLeader");
            var density = character.transform.FindChildByName("Billboard");
            var charactorBody = density.transform.FindChildByName("Figure");
            var backParticle = EffectPrefabPool.Spawn("Prefabs/FX/Fx_DuelLeader_MyLeader_AttackStart_Back", density.transform);
            backParticle.transform.localPosition = new Vector2(-0.397f, -0.323f);
            // Making them the first and last sibling places the back effect before, and the front
            // effect after, the other Billboard children.
            backParticle.transform.SetAsFirstSibling();
            var frontParticle = EffectPrefabPool.Spawn("Prefabs/FX/Fx_DuelLeader_MyLeader_AttackStart_Front", density.transform);
            frontParticle.transform.localPosition = new Vector2(-0.412f, -0.717f);
            frontParticle.transform.SetAsLastSibling();

            helper.SetGenericBinding(0, charactorBody.gameObject);
            helper.SetGenericBinding(1, backParticle.gameObject);
            helper.SetGenericBinding(2, frontParticle.gameObject);

            // Despawning is tied to completion, so each play spawns a new pair that stays active
            // until the timeline ends.
            helper.SetOnComplete(() =>
            {
                EffectPrefabPool.Despawn(backParticle);
                EffectPrefabPool.Despawn(frontParticle);
            });
            helper.Reset();
            helper.Play();
        }

        [DisableInEditorMode]
        [Button(ButtonSizes.Medium)]
        void PlayDebug()
        {
            Play();
        }
    }
}
