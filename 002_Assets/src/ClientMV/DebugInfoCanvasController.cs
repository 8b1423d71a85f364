/*
 * Drives an on-screen debug panel whose texts, found by scene paths, show the frame rate from an
 * injected FpsModule, the server endpoint and the build time. OnRegistered sets up the panel once,
 * and Update refreshes the frame rate and the camera each frame. Other code calls
 * SetServerEndpointText and ToggleDisplay.
 */
using Melvezo;
using UnityEngine;
using UnityEngine.UI;
using ClientMV.Localization;

namespace ClientMV
{
    public class DebugInfoCanvasController : Module
    {
        [Injection]
        private FpsModule fpsModule = null;

        [SceneObject("DebugInfoCanvas")]
        private Canvas canvas = null;

        [SceneObject("DebugInfoCanvas/ConstText")]
        private Text constText = null;

        [SceneObject("DebugInfoCanvas/FPSText")]
        private Text fpsText = null;

        [SceneObject("DebugInfoCanvas/IPText")]
        private Text ipText = null;

        [SceneObject("DebugInfoCanvas/BuildTimeText")]
        private Text buildTimeText = null;

        public override void OnRegistered()
        {
            // Keeps the canvas alive across scene loads.
            Object.DontDestroyOnLoad(canvas.gameObject);

            SetServerEndpointText("Not Connected");

            string buildTime = GameSystem.Config.Get("BuildTime");
            if (buildTime != null)
            {
                FontManager.CheckDefaultFont(buildTimeText).text = buildTime;
            }
            else
            {
                // Without a BuildTime config entry, the labels shrink to two lines, the FPS and
                // server texts move 22 units down in local y to close the gap, and the build-time
                // text is hidden.
                FontManager.CheckDefaultFont(constText).text = "FPS :\nSERVER :";
                fpsText.transform.SetLocalPositionY(fpsText.transform.localPosition.y - 22f);
                ipText.transform.SetLocalPositionY(ipText.transform.localPosition.y - 22f);
                buildTimeText.SetActive(false);
            }

            constText.SetActive(GameSystem.IsConfigOn("EnableDebugInfo"));
        }

        public void SetServerEndpointText(string serverEndpoint)
        {
            // An endpoint containing this device's IP address is shown as "Local Server".
            if (serverEndpoint.Contains(Network.player.ipAddress))
                serverEndpoint = "Local Server";

            FontManager.CheckDefaultFont(ipText).text = serverEndpoint;
        }

        public override void Update()
        {
            if (fpsModule.FpsChanged)
            {
                // Redrawn only when the value changes; for example, 59.5 is shown as "059.50".
                FontManager.CheckDefaultFont(fpsText).text = string.Format("{0,4:000.00}", fpsModule.Fps);
            }

            // Reassigns Camera.main whenever the canvas has lost its camera, such as after a scene
            // change.
            if (canvas.worldCamera == null)
            {
                canvas.worldCamera = Camera.main;
            }
        }

        public void ToggleDisplay()
        {
            // Toggles only the constant label, the same object OnRegistered shows or hides from
            // EnableDebugInfo.
            constText.ToggleActive();
        }
    }
}
