namespace ClientMV.Cutscene
{
    /// <summary>
    /// 캐릭터 박스 배경 (단색, 전장 배경, 이미지). 배경을 바꿀 때마다 새로 만듭니다.
    /// </summary>
    public abstract class CharacterBoxBackground
    {
        public CharacterBoxBackgroundImage Image { get; private set; }

        protected CharacterBoxBackground(UnityEngine.UI.Image image)
        {
            Image = new CharacterBoxBackgroundImage(image);
        }

        public abstract CharacterBoxBackgroundType BackgroundType();
    }
}
