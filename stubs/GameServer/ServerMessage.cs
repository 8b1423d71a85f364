// Stands in for the game server: the frame of a server message, written by 001's own MessageEncoding.
using DrasaBex;

namespace GameServer
{
    // MessageEncoding.EncodeMessage writes the header and the weak encryption of client messages (MessageTypeCS);
    // a server message has the same frame, so it goes through it with the server's type id in the header.
    internal struct ServerMessage<T> : ISerializable, IHasTypeId<MessageTypeCS> where T : struct, ISerializable, IHasTypeId<MessageTypeSC>
    {
        public T Message;

        public ServerMessage(T message)
        {
            Message = message;
        }

        public MessageTypeCS GetTypeId()
        {
            return (MessageTypeCS)(int)Message.GetTypeId();
        }

        public void Serialize(BinaryWriterForCpp w_)
        {
            Message.Serialize(w_);
        }
    }
}
