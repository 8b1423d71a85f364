/*
 * Converts world positions into a reference screen space that is stretched to the device's aspect
 * ratio. The sizes are static, so they are computed by the first constructor and shared by every
 * instance, and Recalcuate refreshes them for all instances. When the game view is at least as
 * wide as the base aspect, the base height is kept and the width grows. Otherwise the base width
 * is kept and the height grows.
 */
namespace ClientMV.DuelScene
{
    using IxmeZa;
    using UnityEngine;

    public class AllOutAttackScreenSizeUtility 
    {
        #region Private Fields

        /// <summary>
        /// Static, so only the first constructed instance runs Calculate.
        /// </summary>
        private static bool isCalculated;

        private static Vector2 deviceScreenSize;
        private static Vector2 baseScreenSize;
        private static Vector2 scaledBaseScreenSize;

        #endregion Private Fields

        #region Public Constructors

        public AllOutAttackScreenSizeUtility()
        {
            if (!isCalculated)
            {
                Calculate();
                isCalculated = true;
            }
        }

        #endregion Public Constructors

        #region Public Properties

        public Vector2 DeviceScreenSize
        {
            get
            {
                return deviceScreenSize;
            }
        }

        public Vector2 BaseScreenSize
        {
            get
            {
                return baseScreenSize;
            }     
        }

        public Vector2 ScaledBaseScreenSize
        {
            get
            {
                return scaledBaseScreenSize;
            }
        }

        #endregion Public Properties

        #region Private Methods

        private void Calculate()
        {
            deviceScreenSize = ScreenEx.GetMainGameViewSize();
            baseScreenSize = ScreenEx.DEFAULT_SCREEN_SIZE;
                      
            var cameraAspect = baseScreenSize.x / baseScreenSize.y;
            var gameViewAspect = ScreenEx.GetMainGameViewAspect();

            // For an example base of 1280x720 (aspect about 1.78), a 2:1 view is not exceeding and
            // scales to 1440x720. A 4:3 view is exceeding and scales to 1280x960.
            var isExceedingAspect = gameViewAspect < cameraAspect;


            if (isExceedingAspect == false)
            {
                var horizontalExceedingSize = baseScreenSize.y * gameViewAspect;
                scaledBaseScreenSize = new Vector2(horizontalExceedingSize, baseScreenSize.y);
                return;
            }
           
            var verticalRemovedSize = baseScreenSize.x / gameViewAspect;
            scaledBaseScreenSize = new Vector2(baseScreenSize.x, verticalRemovedSize);
        }

        #endregion Private Methods

        #region Public Methods

        public void Recalcuate()
        {
            Calculate();
        }

        public Vector2 CalculatePositionInBaseScreenSpace(Vector3 positionInWorldSpace)
        {
            // Converts the world position to device pixels through the main camera, then rescales
            // each axis separately. For example, with a 2880x1440 device and 1440x720 scaled size,
            // point (1440, 720) becomes (720, 360).
            var deviceScreenPoint = RectTransformUtility.WorldToScreenPoint(Camera.main, positionInWorldSpace);
            var scaledPoint = new Vector2(
                                            deviceScreenPoint.x * (scaledBaseScreenSize.x / deviceScreenSize.x),
                                            deviceScreenPoint.y * (scaledBaseScreenSize.y / deviceScreenSize.y));

            return scaledPoint;
        }
        #endregion Public Methods
    }
}
