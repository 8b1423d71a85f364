namespace DrasaBex
{
    // Assert 실패를 알리는 대화 상자를 띄울지 정하는 정책 (MustThrow가 코드를 실행하는 동안 억제한다)
    public interface IAssertDialogBoxPolicy
    {
        void Suppress();

        void Unsuppress();

        /// <summary>
        /// Reports whether assert dialog boxes are currently held back.
        /// </summary>
        bool IsSuppressed();
    }
}
