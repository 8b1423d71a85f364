namespace ClientMV.Presentation
{
    /// <summary>
    /// 카드 포탈에서 캐릭터 제거
    /// </summary>
    public class RemoveCharacterFromCardPortalMessage : PlayerMessageBase
    {
        /// <summary>
        /// Plain public fields with no checks; CharacterCount accepts any int.
        /// </summary>
        public string CardName;
        public int CharacterCount;
    }
}
