/*
 * Meter that writes its applied value into the Text on the same object using a numeric format
 * string; the default "0" shows a rounded whole number, while "0.0" turns 3.14 into "3.1".
 */
using UnityEngine;
using UnityEngine.UI;
using Melvezo;

namespace ClientMV.UI
{
    [ExecuteInEditMode]
    [RequireComponent(typeof(Text))]
    public class TextMeter : Meter
    {
        [SerializeField]
        Text text;
        [SerializeField]
        string format = "0";

        protected override void OnEnable()
        {
            InitImage();
            base.OnEnable();
        }

        protected override void OnApply()
        {
            this.text.text = this.ApplyValue.ToString(this.format);
        }

        void InitImage()
        {
            // The reference is replaced when it is missing or points at a Text on another object.
            if(this.text == null || this.text.transform != this.transform)
            {
                this.text = this.GetOrAddComponent<Text>();
            }
        }
    }
}
