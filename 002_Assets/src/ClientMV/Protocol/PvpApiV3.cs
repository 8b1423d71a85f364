/*
 * Defines an empty request and a response holding one int version. The version is stored as given,
 * with no range check.
 */
namespace ClientMV.Protocol
{

    /// <summary>
    /// PVP 드랍 교환권 버전 조회 API
    /// </summary>
    public class Anonymous_GetDuelDropRewardVersion
    {
        public Anonymous_GetDuelDropRewardVersion()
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
            public int version;

            public Ret(int version)
            {
                this.version = version;
            }

        }

    }

}
