/*
 * Holds tuning values for the card-acquisition presentation, filled from JSON through private
 * setters: the start time, the white fade-in duration, and a DOTween idle loop's duration, ease,
 * loop type and scale.
 */
using UnityEngine;
using Newtonsoft.Json;
using Melvezo;

namespace ClientMV.Data
{
	public class CardGetPresentationData
	{
		// Properties
		[JsonProperty] public float PlayCardGetStartTime { get; private set; }
		[JsonProperty] public float StartWhiteFadeInDuration { get; private set; }

		[JsonProperty] public float IdleTweenDuration { get; private set; }
		[JsonProperty] public DG.Tweening.Ease IdleTweenEase { get; private set; }
		[JsonProperty] public DG.Tweening.LoopType IdleTweenLoopType { get; private set; }
		[JsonProperty, JsonConverter( typeof( Vector3JsonConverter ) )] public Vector3 IdleTweenScale { get; private set; }
	}
}
