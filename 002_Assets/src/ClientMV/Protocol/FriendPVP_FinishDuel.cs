/*
 * Declares the FriendPVP_FinishDuel pair: an empty Arg, and a Ret carrying a list of
 * DocumentTableResync entries, a DocumentPatch and an optional PVPResult.
 */
using EvtaRel;
using DrasaBex;
using System.Collections.Generic;

namespace ClientMV.Protocol
{
    public class FriendPVP_FinishDuel
    {
        public class Arg : IJsonMessage
        {
            public Arg()
            {
            }
        }

        public class Ret : IJsonMessage
        {
            public List<DocumentTableResync> resyncList;
            public DocumentPatch userPatch;
            /// <summary>
            /// Nullable, so a Ret can be built with no serverResult; the constructor does not check
            /// it.
            /// </summary>
            public PVPResult? serverResult;

            public Ret(List<DocumentTableResync> resyncList, DocumentPatch userPatch, PVPResult? serverResult)
            {
                this.resyncList = resyncList;
                this.userPatch = userPatch;
                this.serverResult = serverResult;
                // Only the list and the patch are null-checked, and only after all three fields
                // are set. An empty resyncList passes.
                Assert.IsNotNull(resyncList, "must not be null: resyncList List<DocumentTableResync>");
                Assert.IsNotNull(userPatch, "must not be null: userPatch DocumentPatch");
            }
        }
    }
}
