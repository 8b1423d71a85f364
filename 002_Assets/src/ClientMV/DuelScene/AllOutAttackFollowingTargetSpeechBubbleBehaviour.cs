/*
 * Speech bubble behaviour that repositions the bubble on every Update so it follows a moving
 * transform. A point local to the target is converted to world space and then into base screen
 * space. The result is shifted so the origin is the screen centre, the fixed offset is added, and
 * the bubble's own Update then runs.
 */
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class AllOutAttackFollowingTargetSpeechBubbleBehaviour : IAllOutAttackSpeechBubbleBehaviour
    {
        AllOutAttackSpeechBubbleCanvas speechBubbleCanvas;
        Transform target;
        Vector3 localPosition = Vector3.zero;
        Vector2 offset = Vector3.zero;

        AllOutAttackScreenSizeUtility screenUtility = new AllOutAttackScreenSizeUtility();

        public AllOutAttackFollowingTargetSpeechBubbleBehaviour(
            AllOutAttackSpeechBubbleCanvas speechBubbleCanvas,
            Transform target,
            Vector3 localPosition,
            Vector2 offset
        )
        {
            this.speechBubbleCanvas = speechBubbleCanvas;
            this.target = target;
            this.localPosition = localPosition;
            this.offset = offset;
        }

        public void Update(AllOutAttackSpeechBubble speechBubble)
        {
            Vector3 worldPoint = target.TransformPoint(localPosition);
            Vector2 screenPoint = screenUtility.CalculatePositionInBaseScreenSpace(worldPoint);
            // Moves the origin from the corner to the centre. For example, with a scaled base size
            // of 1920×1080, the point (960, 540) becomes (0, 0) and (0, 0) becomes (-960, -540).
            screenPoint -= screenUtility.ScaledBaseScreenSize * 0.5f;

            speechBubble.Position = screenPoint + offset;
            speechBubble.Update();
        }
    }
}
