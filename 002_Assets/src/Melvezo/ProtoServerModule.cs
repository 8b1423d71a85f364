/*
 * In a headless run, empties the UIRoot children when registered. While updating, it logs a
 * running counter each time its tracker period is over. It also logs each lifecycle message it
 * handles.
 */
using UnityEngine;

namespace Melvezo
{
	public class ProtoServerModule : Module
	{
		[SceneObject("UIRoot")]						private	GameObject	uiRoot;

		TimeTracker									tracker		= TimeTracker.Create(5.0f, ClockType.DateTime);

		int											seq;
		
		public override void OnRegistered()
		{
			if ( ApplicationEx.IsHeadless )
			{
				uiRoot.transform.ClearChildren();
			}
		}
		
		public override void Update()
		{
			if ( tracker.IsPeriodOver )
			{
				// Post-increment, so the first periodic log shows 0.
				Debug.Log("Periodic Text: " + seq++);
			}
		}
		
		public override void OnUnregistering()
		{
			Debug.Log("ProtoServerModule.OnUnregistering(): ");
		}

		[Handler]
		void Handler(InitialExecution.Awaked msg)
		{
			Debug.Log("ProtoServerModule.Handler(Awaked): ");
		}
		
		[Handler]
		void Handler(InitialExecution.Started msg)
		{
			Debug.Log("ProtoServerModule.Handler(Started): ");
		}
		
		[Handler]
		void Handler(InitialExecution.Quitting msg)
		{
			Debug.Log("ProtoServerModule.Handler(Quitting): ");
		}
	}
}
