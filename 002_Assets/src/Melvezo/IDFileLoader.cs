/*
 * Where a load came from: None is 0, Web is 1, and the two caches are 2 and 3.
 */
namespace Melvezo
{
    public enum LoadSource
    {
        None            = 0,
        Web             = 1,
        LatestCache     = 2,
        OfflineCache    = 3,
    }
}
