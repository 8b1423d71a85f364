/*
 * Forces the string of the Text on the same object into upper or lower case. The translator, when
 * present, runs first and the chosen case is applied to its result, both at Awake and whenever the
 * Text marks its vertices dirty.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using Sirenix.OdinInspector;
using ClientMV.Localization;

namespace ClientMV.UI.Common
{
    [DisallowMultipleComponent]
    [RequireComponent(typeof(Text))]
    public class TextCaseSelector : UIBehaviour
    {
        private enum CaseType
        {
            UpperCase = 0,
            LowerCase = 1,
        }

        /// <summary>
        /// Editing this in the inspector calls ChangedCaseType, so the new case is applied at once.
        /// </summary>
        [SerializeField, EnumToggleButtons, HideLabel, OnValueChanged("ChangedCaseType")] private CaseType caseType;

        private Text mainText;
        private TextTranslator textTranslator;

        protected override void Awake()
        {
            base.Awake();
            mainText = GetComponent<Text>();
            textTranslator = GetComponent<TextTranslator>();

            // Any later change to the Text, such as a newly assigned string, dirties its vertices
            // and so is re-cased here.
            mainText.RegisterDirtyVerticesCallback(() => { RefreshText(); });
            RefreshText();
        }

        private void RefreshText()
        {
            if( textTranslator != null)
            {
                // Translation has to run first; otherwise the translated string would replace the
                // converted one and lose its case.
                textTranslator.ApplyTranslate();
            }

            switch( caseType)
            {
                case CaseType.UpperCase:
                    // string.ToUpper and ToLower follow the current culture's casing rules.
                    mainText.text = mainText.text.ToUpper();
                    break;

                case CaseType.LowerCase:
                    mainText.text = mainText.text.ToLower();
                    break;
            }
        }

        private void ChangedCaseType()
        {
            RefreshText();
        }
    }
}
