// Stands in for the TOY SDK (NP account sign-in, billing, push): the listener of remote notifications (none arrive here: no push server).
namespace WELVIVIK
{
public interface INPRecvNotificationListener {
}
}
