using System.Diagnostics;

namespace Melvezo
{
  public class FrameworkOption
  {
    public static bool CordAwareDispatch;

    static FrameworkOption()
    {
#if SUF_CORD_AWARE_DISPATCH
      CordAwareDispatch = true;
#endif
      DetectDebugMode();
    }

    public static bool DebugMode { get; private set; }

    [Conditional("SUF_DEBUG")]
    static void DetectDebugMode()
    {
      DebugMode = true;
    }
  }
}
