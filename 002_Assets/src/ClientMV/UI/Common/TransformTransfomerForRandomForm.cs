/*
 * Gives a transform a random form on each activation by drawing local position, Euler rotation and
 * scale, axis by axis, from per-axis min–max ranges. Axes left off keep their current value. Awake
 * records the authored transform as the default before the first Apply, so ResetDefault can later
 * return to it. On the first activation Apply runs in Awake and again in OnEnable, so the second
 * draw is the one that stays. The inline Reset buttons collapse a range to the axis's current
 * value.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Sirenix.OdinInspector;

namespace ClientMV.UI.Common
{
    public class TransformTransfomerForRandomForm : UIBehaviour
    {
        /// <summary>
        /// Each axis pairs a toggle with a Vector2 whose x is the lower and y the upper bound of
        /// its random range; a disabled axis keeps its value.
        /// </summary>
        [BoxGroup("Position"), SerializeField, HorizontalGroup("Position/positionX"), HideLabel]
        private bool usePositionX;

        [SerializeField, HorizontalGroup("Position/positionX"), LabelText("positionX"), InlineButton("ResetPositionX", "Reset")]
        private Vector2 positionX;

        [SerializeField, HorizontalGroup("Position/positionY"), HideLabel]
        private bool usePositionY;

        [SerializeField, HorizontalGroup("Position/positionY"), LabelText("positionY"), InlineButton("ResetPositionY", "Reset")]
        private Vector2 positionY;

        [SerializeField, HorizontalGroup("Position/positionZ"), HideLabel]
        private bool usePositionZ;

        [SerializeField, HorizontalGroup("Position/positionZ"), LabelText("positionZ"), InlineButton("ResetPositionZ", "Reset")]
        private Vector2 positionZ;

        [BoxGroup("Rotation"), SerializeField, HorizontalGroup("Rotation/rotationX"), HideLabel]
        private bool useRotationX;

        [SerializeField, HorizontalGroup("Rotation/rotationX"), LabelText("rotationX"), InlineButton("ResetRotationX", "Reset")]
        private Vector2 rotationX;

        [SerializeField, HorizontalGroup("Rotation/rotationY"), HideLabel]
        private bool useRotationY;

        [SerializeField, HorizontalGroup("Rotation/rotationY"), LabelText("rotationY"), InlineButton("ResetRotationY", "Reset")]
        private Vector2 rotationY;

        [SerializeField, HorizontalGroup("Rotation/rotationZ"), HideLabel]
        private bool useRotationZ;

        [SerializeField, HorizontalGroup("Rotation/rotationZ"), LabelText("rotationZ"), InlineButton("ResetRotationZ", "Reset")]
        private Vector2 rotationZ;

        [BoxGroup("Scale"), SerializeField, HorizontalGroup("Scale/scaleX"), HideLabel]
        private bool useScaleX;

        [SerializeField, HorizontalGroup("Scale/scaleX"), LabelText("scaleX"), InlineButton("ResetScaleX", "Reset")]
        private Vector2 scaleX;

        [SerializeField, HorizontalGroup("Scale/scaleY"), HideLabel]
        private bool useScaleY;

        [SerializeField, HorizontalGroup("Scale/scaleY"), LabelText("scaleY"), InlineButton("ResetScaleY", "Reset")]
        private Vector2 scaleY;

        [SerializeField, HorizontalGroup("Scale/scaleZ"), HideLabel]
        private bool useScaleZ;

        [SerializeField, HorizontalGroup("Scale/scaleZ"), LabelText("scaleZ"), InlineButton("ResetScaleZ", "Reset")]
        private Vector2 scaleZ;

        /// <summary>
        /// Snapshot written only by Record and read only by ResetDefault.
        /// </summary>
        private Vector3 defaultPosition;
        private Quaternion defaultRotation;
        private Vector3 defaultScale;

        protected override void Awake()
        {
            base.Awake();
            // Record must come before Apply, or the stored default would be a randomized form
            // rather than the authored one.
            Record();
            Apply();
        }

        protected override void OnEnable()
        {
            // Each re-enable draws a new form from the current transform, so axes left off carry
            // over whatever the previous activation set.
            Apply();
        }

        [Button( "적용하기", ButtonSizes.Large), ButtonGroup("EditorTest")]
        public void Apply()
        {
            Vector3 tempPosition = transform.localPosition;
            tempPosition.x = GetValue(usePositionX, positionX, transform.localPosition.x);
            tempPosition.y = GetValue(usePositionY, positionY, transform.localPosition.y);
            tempPosition.z = GetValue(usePositionZ, positionZ, transform.localPosition.z);
            transform.localPosition = tempPosition;

            // Rotation is edited as Euler angles in degrees; eulerAngles returns them in the 0–360
            // range, so an axis left off that was authored as -30 reads back as 330 before being
            // rebuilt into a quaternion.
            Vector3 tempRotation = transform.localRotation.eulerAngles;
            tempRotation.x = GetValue(useRotationX, rotationX, tempRotation.x);
            tempRotation.y = GetValue(useRotationY, rotationY, tempRotation.y);
            tempRotation.z = GetValue(useRotationZ, rotationZ, tempRotation.z);
            transform.localRotation = Quaternion.Euler( tempRotation);

            // Scale ranges are multipliers, e.g. a range of (0.8, 1.2) on x gives a width factor
            // somewhere in that span.
            Vector3 tempScale = transform.localScale;
            tempScale.x = GetValue(useScaleX, scaleX, transform.localScale.x);
            tempScale.y = GetValue(useScaleY, scaleY, transform.localScale.y);
            tempScale.z = GetValue(useScaleZ, scaleZ, transform.localScale.z);
            transform.localScale = tempScale;
        }

        [Button( "되돌리기", ButtonSizes.Large), ButtonGroup("EditorTest")]
        public void ResetDefault()
        {
            transform.localPosition = defaultPosition;
            transform.localRotation = defaultRotation;
            transform.localScale = defaultScale;
        }

        private float GetValue( bool use, Vector2 range, float value)
        {
            // With equal bounds Random.Range returns that bound, so a range of (2, 2) always
            // yields 2; the Reset helpers rely on this to pin an axis to its present value.
            return use ? UnityEngine.Random.Range( range.x, range.y) : value;
        }

        [Button( "기록하기", ButtonSizes.Large), ButtonGroup("EditorTest")]
        private void Record()
        {
            defaultPosition = transform.localPosition;
            defaultRotation = transform.localRotation;
            defaultScale = transform.localScale;
        }

        void ResetPositionX()
        {
            // Collapsing the range to the current value means an enabled axis keeps its present
            // value until one bound is edited.
            positionX = new Vector2( transform.localPosition.x, transform.localPosition.x);
        }

        void ResetPositionY()
        {
            positionY = new Vector2( transform.localPosition.y, transform.localPosition.y);
        }

        void ResetPositionZ()
        {
            positionZ = new Vector2( transform.localPosition.z, transform.localPosition.z);
        }

        void ResetRotationX()
        {
            // Uses localEulerAngles so the pair is in degrees, the same unit Apply uses when it
            // rebuilds the rotation.
            rotationX = new Vector2( transform.localEulerAngles.x, transform.localEulerAngles.x);
        }

        void ResetRotationY()
        {
            rotationY = new Vector2( transform.localEulerAngles.y, transform.localEulerAngles.y);
        }

        void ResetRotationZ()
        {
            rotationZ = new Vector2( transform.localEulerAngles.z, transform.localEulerAngles.z);
        }

        void ResetScaleX()
        {
            // Scale bounds come from localScale, matching what Apply writes back.
            scaleX = new Vector2( transform.localScale.x, transform.localScale.x);
        }

        void ResetScaleY()
        {
            scaleY = new Vector2( transform.localScale.y, transform.localScale.y);
        }

        void ResetScaleZ()
        {
            scaleZ = new Vector2( transform.localScale.z, transform.localScale.z);
        }
    }
}
