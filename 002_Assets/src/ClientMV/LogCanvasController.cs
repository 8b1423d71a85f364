/*
 * Mirrors log output into an on-screen scroll view, one cloned Text per line. Log and
 * LogException, called by the logger once OnRegistered adds this output, only queue entries under
 * lockObj. Update drains the queue under the same lock and builds the UI lines; while the canvas
 * is inactive it does nothing, so entries wait until it is shown. Errors set alert, which can open
 * the scroll view on the next Update. Lines already kept by StorageLogOutput are replayed at
 * registration.
 */
using Melvezo;
using UnityEngine;
using UnityEngine.UI;
using System.Text;
using System.Collections.Generic;
using System;

namespace ClientMV
{
    public class LogCanvasController : Melvezo.Module, Melvezo.Logger.IOutput
    {
        struct LogEntry
        {
            public string Log;
            public string Stacktrace;
            public bool Important;
        }

        [SceneObject("DebugInfoCanvas")]
        Canvas canvas;
        [SceneObject("DebugInfoCanvas/LogScrollView")]
        GameObject logScrollView;
        [SceneObject("DebugInfoCanvas/LogScrollView/Content")]
        Transform Content;
        [SceneObject("DebugInfoCanvas/LogText")]
        GameObject logText;

        /// <summary>
        /// Held while the logger methods write logQueue and alert, and while Update drains
        /// logQueue.
        /// </summary>
        object lockObj = new object();
        bool alert;
        List<LogEntry> logQueue = new List<LogEntry>();

        /// <summary>
        /// Toggles the scroll view and copies every line to the clipboard on each toggle, whether
        /// the view opens or closes.
        /// </summary>
        public static void ToggleDisplay()
        {
            LogCanvasController _this = GameSystem.FindModule<LogCanvasController>();

            _this.logScrollView.ToggleActive();

            _this.SetClipBoard();
        }

        public override void OnRegistered()
        {
            CollectPassedByLog();
            logScrollView.SetActive(false);
            logText.GetComponent<Text>().text = string.Empty;
            GameSystem.Logger.AddOutput(this);
        }


        public override void Update()
        {
            if (!canvas.gameObject.activeSelf)
                return;

            lock (lockObj)
            {
                foreach (var item in logQueue)
                {
                    AddLine(item);
                }
                logQueue.Clear();
            }

            // The flag is cleared even when the view is not opened, so in the editor or with
            // ShowLogWhenError off, an earlier error never opens it later.
            if (alert)
            {
                if (!Application.isEditor && GameSystem.IsConfigOn("ShowLogWhenError"))
                    logScrollView.SetActive(true);
                alert = false;
            }
        }

        public override void OnUnregistering()
        {
            GameSystem.Logger.RemoveOutput(this);
        }

        #region LogOutput
        public void Log(LogSource source, LogLevel level, DateTime ts, object channel, string message, string stacktrace)
        {
            // Error and above are shown in red, and only Critical keeps its stack trace. For
            // example, an Error adds one line, while a Critical adds one line plus one per
            // stack-trace line.
            var important = level >= LogLevel.Error;
            lock (lockObj)
            {
                QueueLog(message, important, level == LogLevel.Critical ? stacktrace : null);
                if (important)
                {
                    alert = true;
                }
            }
        }

        public void LogException(LogSource source, DateTime ts, object channel, System.Exception e)
        {
            lock (lockObj)
            {
                QueueLog(e.Message, true, e.StackTrace);
                alert = true;
            }
        }

        public void Cleanup()
        {
        }
        #endregion LogOutput

        /// <summary>
        /// Replays the stored lines straight through AddLine, without stack traces, before this
        /// output is registered with the logger.
        /// </summary>
        void CollectPassedByLog()
        {
            var storageOutput = GameSystem.Logger.FindOutput<StorageLogOutput>();
            if (storageOutput == null)
                return;

            for (var i = 0; i < storageOutput.Entries.Count; ++i)
            {
                var entry = storageOutput.Entries.GetLine(i);
                var logEntry = new LogEntry();
                logEntry.Log = entry.Log;
                logEntry.Important = entry.Level >= LogLevel.Error;

                AddLine(logEntry);
            }
        }

        void QueueLog(string log, bool important, string stacktrace = null)
        {
            var entry = new LogEntry();
            entry.Log = log;
            entry.Stacktrace = stacktrace;
            entry.Important = important;

            logQueue.Add(entry);
        }

        void AddLine(LogEntry e)
        {
            if (e.Important)
                AddLog("<color=#FF0000FF>" + e.Log + "</color>");
            else
                AddLog(e.Log);

            // The trace is split on Separator.LINE_SEPARATORS with empty pieces dropped, and each
            // piece becomes its own line.
            if (!e.Stacktrace.IsNullOrEmpty())
            {
                var trimStr = e.Stacktrace.Split(Separator.LINE_SEPARATORS, StringSplitOptions.RemoveEmptyEntries);
                foreach (var item in trimStr)
                {
                    AddLog(item);
                }
            }
        }

        void AddLog(string log)
        {
            // logText serves as the template, and each line is a clone parented to the scroll
            // view's Content.
            var go = Instantiate(logText, Content);
            go.GetComponent<Text>().text = log;
        }

        public void SetClipBoard()
        {
            // Only active Text components are collected, in hierarchy order, and red lines keep
            // their color tags in the copied text.
            var texts = Content.GetComponentsInChildren<Text>();
            var sb = new StringBuilder();
            foreach (var item in texts)
            {
                sb.AppendLine(item.text);
            }

            UniClipboard.SetText(sb.ToString());
        }
    }
}
