/*
 * Holds slot machine presentation settings read from JSON: colour gradients for the stopped slot
 * and its neighbours, wheel shake duration, strength and vibrato, and a recruit wait time. Each
 * property has a private setter, and JsonProperty lets the deserializer assign it.
 */
using IxmeZa;
using UnityEngine;
using Newtonsoft.Json;

namespace ClientMV.Data
{
    public class SlotMachinePresentationData
    {
        /// <summary>
        /// Both gradients start as new instances, so they are not null even when the JSON leaves
        /// them out.
        /// </summary>
        public SlotMachinePresentationData()
        {
            this.StoppedSlotGradient = new Gradient();
            this.NeighboringSlotGradient = new Gradient();
        }

        [JsonConverter(typeof(GradientJsonConverter))]
        [JsonProperty]
        public Gradient StoppedSlotGradient { get; private set; }

        [JsonConverter(typeof(GradientJsonConverter))]
        [JsonProperty]
        public Gradient NeighboringSlotGradient { get; private set; }

        [JsonProperty]
        public float WheelShakeDuration { get; private set; }

        [JsonProperty]
        public float WheelShakeStrength { get; private set; }

        [JsonProperty]
        public int WheelShakeVibrato { get; private set; }

        [JsonProperty]
        public float RecruitWaitDuration { get; private set; }
    }
}
