/*
 * Shakes the bound GameObject's rotation once, when the clip is first processed, for the clip's
 * full length. A Camera component gets the camera rotation shake; any other object shakes its
 * transform rotation.
 */
namespace ClientMV.Timeline
{
    using DG.Tweening;
    using UnityEngine;
    using UnityEngine.Playables;

    public class ShakeRotationBehaviour : GeneratedAnimationBehaviour
    {
        public override void ProcessFrame(Playable playable, FrameData info, object playerData)
        {
            base.ProcessFrame(playable, info, playerData);
            if (playerData == null)
            {
                return;
            }

            // The flag is set before the data checks, so the shake starts at most once per
            // activation unless it is cleared.
            if (IsEntered)
            {
                return;
            }

            IsEntered = true;

            // Settings come from the ShakeRotationPlayable asset; any other type ends the method
            // without shaking.
            var data = PlayableData as ShakeRotationPlayable;
            if (data == null)
            {
                return;
            }

            var gameObject = playerData as GameObject;
            if (gameObject == null)
            {
                Debug.Log(playerData.GetType());
                return;
            }

            var camera = gameObject.GetComponent<Camera>();
            if (camera != null)
            {
                // A 0.8 s clip gives a 0.8 s rotation shake using the clip's strength, vibrato,
                // randomness and fade-out setting.
                camera.DOShakeRotation((float)playable.GetDuration(),
                    data.Strength,
                    data.Vibrato,
                    data.Randomness,
                    data.IsFadeOut);
            }
            else
            {
                gameObject.transform.DOShakeRotation((float)playable.GetDuration(),
                    data.Strength,
                    data.Vibrato,
                    data.Randomness,
                    data.IsFadeOut);
            }
        }
    }
}
