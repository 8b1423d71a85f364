/*
 * Runs a named callback from the helper's action pool once per activation, passing the clip length
 * in seconds.
 */
namespace ClientMV.Timeline
{
    using System;
    using UnityEngine;
    using UnityEngine.Playables;

    [Serializable]
    public class ActionBehaviour : TimelineScriptObject
    {
        public string ActionName;

        public override void ProcessFrame(Playable playable, FrameData info, object playerData)
        {
            if (Active && Helper != null)
            {
                if (Helper.ActionPool.ContainsKey(ActionName))
                {
                    Helper.ActionPool[ActionName].Invoke((float)playable.GetDuration());
                }
                else
                {
                    Debug.Log("Helper.ActionPool에 " + ActionName + "가 없습니다.");
                }

                // Cleared whether or not the name was found, so the callback or the log runs once;
                // a 2 s clip invokes its callback once with 2.0f.
                Active = false;
            }
        }
    }
}
