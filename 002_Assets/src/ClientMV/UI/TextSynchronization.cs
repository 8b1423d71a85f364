/*
 * Mirrors a Text's string, after any translation, into every Text in textList, once on each enable
 * and again whenever the main Text marks its vertices dirty.
 */
using UnityEngine;
using UnityEngine.UI;
using ClientMV.Localization;
using UnityEngine.EventSystems;

namespace ClientMV.UI
{
    public class TextSynchronization : UIBehaviour
    {
        [SerializeField] private Text[] textList;

        private Text mainText;
        private TextTranslator textTranslator;

        protected override void Awake()
        {
            base.Awake();
            mainText = GetComponent<Text>();
            textTranslator = GetComponent<TextTranslator>();
            
            mainText.RegisterDirtyVerticesCallback(() => { RefreshText(); });
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            RefreshText();
        }

        private void RefreshText()
        {
            if( textTranslator != null)
            {
                // Translating first ensures the copies receive the translated string.
                textTranslator.ApplyTranslate();
            }

            foreach( var text in textList)
            {
                // Each target passes through FontManager.CheckDefaultFont, and the string is
                // assigned to the Text it returns.
                FontManager.CheckDefaultFont(text).text = mainText.text;
            }
        }
    }
}
