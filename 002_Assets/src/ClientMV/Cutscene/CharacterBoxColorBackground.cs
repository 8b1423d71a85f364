using UnityEngine;

namespace ClientMV.Cutscene
{
    /// <summary> 스프라이트 없이 한 가지 색으로 칠한 캐릭터 박스 배경. </summary>
    public class CharacterBoxColorBackground : CharacterBoxBackground
    {
        public CharacterBoxColorBackground(UnityEngine.UI.Image image, Color color) : base(image)
        {
            Image.ChangeSpriteTo(null);
            Image.ChangeColorTo(color);
        }

        public override CharacterBoxBackgroundType BackgroundType()
        {
            return CharacterBoxBackgroundType.Color;
        }
    }
}
