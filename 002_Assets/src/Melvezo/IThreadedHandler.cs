/*
 * Handle receives a message as a plain object and returns nothing.
 */
namespace Melvezo
{
    public interface IThreadedHandler
    {
        void Handle(object msg);
    }
}
