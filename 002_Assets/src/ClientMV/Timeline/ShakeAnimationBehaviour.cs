/*
 * Shakes the bound GameObject's position once when its clip is first processed, using the clip
 * length as the shake duration. UI objects with a RectTransform shake their anchored position;
 * others shake their transform position.
 */
namespace ClientMV.Timeline
{
    using DG.Tweening;
    using UnityEngine;
    using UnityEngine.Playables;

    public class ShakeAnimationBehaviour : GeneratedAnimationBehaviour
    {
        public override void ProcessFrame(Playable playable, FrameData info, object playerData)
        {
            base.ProcessFrame(playable, info, playerData);
            if (playerData == null)
            {
                return;
            }

            // The flag is set before the data checks, so a failed cast or wrong binding is not
            // retried on later frames unless something clears the flag.
            if (IsEntered)
            {
                return;
            }

            IsEntered = true;

            // Shake settings come from the clip asset stored in PlayableData; a different asset
            // type ends here silently.
            var data = PlayableData as ShakeAnimationPlayable;
            if (data == null)
            {
                return;
            }

            var gameObject = playerData as GameObject;
            if (gameObject == null)
            {
                // Logs the binding's actual type to help spot a track bound to something other
                // than a GameObject.
                Debug.Log(playerData.GetType());
                return;
            }

            var rectTransform = gameObject.GetComponent<RectTransform>();
            if (rectTransform != null)
            {
                rectTransform.DOShakeAnchorPos((float)playable.GetDuration(),
                    data.Strength,
                    data.Vibrato,
                    data.Randomness,
                    data.IsSnapping,
                    data.IsFadeOut);
            }
            else
            {
                // A 0.5 s clip gives a 0.5 s position shake with the clip's strength, vibrato and
                // randomness.
                gameObject.transform.DOShakePosition((float)playable.GetDuration(),
                    data.Strength,
                    data.Vibrato,
                    data.Randomness,
                    data.IsSnapping,
                    data.IsFadeOut);
            }
        }
    }
}
