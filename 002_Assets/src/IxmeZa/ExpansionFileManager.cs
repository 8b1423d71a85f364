/*
 * Finds the Android expansion (.obb) archive in external storage, using the package name and
 * version code to build its path, and treats it as a zip. It can validate the archive, add up the
 * disk space its entries need, extract it all at once or spread over frames, delete it, or load
 * one asset bundle directly from it. If external storage is not mounted at construction, the path
 * stays null; IsObbFileValid then reports false, and the other instance methods assume a valid
 * path. A static method builds the archive from the Android folder of a bundle build.
 */
using ClientMV.AssetBundle;
using Melvezo;
using Ionic.Zip;
using Ionic.Zlib;
using System;
using System.Collections;
using System.IO;
using UnityEngine;

namespace IxmeZa
{
    public class ExpansionFileManager
    {
        /// <summary>
        /// Stays null when storage was not mounted, because the constructor returns before
        /// assigning it.
        /// </summary>
        readonly string obbFilePath;

        public ExpansionFileManager()
        {
            string mainPath = string.Empty;

            using (var env = new AndroidJavaClass("android.os.Environment"))
            {
                if (env.CallStatic<string>("getExternalStorageState") != "mounted")
                    return;

                AndroidJavaObject externalDir = env.CallStatic<AndroidJavaObject>("getExternalStorageDirectory");
                mainPath = externalDir.Call<string>("getPath");
            }

            string packageName;
            int versionCode;
            using (var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                var currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                packageName = currentActivity.Call<string>("getPackageName");

                AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
                AndroidJavaObject packageInfo = packageManager.Call<AndroidJavaObject>("getPackageInfo", packageName, 0);
                versionCode = packageInfo.Get<int>("versionCode");
            }
            // For package "a.b" with version code 7 this gives
            // "{storage}/Android/obb/a.b/main.7.a.b.obb".
            obbFilePath = string.Format("{0}/Android/obb/{1}/main.{2}.{3}.obb", mainPath, packageName, versionCode, packageName);
        }

        public bool IsObbFileValid()
        {
            if (string.IsNullOrEmpty(obbFilePath))
                return false;

            if (!File.Exists(obbFilePath))
                return false;

            // A file that exists but is not a readable zip is rejected here.
            if (!ZipFile.CheckZip(obbFilePath))
                return false;

            return true;
        }

        public long GetNecessaryDiskSize()
        {
            long diskSize = 0;

            // Adds up the uncompressed size of every entry; entries of 10 MB and 20 MB give 30 MB.
            using (var zip = ZipFile.Read(obbFilePath))
            {
                foreach (var entry in zip)
                    diskSize += entry.UncompressedSize;
            }
            return diskSize;
        }

        /// <summary>
        /// obb 파일을 제거하고 내부 파일을 일정 경로에 압축 해제합니다.
        /// null 입력 시 obb 파일을 롤백시킬 방법이 없지만, null이 입력될 일이 없으니 문제가 없습니다.
        /// </summary>
        [Obsolete]
        public void DeleteAndExtractObbFile(string path, Action onComplete)
        {
            // The whole archive is copied into memory first, so the file on disk can be deleted
            // while extraction still reads from the copy.
            using (var obbMemorySteam = new MemoryStream(File.ReadAllBytes(obbFilePath)))
            using (var zip = ZipFile.Read(obbMemorySteam))
            {
                File.Delete(obbFilePath);

                zip.ExtractProgress += (sender, e) =>
                {
                    // Fires only once, after every entry has been extracted.
                    if (e.EventType == ZipProgressEventType.Extracting_AfterExtractAll)
                        onComplete?.Invoke();
                };
                zip.ExtractAll(path, ExtractExistingFileAction.OverwriteSilently);
            }
        }

        /// <summary>
        /// obb 파일을 일정 경로에 압축 해제합니다.
        /// 압축 해제를 완료한 후에도 obb는 유지됩니다.
        /// </summary>
        public IEnumerator ExtractObbFile(string path, Action<float> onProgress)
        {
            // A no-op callback lets the loop below call onProgress without null checks.
            if (onProgress == null)
                onProgress = dummy => { };

            yield return WaitFor.FixedUpdate();

            using (var zip = ZipFile.Read(obbFilePath))
            {
                float dt = 0;
                for (int i = 0; i < zip.Count; ++i)
                {
                    Timer.BeginMeasure();
                    var entry = zip[i];
                    entry.Extract(path, ExtractExistingFileAction.OverwriteSilently);
                    dt += Timer.EndMeasure();
                    // Extraction time builds up across entries, and control is yielded only once
                    // it passes the current frame's deltaTime. Several small entries can therefore
                    // finish in one frame, while a single large entry still blocks until it is
                    // done.
                    if (dt > Time.deltaTime)
                    {
                        dt = 0;
                        // The index is divided by Count - 1, so the last entry reports 1; with 5
                        // entries, i = 2 reports 0.5.
                        onProgress(i / (float)(zip.Count - 1));
                        yield return WaitFor.Update();
                    }
                }
            }
        }

        public void DeleteObbFile() => File.Delete(obbFilePath);

        public AssetBundle LoadAssetBundle(string bundleName)
        {
            AssetBundle assetBundle;
            using (var zip = ZipFile.Read(obbFilePath))
            {
                // Entries are looked up by their stored name, which includes any subfolder added
                // by CreateExpansionFile.
                var entry = zip[bundleName];
                if (entry == null)
                    return null;

                // Sizing the buffer to the uncompressed size means it does not need to grow while
                // the entry is written.
                using (var memory_stream = new MemoryStream((int)entry.UncompressedSize))
                {
                    entry.Extract(memory_stream);
                    assetBundle = AssetBundle.LoadFromMemory(memory_stream.ToArray());
                }
            }
            return assetBundle;
        }

        public static void CreateExpansionFile(string bundleRootPath, Action<string, float> onEntrySaved, Action onComplete)
        {
            // 번들 루트 폴더의 이름을 zip 파일명으로 사용합니다.
            string androidRootPath = Path.Combine(bundleRootPath, "Android");
            if (!Directory.Exists(androidRootPath))
            {
                Debug.LogError(string.Format("안드로이드 번들이 존재하지 않습니다."));
                return;
            }

            if (onEntrySaved == null)
            {
                onEntrySaved = (entryName, progress) =>
                {
                };
            }

            // A bundleRootPath of "Bundles/Build" gives "Bundles/Build/Build.obb.zip".
            string zipFilePath = Path.Combine(bundleRootPath, string.Format("{0}.obb.zip", Path.GetFileNameWithoutExtension(bundleRootPath)));
            using (var zip = new ZipFile())
            {
                // Level 0 stores entries without compression.
                zip.CompressionLevel = 0;
                zip.SaveProgress += (sender, e) =>
                {
                    if (e.EventType == ZipProgressEventType.Saving_AfterWriteEntry)
                    {
                        var entry = e.CurrentEntry;
                        onEntrySaved(entry.FileName, e.EntriesSaved / (float)e.EntriesTotal);
                    }
                    else if (e.EventType == ZipProgressEventType.Saving_Completed)
                    {
                        onComplete?.Invoke();
                        Debug.LogFormat("{0} saved.", zipFilePath);
                    }
                };


                // Length of the Android root plus a trailing separator; it is cut from each file
                // path to get that file's folder inside the archive.
                int pathLength = (androidRootPath + Path.DirectorySeparatorChar).Length;
                foreach (var fileFullpath in Directory.GetFiles(androidRootPath, "*", SearchOption.AllDirectories))
                {
                    // Manifest files and high-quality card bundles are left out of the archive.
                    if (fileFullpath.EndsWith(".manifest"))
                        continue;

                    if (fileFullpath.Contains(AssetBundleManager.HQCardBundleNameSuffix))
                        continue;

                    int nameFrom = fileFullpath.LastIndexOf(Path.DirectorySeparatorChar);
                    // The second argument is the folder inside the archive. With root "R/Android",
                    // the file "R/Android/ui/a.bundle" gives pathLength 10 and nameFrom 12, so the
                    // folder is "ui". A file directly under the root gives -1, which Math.Max
                    // turns into 0, so the folder is empty.
                    zip.AddFile(fileFullpath, fileFullpath.Substring(pathLength, Math.Max(nameFrom - pathLength, 0)));
                }
                zip.Save(zipFilePath);
            }
        }
    }
}
