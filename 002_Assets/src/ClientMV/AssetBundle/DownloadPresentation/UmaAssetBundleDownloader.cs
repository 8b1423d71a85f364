/*
 * Portrait bundle kinds: Character is 0, the default value, and BG is 1.
 */
using UnityEngine.Networking;

namespace ClientMV.AssetBundle.DownloadPresentation
{
  public enum PortraitBundleType
  {
    Character,
    BG
  }
}
