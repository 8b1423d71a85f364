/*
 * Offers two built-in dev commands. TakeScreenshot writes a uniquely named PNG into a Screenshots
 * folder, under the project path in the editor or the storage path otherwise. Outside the editor
 * it then starts TransferChore, which waits for the file and sends its bytes as a SaveFileCall
 * message. PrintBuildInfo logs three build values read from GameSystem.Config.
 */
using System.IO;
using System.Collections;
using UnityEngine;
using SceneManager = UnityEngine.SceneManagement.SceneManager;
using File = System.IO.File;
using Path = System.IO.Path;

namespace Melvezo
{
    public class BuiltInDevCommandModule : Module
    {
        public BuiltInDevCommandModule()
        {
        }

        // ============================================================
        // ## private - TakeScreenshot

        [DevCommand("Built-in")]
        private void TakeScreenshot()
        {
            string root;
            if (Application.isEditor)
                root = UnityPath.ProjectPathBase;
            else
                root = UnityPath.StoragePathBase;

            root = UnityPath.PlatformCombine(root, "Screenshots");
            PathEx.AssureDirectory(root);
            
            string path = PathEx.AssureUniqueFilePath(root, "Scr", ".png");
            ScreenCapture.CaptureScreenshot(path);

            Debug.Log("Screenshot taken: " + path);

            // The file is not read here because ScreenCapture.CaptureScreenshot finishes writing
            // it later; TransferChore polls for it instead.
            if (false == Application.isEditor)
                Chore.Execute<string>(TransferChore, path);
        }

        [DevCommand("Built-in")]
        private void PrintBuildInfo()
        {
            string buildHost = GameSystem.Config["BuildHost"];
            string buildHostId = GameSystem.Config["BuildHostId"];
            string timestamp = GameSystem.Config["BuildTimestamp"];

            Debug.Log("BuildEnv: " + buildHost + " / " + buildHostId + " / " + timestamp);
        }

        private IEnumerator TransferChore(string path)
        {
            // Polls every 0.1 seconds with no time limit, so the chore keeps waiting for as long
            // as the file is absent.
            while (false == File.Exists(path))
                yield return WaitFor.Seconds(0.1f);

            DevCommandManager.SaveFileCall msg = new DevCommandManager.SaveFileCall();            
            msg.Category = "Screenshot";            
            msg.Filename = Path.GetFileName(path);
            msg.Data = File.ReadAllBytes(path);

            msg.Dispatch();

            Debug.Log("Screenshot transfered: " + msg.Filename);
        }
    }
}
