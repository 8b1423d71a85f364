/*
 * A dialogue variant for battlefield scenes that loads the battlefield character box templates,
 * drops the inherited dimmed background and adds a spotlight as a child. It picks each slot's box
 * layout from how many boxes are present, and it places speech bubbles relative to the speaking
 * box.
 */
using System.Collections.Generic;
using DG.Tweening;
using Melvezo;
using IxmeZa;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.Cutscene
{
    public class GeneralDialogue : DialogueBase
    {
        private Dictionary<CharacterBoxType, CharacterBoxTemplateData> templates;
        private Spotlight spotlight;
        public GeneralDialogue() : base()
        {
        }


        public void Initialize()
        {
            base.Initialize();
            templates = LoadTemplates("CharacterBox Battlefield");
            // Removes the dim layer set up by the base class, so this dialogue runs without a
            // dimmed backdrop.
            Destroy(dimmedBackgroundImage);

            InitializeSpotlight();
        }

        private void InitializeSpotlight()
        {
            Spotlight spotlightPrefab = BundleResources.Load<Spotlight>("Prefabs/Cutscene/Spotlight");
            
            spotlight = GameObject.Instantiate(spotlightPrefab, transform);
            spotlight.Initialize();
        }

        public override CharacterBoxTemplateData GetBoxTemplate(int index)
        {
            // Slots 0 and 1 switch layout on whether a third or fourth box exists. With boxes only
            // in slots 0 to 2, slot 0 gets Battlefield1Trio and slot 1 gets Battlefield2Duo. A
            // template missing from the loaded set makes the dictionary indexer throw.
            switch(index)
            {
                case 0:
                    if(GetBox(2) != null)
                    {
                        return templates[CharacterBoxType.Battlefield1Trio];
                    }
                    else
                    {
                        return templates[CharacterBoxType.Battlefield1Duo];
                    }

                case 1:
                    if(GetBox(3) != null)
                    {
                        return templates[CharacterBoxType.Battlefield2Trio];
                    }
                    else
                    {
                        return templates[CharacterBoxType.Battlefield2Duo];
                    }

                case 2:
                    return templates[CharacterBoxType.Battlefield3];

                case 3:
                    return templates[CharacterBoxType.Battlefield4];

                default:
                    // Indices outside 0 to 3 log an error and return null, so callers must handle
                    // a null template.
                    Debug.LogError("잘못된 인덱스 접근입니다.");
                    return null;
            }
        }

        public override void OpenSpeechBubble(string key, string text)
        {
            if(IsBoxExist(key))
            {
                CharacterBox targetBox = GetBox(key);
                // The bubble sits at the box's local position plus the box's own offset and is
                // tied to its face pivot; an unknown key only logs and opens nothing.
                OpenSpeechBubble(key, targetBox.transform.localPosition + targetBox.GetSpeechBubbleOffset(), text, targetBox.FacePivot.gameObject);
            }
            else
            {
                Debug.LogError("알 수 없는 key: " + key);
            }
        }
    }
}
