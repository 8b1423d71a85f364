/*
 * Declares the BlitzPVP_Wait pair: an empty Arg, and a Ret that carries one DocumentPatch named
 * userPatch.
 */
using EvtaRel;
using DrasaBex;

namespace ClientMV.Protocol
{
    public class BlitzPVP_Wait
    {
        public class Arg : IJsonMessage
        {
            public Arg()
            {
            }
        }

        public class Ret : IJsonMessage
        {
            public DocumentPatch userPatch;
            /// <summary>
            /// No null check here, so a null userPatch is stored as given.
            /// </summary>
            public Ret(DocumentPatch userPatch)
            {
                this.userPatch = userPatch;
            }
        }
    }
}
