using Ionic.Zip;
using Silvervine.Client.NET;
using Silvervine.Client.NET.Presentation;
using Silvervine.Core.NET;
using Silvervine.Core.NET.JSON;
using Silvervine.DatabaseReplication.NET;

namespace ClientMV.Connect
{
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
