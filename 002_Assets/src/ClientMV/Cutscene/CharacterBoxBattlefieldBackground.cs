using UnityEngine;

namespace ClientMV.Cutscene
{
    /// <summary> 지금 전장의 배경 스프라이트를 쓰는 캐릭터 박스 배경. </summary>
    public class CharacterBoxBattlefieldBackground : CharacterBoxBackground
    {
        public CharacterBoxBattlefieldBackground(UnityEngine.UI.Image image, Sprite sprite) : base(image)
        {
            Image.ChangeSpriteTo(sprite);
        }

        public override CharacterBoxBackgroundType BackgroundType()
        {
            return CharacterBoxBackgroundType.BattlefieldBackground;
        }
    }
}
