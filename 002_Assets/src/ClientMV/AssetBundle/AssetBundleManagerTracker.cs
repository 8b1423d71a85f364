/*
 * Records which assets of which bundles each scene loads, as "bundle;asset" lines in one text file
 * per scene. Each AssetLoadedMessage reaches OnMessage, which names the file after the active
 * scene. In DuelScene, the name also includes the stage id, once the duel module has its
 * parameter. WriteLog then adds the line to a LogFile cached in openedFiles. Lines stay in memory
 * until OnUnregistering, when each file not held open elsewhere is rewritten sorted and without
 * duplicates. AssetUsingLog reads and writes the same line format.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EvtaRel;
using Melvezo;
using UnityEngine;
using UnityEngine.SceneManagement;
using ClientMV.DuelScene;

namespace ClientMV.AssetBundle {

    public class AssetUsingLog
    {
        public string BundleName;
        public string AssetName;

        public AssetUsingLog()
        {
        }

        public string Log()
        {
            return BundleName + ";" + AssetName;
        }

        public static string Log(string bundleName, string assetName)
        {
            return bundleName + ";" + assetName;
        }

        /// <summary>
        /// Splits on ';' and returns null unless there are exactly two parts. "ui;icon" gives
        /// BundleName "ui" and AssetName "icon", while "a;b;c" gives null, so a name containing ';'
        /// cannot be parsed.
        /// </summary>
        public static AssetUsingLog Parse(string log)
        {
            string[] sizePair = log.Split(';');
            if(sizePair.Length == 2)
            {
                string bundleName = sizePair[0];
                string assetName = sizePair[1];
                AssetUsingLog logData = new AssetUsingLog();
                logData.BundleName = bundleName;
                logData.AssetName = assetName;
                return logData;
            }
            return null;
        }
    }


    public class AssetBundleManagerTracker : Melvezo.Module
    {
        private Dictionary<string /* fileName */, LogFile> openedFiles = new Dictionary<string, LogFile>();

        public static string LOG_FILE_ROOT_DIR
        {
            get
            {
                // Drops a trailing "/Client" from the project base path and appends
                // Data/BundleData/AssetUsingLogs.
                return UnityPath.ProjectPathBase.RemoveSuffix("/Client") + "/Data/BundleData/AssetUsingLogs";
            }
            private set{}
        }

        public class AssetLoadedMessage : MessageBase
        {
            public string BundleName;
            public string AssetName;

            public AssetLoadedMessage()
            {
            }
        }

        public override void OnUnregistering()
        {
            PrintAll();
        }

        /// <summary>
        /// Creates at most one LogFile per name. The LogFile constructor loads lines already on
        /// disk, so entries from earlier runs are kept.
        /// </summary>
        void OpenOrCreateLogFile(string fileName)
        {
            if(openedFiles.ContainsKey(fileName) == false)
            {
                string filePath = Path.Combine(LOG_FILE_ROOT_DIR, fileName);
                openedFiles[fileName] = new LogFile(filePath);
            }
        }

        void PrintAll()
        {
            foreach(var kvp in openedFiles)
            {
                // A file that another handle holds open is skipped, and the lines collected for it
                // are not written.
                if(!IsFileLocked(new FileInfo(kvp.Value.FilePath)))
                {
                    kvp.Value.PrintOut();
                }
            }
        }

        bool IsWritable(string log)
        {
            return true;
        }

        /// <summary>
        /// Uses the same format as AssetUsingLog.Log, so AssetUsingLog.Parse can read the line
        /// back.
        /// </summary>
        string MakeLog(string bundleName, string assetName)
        {
            return string.Format("{0};{1}", bundleName, assetName);
        }

        void WriteLog(string fileName, string log)
        {
            if(openedFiles.ContainsKey(fileName) == false)
            {
                OpenOrCreateLogFile(fileName);
            }
            if(IsWritable(log))
            {
                openedFiles[fileName].AddLog(log);
                Debug.Log("Asset Loading Hooked : " + log);
            }
        }

        bool IsFileLocked(FileInfo file)
        {
            FileStream stream = null;


            try
            {
                // Opening with FileShare.None throws IOException while any other handle is open.
                // The finally block closes this test handle, so the check itself leaves nothing
                // open.
                stream = file.Open(FileMode.Open, FileAccess.Read, FileShare.None);
            }
            catch (IOException)
            {
                return true;
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }


            //file is not locked
            return false;
        }

		IEnumerator LogDuelSceneChore(string bundleName, string assetName)
        {
			int retryCount = 0;
			// Tries at most 30 times, one second apart. If the duel module or its parameter never
			// appears, the entry is dropped.
			while(retryCount++ < 30)
			{
				var duelModule = Melvezo.GameSystem.FindModule<DuelSceneMainModule>();
				if(duelModule != null && duelModule.DuelSceneParameter != null)
				{
                    string sceneName = SceneManager.GetActiveScene().name;
                    string stageCode = duelModule.DuelSceneParameter.StageId.ToString();
                    if(stageCode.IsNullOrEmpty() == false)
                    {
						string fileName = sceneName + "_" + stageCode + ".txt";
						string log = MakeLog(bundleName, assetName);
						WriteLog(fileName, log);
						yield break;
                    }
				}
				yield return WaitFor.Seconds(1);
			}
            
        }
        
        [Melvezo.Handler]
        void OnMessage(AssetBundleManagerTracker.AssetLoadedMessage msg)
        {
            string sceneName = SceneManager.GetActiveScene().name;
            if(sceneName == "DuelScene")
            {
                // In DuelScene the stage id may not be available yet when an asset loads, so
                // logging is deferred to the retrying chore.
                Chore.Execute(LogDuelSceneChore(msg.BundleName, msg.AssetName));
            }
            else
            {
                string fileName = sceneName + ".txt";
                string log = MakeLog(msg.BundleName, msg.AssetName);

                if(log.IsNullOrEmpty() == false)
                {
                    WriteLog(fileName, log);
                }
            }
        }

        class LogFile
        {
            public string FilePath;
            public bool Locked;
            
            List<string> logList = new List<string>();
            
            public LogFile(string filePath)
            {
                string folderPath = Path.GetDirectoryName(filePath);
                if(Directory.Exists(folderPath) == false)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(filePath));
                }
                if(File.Exists(filePath) == false)
                {
                    // The using block closes the handle from File.Create at once, so ReadAllLines
                    // below can open the file.
                    using(File.Create(filePath)) {}
                }
                FilePath = filePath;
                logList = File.ReadAllLines(filePath).ToList<string>();
            }

            public void AddLog(string log)
            {
                // Ignores lines already held, and adds nothing while Locked is true.
                if(logList.Contains(log) == false && Locked == false)
                {
                    logList.Add(log);
                }
            }

            public void PrintOut()
            {
                // Overwrites the whole file with the sorted lines. Distinct also drops duplicates
                // that were read from disk.
                logList.Sort();
                var lines = logList.Distinct().ToArray();
                File.WriteAllLines(FilePath, lines);
            }
        }
    }
}
