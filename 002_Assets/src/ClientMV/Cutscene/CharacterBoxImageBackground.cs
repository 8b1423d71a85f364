using UnityEngine;

namespace ClientMV.Cutscene
{
    /// <summary> 컷신이 지정한 이미지를 쓰는 캐릭터 박스 배경. </summary>
    public class CharacterBoxImageBackground : CharacterBoxBackground
    {
        public CharacterBoxImageBackground(UnityEngine.UI.Image image, Sprite sprite) : base(image)
        {
            Image.ChangeSpriteTo(sprite);
        }

        public override CharacterBoxBackgroundType BackgroundType()
        {
            return CharacterBoxBackgroundType.Image;
        }
    }
}
