// ScaleFitterForHeight 의 상태: RectTransform 을 찾아 두었는지.
public partial class ScaleFitterForHeight
{
    /// <summary>
    /// Starts false, meaning the RectTransform has not been looked up yet.
    /// </summary>
    private bool isInitialized;
}
