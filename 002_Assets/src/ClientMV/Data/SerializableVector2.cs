/*
 * Gives JSON a two-float vector that it builds through the marked constructor. Implicit
 * conversions go both ways with Unity's Vector2 and one way to Vector3, with z set to 0.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace ClientMV.Data {
    public struct SerializableVector2 {
        [JsonConstructor]
        public SerializableVector2(float x, float y) {
            // Assigning default first lets the constructor set the auto-properties through their
            // setters without each backing field being assigned beforehand.
            this = default;
            this.x = x;
            this.y = y;
        }

        public float x { get; private set; }
        public float y { get; private set; }

        public static implicit operator Vector2(SerializableVector2 rValue) {
            var r = new Vector2(rValue.x, rValue.y);
            return r;
        }

        public static implicit operator SerializableVector2(Vector2 rValue) {
            var r = new SerializableVector2(rValue.x, rValue.y);
            return r;
        }

        public static implicit operator Vector3(SerializableVector2 rValue) {
            var r = new Vector3(rValue.x, rValue.y);
            return r;
        }
    }
}
