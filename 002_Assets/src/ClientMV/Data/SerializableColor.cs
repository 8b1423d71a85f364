/*
 * This colour value is built by Newtonsoft through its four-argument constructor and converts
 * implicitly to and from UnityEngine.Color. Fields of this type can therefore take Color values
 * directly, while the private setters keep the components fixed after construction.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace ClientMV.Data {
    public struct SerializableColor {
        [JsonConstructor]
        public SerializableColor(float r, float g, float b, float a) {
            // A struct constructor needs the whole value assigned before it can use the
            // auto-property setters, so it resets to default first.
            this = default;
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public float r { get; private set; }
        public float g { get; private set; }
        public float b { get; private set; }
        public float a { get; private set; }

        public static implicit operator Color(SerializableColor rValue) {
            var r = new Color(rValue.r, rValue.g, rValue.b, rValue.a);
            return r;
        }

        public static implicit operator SerializableColor(Color rValue) {
            var r = new SerializableColor(rValue.r, rValue.g, rValue.b, rValue.a);
            return r;
        }
    }
}
