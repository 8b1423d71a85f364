/*
 * Receives assertion-failure messages from the client document and table accessors.
 */
namespace DrasaBex.Client
{
    public interface IDatabaseReplicationClientCallback
    {
        void AssertFail(string message);
    }
}
