/*
 * Listens to Unity's log stream while registered and routes each message by type to a separate
 * handler for Assert, Warning, Exception and Error; plain Log messages fall to the default case
 * and are dropped.
 */
using Melvezo;
using SELRINOR.Network;
using Newtonsoft.Json;
using Sirenix.OdinInspector;
using System.Collections.Generic;

public class ErrorHandlingModule : Module
{
    List<string> errorsInTween = new List<string>();

    void OnHandleLogMessage(string condition, string stackTraceLogType, UnityEngine.LogType type)
    {
        switch (type)
        {
            case UnityEngine.LogType.Assert:
                OnHandleLogMessage_Assert(condition, stackTraceLogType, type);
                break;
            case UnityEngine.LogType.Warning:
                OnHandleLogMessage_Warning(condition, stackTraceLogType, type);
                break;
            case UnityEngine.LogType.Exception:
                OnHandleLogMessage_Exception(condition, stackTraceLogType, type);
                break;
            case UnityEngine.LogType.Error:
                OnHandleLogMessage_Error(condition, stackTraceLogType, type);
                break;
            default:
                break;
        }
    }

    void OnHandleLogMessage_Assert(string condition, string stackTraceLogType, UnityEngine.LogType type)
    {

    }

    void OnHandleLogMessage_Exception(string condition, string stackTraceLogType, UnityEngine.LogType type)
    {

    }

    void OnHandleLogMessage_Error(string condition, string stackTraceLogType, UnityEngine.LogType type)
    {

    }

    void OnHandleLogMessage_Warning(string condition, string stackTraceLogType, UnityEngine.LogType type)
    {

    }

    public override void OnRegistered()
    {
        // Application.logMessageReceived is a static event, so this subscription needs the
        // matching removal in OnUnregistering, or the module stays referenced and keeps receiving
        // messages.
        UnityEngine.Application.logMessageReceived += OnHandleLogMessage;
    }

    public override void OnUnregistering()
    {
        UnityEngine.Application.logMessageReceived -= OnHandleLogMessage;

        // Runs after the handler is removed, so any log output from it does not come back into
        // this module.
        LastUpdate();
    }

    public override void LastUpdate()
    {
    }
}
