/*
 * Shows background download progress as a percentage on a prefab overlay that survives scene
 * loads. Scene objects are bound on registration, then cleared and destroyed on unregistration.
 * Two message handlers update the text and toggle visibility.
 */
using Melvezo;
using UnityEngine;
using UnityEngine.UI;
using IxmeZa;
using ClientMV.AssetBundle;
using ClientMV.Localization;

namespace ClientMV
{
    [Prefab("Prefabs/UI/BackgroundDownloadIndicator", "BackgroundDownloadIndicator")]
    internal class BackgroundDownloadIndicatorModule : Module
    {
        [SceneObject("BackgroundDownloadIndicator")]
        GameObject root = null;
        [SceneObject("BackgroundDownloadIndicator/ProgressText")]
        Text progressText = null;

        InjectionHelper injection = new InjectionHelper();

        public BackgroundDownloadIndicatorModule() : base()
        {
        }

        public override void OnRegistered()
        {
            injection.Fill(this);
            // Keeps the indicator alive across scene loads, which is why OnUnregistering destroys
            // it explicitly.
            DontDestroyOnLoad(root);
        }

        public override void OnUnregistering()
        {
            injection.Clear(this);
            root.DestroySelf();
        }

        #region Message Handler
        [Handler]
        void OnHandle(AssetBundleModule.DownloadProgress msg)
        {
            // The percentage is computed in float and rounded by the custom format, e.g. 300 of
            // 900 gives 33.33 and shows as 33%.
            progressText.CheckDefaultFont().text = string.Format("{0:###}%", (msg.DownloadedSize * 100f) / msg.TotalSize);
        }

        [Handler]
        void OnHandle(VisibleIndicatorMessage msg)
        {
            root.SetActive(msg.Visible);
        }
        #endregion // Message Handler

        #region Request / Message
        public class VisibleIndicatorMessage : MessageBase
        {
            public bool Visible = false;
        }
        #endregion // Request / Message
    }
}
