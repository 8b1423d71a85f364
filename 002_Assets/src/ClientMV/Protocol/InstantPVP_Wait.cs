/*
 * Declares the InstantPVP_Wait pair: Arg gives a deck index and a pvpVersion string, and Ret
 * carries a DocumentPatch.
 */
using EvtaRel;
using DrasaBex;

namespace ClientMV.Protocol
{
    public class InstantPVP_Wait
    {
        public class Arg : IJsonMessage
        {
            public int deckIndex;
            public string pvpVersion;
            public Arg(int deckIndex, string pvpVersion)
            {
                this.deckIndex = deckIndex;
                this.pvpVersion = pvpVersion;
                // Only pvpVersion is null-checked here.
                Assert.IsNotNull(pvpVersion, "must not be null: pvpVersion string");
            }
        }

        public class Ret : IJsonMessage
        {
            public DocumentPatch userPatch;
            /// <summary>
            /// No null check, so this Ret accepts a null userPatch, unlike the Ret in
            /// InstantPVP_FinishDuel.
            /// </summary>
            public Ret(DocumentPatch userPatch)
            {
                this.userPatch = userPatch;
            }
        }
    }
}
