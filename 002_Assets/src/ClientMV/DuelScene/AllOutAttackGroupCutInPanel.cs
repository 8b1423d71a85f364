/*
 * Wraps one cut object of a group cut-in. It finds the character image generator and the child
 * image named "Background" under the cut, then lets a caller load a character into them and
 * position that character. IsInitialized becomes true only when both components are found.
 * SetOffset places and scales the character from a BattleLineAttackCutOffset, and it can push the
 * character further vertically on screens taller than the base size.
 */
using Newtonsoft.Json;
using IxmeZa;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using Melvezo;
using ClientMV.Data;
using ClientMV.AssetBundle;

namespace ClientMV.DuelScene
{
    class AllOutAttackGroupCutInPanel
    {
        public AllOutAttackGroupCutInPanel(GameObject cutGameObject, int cutNumber)
        {
            this.cutGameObject = cutGameObject;
            CutNumber = cutNumber;
            CurrentLoadedCharacterName = string.Empty;
            Initialize();
        }

        public RectTransform CutInRectTransform { get; private set; }

        public RectTransform CharacterRectTransform
        {
            get { return characterImageGenerater.RectTransform; }
        }

        public RectTransform BackgroundRectTransform
        {
            get { return backgroundImageComponent.rectTransform; }
        }

        public int CutNumber { get; private set; }
        public bool IsInitialized { get; private set; }
        public string CurrentLoadedCharacterName { get; private set; }

        void Initialize()
        {            
            CutInRectTransform = cutGameObject.GetComponent<RectTransform>();
            characterImageGenerater = cutGameObject.GetComponentInChildren<CharacterImageGenerater>();

            if(characterImageGenerater == null) {
                UnityEngine.Debug.LogWarning(cutGameObject.name + 
                    " 가 CharacterImageGenerater 컴포넌트를 갖고있지 않습니다. " +
                    "프리팹을 확인해주세요");
                return;
            }

            backgroundImageComponent = cutGameObject.FindChildByName<Image>("Background");
            if(backgroundImageComponent == null) {
                UnityEngine.Debug.LogWarning("AllOutAttackGroupCutInPanel" +
                                               " : 배경 이미지를 적용할 게임오브젝트를 찾지 못했습니다.");
                return;
            }

            IsInitialized = true;
        }

        public void SetPanelImage(string characterName, bool useFxImages) 
        {
            // This early return stops SetPanelImage from touching the generator or the background
            // image when either lookup failed. In that case CurrentLoadedCharacterName keeps its
            // previous value.
            if(!IsInitialized) { return; }        

            characterImageGenerater.SetCharacterImage(characterName, useFxImages);
            backgroundImageComponent.sprite = AssetBundleManager
                .LoadCardAsset<Sprite>(characterName, "bg");

            CurrentLoadedCharacterName = characterName;
        }

        /// <summary>
        /// Unlike SetPanelImage, this method does not check IsInitialized, so it expects a panel
        /// whose image generator was found.
        /// </summary>
        public void SetOffset(BattleLineAttackCutOffset offset)
        {
            CharacterRectTransform.localPosition = offset.Position;
            CharacterRectTransform.localScale = offset.Scale;

            if(offset.IsResolutionHeightAdaptive) {
                var screenSizeUtility = new AllOutAttackScreenSizeUtility();
                var deltaSizeDirectionVector = screenSizeUtility
                    .CalculatePositionInBaseScreenSpace
                        (CharacterRectTransform.transform.position)
                    - screenSizeUtility.ScaledBaseScreenSize * 0.5f;

                // For example, with a scaled base height of 2160 and a base height of 1920,
                // extraHeight is 240. With the factor at its 0.5 fallback, deltaSize is then 120.
                // A screen no taller than the base gives 0 and no shift.
                var extraHeight = Mathf.Max(0, 
                    screenSizeUtility.ScaledBaseScreenSize.y 
                    - screenSizeUtility.BaseScreenSize.y);
                var deltaSize = extraHeight *
                    sequenceDataGetter.GetExtraKey
                    (AllOutAttackExtraKeyType.AllOutAttackResolutionHeightAdaptiveFactor, 
                     true).GetFloat(.5f);

                // Only y changes: the shift is deltaSize times the y part of the character's unit
                // direction from the screen centre. In the example, a character straight above the
                // centre moves up 120, and one level with the centre does not move. The shift is
                // added after the offset position is set, so it stacks on top of that position.
                var deltaPosition = new Vector3(0f, 
                    deltaSizeDirectionVector.normalized.y * deltaSize, 
                    0f);
                CharacterRectTransform.localPosition += deltaPosition;
            }
        }

        GameObject cutGameObject;
        CharacterImageGenerater characterImageGenerater;
        Image backgroundImageComponent;
        AllOutAttackSequenceDataGetter sequenceDataGetter = new AllOutAttackSequenceDataGetter();
    }
}
