/*
 * Tutorial step that queues a WaitInactiveCall for the Target path with its InputBlock flag, using
 * the step's Delay; TargetObject is not serialized.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace ClientMV
{
	public class WaitForInactive : TutorialActivityBase
	{
		[JsonIgnore]
		public GameObject TargetObject;

		[JsonProperty]
		public string Target;

		[JsonProperty]
		public bool InputBlock;

		public WaitForInactive()
		{
			Type = TutorialElementType.WaitForInactive;
		}

		public override void Parse()
		{
			new TutorialModule.WaitInactiveCall { Target = Target, InputBlock = InputBlock }
				.DelayedDispatch(Delay);
		}
	}
}
