/*
 * Tutorial step that queues a WaitActiveCall for the Target path with the step's Delay;
 * TargetObject is left out of JSON.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace ClientMV
{
	public class WaitForActive : TutorialActivityBase
	{
		[JsonIgnore]
		public GameObject TargetObject;

		[JsonProperty]
		public string Target;

		public WaitForActive()
		{
			Type = TutorialElementType.WaitForActive;
		}

		public override void Parse()
		{
			new TutorialModule.WaitActiveCall { Target = Target }.DelayedDispatch(Delay);
		}
	}
}
