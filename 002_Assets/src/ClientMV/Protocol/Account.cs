/*
 * Declares an account message pair: an empty request and an empty response, both
 * DrasaBex.IJsonMessage types with no fields.
 */
namespace ClientMV.Protocol
{
    public class Account_ResetForceLoseFlag
    {
        public Account_ResetForceLoseFlag()
        {
        }

        public class Arg : DrasaBex.IJsonMessage
        {
            public Arg()
            {
            }

        }

        public class Ret : DrasaBex.IJsonMessage
        {
            public Ret()
            {
            }

        }

    }

}
