/*
 * Connection error kinds and the callback that reports them together with a code.
 */
using Ionic.Zip;
using Silvervine.Client.NET;
using Silvervine.Core.NET;

namespace ClientMV.Connect
{
  /// <summary>
  /// Values start at 1, so the default value 0 matches no member.
  /// </summary>
  public enum ConnectionError
  {
    HandshakeFailed = 1,
    KickedByServer = 2,
    SessionRepairFailed = 3
  }

  public delegate void ErrorNotifier(
    ConnectionError error,
    int code);
}
