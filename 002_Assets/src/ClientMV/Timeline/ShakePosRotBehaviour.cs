/*
 * Shakes the bound GameObject's position and rotation together once, when the clip is first
 * processed, with both tweens lasting the clip length. Position uses the anchored position for UI
 * objects and the transform otherwise; rotation uses the camera shake when a Camera is attached,
 * else the transform.
 */
namespace ClientMV.Timeline
{
    using DG.Tweening;
    using UnityEngine;
    using UnityEngine.Playables;

    public class ShakePosRotBehaviour : GeneratedAnimationBehaviour
    {
        public override void ProcessFrame(Playable playable, FrameData info, object playerData)
        {
            base.ProcessFrame(playable, info, playerData);
            if (playerData == null)
            {
                return;
            }

            // The flag is set before the data checks, so both shakes start at most once per clip
            // activation unless it is cleared.
            if (IsEntered)
            {
                return;
            }

            IsEntered = true;

            // The Pos and Rot settings are read from the clip asset; a different asset type starts
            // neither shake.
            var data = PlayableData as ShakePosRotPlayable;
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

            var rectTransform = gameObject.GetComponent<RectTransform>();
            if (rectTransform != null)
            {
                // Position and rotation tweens run side by side on the same object; a 1 s clip
                // runs both for 1 s.
                rectTransform.DOShakeAnchorPos((float)playable.GetDuration(),
                    data.PosStrength,
                    data.PosVibrato,
                    data.PosRandomness,
                    data.IsPosSnapping,
                    data.IsPosFadeOut);
            }
            else
            {
                gameObject.transform.DOShakePosition((float)playable.GetDuration(),
                    data.PosStrength,
                    data.PosVibrato,
                    data.PosRandomness,
                    data.IsPosSnapping,
                    data.IsPosFadeOut);
            }

            // The rotation choice does not depend on the RectTransform check above, so a UI object
            // with a Camera still gets the camera rotation shake.
            var camera = gameObject.GetComponent<Camera>();
            if (camera != null)
            {
                camera.DOShakeRotation((float)playable.GetDuration(),
                    data.RotStrength,
                    data.RotVibrato,
                    data.RotRandomness,
                    data.IsRotFadeOut);
            }
            else
            {
                gameObject.transform.DOShakeRotation((float)playable.GetDuration(),
                    data.RotStrength,
                    data.RotVibrato,
                    data.RotRandomness,
                    data.IsRotFadeOut);
            }
        }
    }
}
