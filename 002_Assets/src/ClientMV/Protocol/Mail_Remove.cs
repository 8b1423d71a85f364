/*
 * Message pair for deleting mail: Arg lists the row ids to remove, asserted non-null once
 * assigned, and Ret returns one DocumentPatch.
 */
using EvtaRel;
using DrasaBex;
using System.Collections.Generic;

namespace ClientMV.Protocol
{
    public class Mail_Remove
    {
        public class Arg : IJsonMessage
        {
            public List<long> rowIds;
            public Arg(List<long> rowIds)
            {
                // The caller's List is stored by reference and not copied, so later changes to
                // that list show up in this Arg.
                this.rowIds = rowIds;
                Assert.IsNotNull(rowIds, "must not be null: rowIds List<long>");
            }
        }

        public class Ret : IJsonMessage
        {
            public DocumentPatch userPatch;
            public Ret(DocumentPatch userPatch)
            {
                this.userPatch = userPatch;
            }
        }
    }
}
