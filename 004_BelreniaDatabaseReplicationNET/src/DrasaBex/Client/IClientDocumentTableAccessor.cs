using System;
using System.Collections.Generic;

namespace DrasaBex.Client
{
    /// <summary>
    /// Both methods return handler calls instead of running them, so the caller decides when they
    /// run.
    /// </summary>
    public interface IClientDocumentTableAccessor
    {
        // 도우스 제네레이트된 코드에서 사용됨 - 건드리지 말 것.
        Action ApplyPatch_INTERNAL(long docId, DocumentRowPatch patch);

        // 도우스 제네레이트된 코드에서 사용됨 - 건드리지 말 것.
        List<Action> Resync_INTERNAL(long docId, IEnumerable<DocumentRowResync> rows);
    }
}
