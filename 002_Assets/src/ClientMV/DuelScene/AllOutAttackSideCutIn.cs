/*
 * Fills a side cut-in object for one character. Both character images and the background get
 * sprites loaded from that character's card assets; the images are then scaled and moved using the
 * character's battle-line offset data and face position. Initialize must run before the image
 * properties are read, and its order matters. The character image has to be found before the face
 * position is built from its RectTransform, and scaling happens before positioning.
 */
using Melvezo;
using UnityEngine.UI;
using ClientMV.CommonTools;
using ClientMV.AssetBundle;
using ClientMV.Data;
using IxmeZa;
using UnityEngine;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// 올아웃 어택 시퀀스의 컷인을 책임지는 클래스
    /// </summary>
    public class AllOutAttackSideCutIn
    {
        GameObject sideCutInGameObject;
        string characterName;

        ClientMV.Data.BattleLineAttackOffsetData offsetData;
        /// <summary>
        /// Selects the RightSideCutInOffset entry when true and LeftSideCutInOffset otherwise, for
        /// both scale and position.
        /// </summary>
        bool isRightSide;

        Sprite backgroundSprite = null;
        Sprite characterSprite = null;

        public AllOutAttackSideCutIn(GameObject sideCutInGameObject, string characterName, bool isRightSide)
        {
            this.sideCutInGameObject = sideCutInGameObject;
            this.characterName = characterName;
            this.isRightSide = isRightSide;
        }

        //public

        public UnityEngine.UI.Image BackgroundImageComponent { get; private set; }
        public UnityEngine.UI.Image CharacterImageComponent { get; private set; }
        public UnityEngine.UI.Image CharacterAddImageComponent { get; private set; }
        public FacePositionOfRectTransform FacePosition { get; private set; }

        public void Initialize()
        {
            InitializeCharacterImage();
            InitializeBackground();

            LoadOffsetData();
            LoadFacePositionData();

            RescaleChracterImages();
            ReposeCharacterImages();
        }

        //private

        //배경 이미지 불러옴
        void InitializeBackground()
        {
            BackgroundImageComponent = sideCutInGameObject.FindChildByName<Image>("Background");

            // If there is no Background child, or no bg sprite loads, the object keeps whatever
            // sprite it already had.
            if (BackgroundImageComponent != null)
            {
                backgroundSprite = AssetBundleManager.LoadCardAsset<Sprite>(characterName, "bg");
                if (backgroundSprite != null)
                {
                    BackgroundImageComponent.sprite = backgroundSprite;
                    BackgroundImageComponent.rectTransform.localScale = BackgroundImageComponent.rectTransform.localScale;
                }
            }
        }

        //캐릭터 이미지 불러옴
        void InitializeCharacterImage()
        {
            CharacterImageComponent = sideCutInGameObject.FindChildByName<Image>("Character");
            CharacterAddImageComponent = sideCutInGameObject.FindChildByName<Image>("Character_add");

            characterSprite = AssetBundleManager.LoadCardAsset<Sprite>(characterName, "character");
            if (characterSprite != null)
            {
                if (CharacterImageComponent != null)
                {
                    CharacterImageComponent.sprite = characterSprite;
                    // Both images get the same sprite and are resized to the same fixed height, so
                    // they stay matched under the shared offset scale applied later.
                    CharacterImageComponent.ResizeImageWithHeight(MagicNumbers.OLD_CARDIMAGE_HEIGHT);
                }

                if (CharacterAddImageComponent != null)
                {
                    CharacterAddImageComponent.sprite = characterSprite;
                    CharacterAddImageComponent.ResizeImageWithHeight(MagicNumbers.OLD_CARDIMAGE_HEIGHT);
                }
            }
        }

        void LoadOffsetData()
        {
            // Looked up by character name; OffsetScale and OffsetPosition read its left or right
            // entry.
            offsetData = Data.DB.CardDataRepository.FindBattleLineAttackOffsetData(characterName);
        }

        void LoadFacePositionData()
        {
            FacePosition = new FacePositionOfRectTransform(CharacterImageComponent.rectTransform, characterName); ;
        }

        void RescaleChracterImages()
        {
            if (CharacterImageComponent != null)
            {
                CharacterImageComponent.transform.localScale = OffsetScale();
            }
            if (CharacterAddImageComponent != null)
            {
                CharacterAddImageComponent.transform.localScale = OffsetScale();
            }
            // Called after the new scales are set and before ReposeCharacterImages reads
            // FacePositionInLocalSpace.
            FacePosition.Recalculate();
        }

        void ReposeCharacterImages()
        {
            if (CharacterAddImageComponent != null)
            {
                // Each image is moved to the offset position minus the face position; for example,
                // offset (100, 50, 0) with face (30, 20, 0) gives localPosition (70, 30, 0).
                CharacterAddImageComponent.transform.localPosition = OffsetPosition() - FacePosition.FacePositionInLocalSpace;
            }
            if (CharacterImageComponent != null)
            {
                CharacterImageComponent.transform.localPosition = OffsetPosition() - FacePosition.FacePositionInLocalSpace;
            }
        }

        Vector2 OffsetScale()
        {
            return isRightSide ? offsetData.RightSideCutInOffset.Scale : offsetData.LeftSideCutInOffset.Scale;
        }

        Vector3 OffsetPosition()
        {
            return isRightSide ? offsetData.RightSideCutInOffset.Position : offsetData.LeftSideCutInOffset.Position;
        }
    }
}
