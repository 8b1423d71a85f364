/*
 * Declares request and response message types. Each outer class groups an Arg sent with a call and
 * a Ret returned for it, and both implement IJsonMessage. Seven of the eight Ret types carry a
 * single DocumentPatch named userPatch; the Ret of InstantPVP_Accept carries nothing. Only some
 * constructors assert that their reference argument is not null, and the assert runs after the
 * field is assigned.
 */
using System.Collections.Generic;
using DrasaBex;

#pragma warning disable 1591

namespace ClientMV.Protocol
{
    // tag::endpoint-method[]
    public class Testing_IncreaseArenaWin
    {
        /// <summary>
        /// Has no fields, so this call sends no parameters.
        /// </summary>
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
            /// Stores the patch first, then asserts it is not null.
            /// </summary>
            public Ret(DocumentPatch userPatch)
            {
                this.userPatch = userPatch;
                Assert.IsNotNull(userPatch, "must not be null: userPatch DocumentPatch");
            }
        }
    }
    // end::endpoint-method[]
    
    // tag::endpoint-method[]
    public class Testing_IncreaseArenaLose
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
            public Ret(DocumentPatch userPatch)
            {
                this.userPatch = userPatch;
                Assert.IsNotNull(userPatch, "must not be null: userPatch DocumentPatch");
            }
        }
    }
    // end::endpoint-method[]
    
    // tag::endpoint-method[]
    public class Testing_SetArenaScore
    {
        public class Arg : IJsonMessage
        {
            /// <summary>
            /// Holds the score to send; this type does no range check on it.
            /// </summary>
            public int score;
            public Arg(int score)
            {
                this.score = score;
            }
            
        }
        public class Ret : IJsonMessage
        {
            /// <summary>
            /// Not asserted here, unlike the Ret of Testing_IncreaseArenaWin, so a null patch is
            /// accepted.
            /// </summary>
            public DocumentPatch userPatch;
            public Ret(DocumentPatch userPatch)
            {
                this.userPatch = userPatch;
            }
        }
    }
    // end::endpoint-method[]
    
    // tag::endpoint-method[]
    public class Testing_SetArenaDailyWinCount
    {
        public class Arg : IJsonMessage
        {
            /// <summary>
            /// winCount has no bounds check in this type.
            /// </summary>
            public int winCount;
            public Arg(int winCount)
            {
                this.winCount = winCount;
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
    // end::endpoint-method[]
    
    // tag::endpoint-method[]
    public class Testing_ForceResetOperation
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
            /// No null check on userPatch.
            /// </summary>
            public Ret(DocumentPatch userPatch)
            {
                this.userPatch = userPatch;
            }
        }
    }
    // end::endpoint-method[]
    
    // tag::endpoint-method[]
    public class Story_ResetOperation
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
            public Ret(DocumentPatch userPatch)
            {
                this.userPatch = userPatch;
                // A non-null patch is required.
                Assert.IsNotNull(userPatch, "must not be null: userPatch DocumentPatch");
            }
        }
    }
    // end::endpoint-method[]
    
    // tag::endpoint-method[]
    public class Deck_Reorder
    {
        public class Arg : IJsonMessage
        {
            /// <summary>
            /// Kept by reference. The constructor asserts the list is not null but does not check
            /// its contents, so an empty list or repeated indexes pass.
            /// </summary>
            public List<int> deckIndexes;
            public Arg(List<int> deckIndexes)
            {
                this.deckIndexes = deckIndexes;
                Assert.IsNotNull(deckIndexes, "must not be null: deckIndexes List<int>");
            }
            
        }
        public class Ret : IJsonMessage
        {
            public DocumentPatch userPatch;
            public Ret(DocumentPatch userPatch)
            {
                this.userPatch = userPatch;
                Assert.IsNotNull(userPatch, "must not be null: userPatch DocumentPatch");
            }
        }
    }
    // end::endpoint-method[]
    
    // tag::endpoint-method[]
    public class InstantPVP_Accept
    {
        public class Arg : IJsonMessage
        {
            public Arg()
            {
            }
            
        }
        public class Ret : IJsonMessage
        {
            /// <summary>
            /// An empty response with nothing to carry or check.
            /// </summary>
            public Ret()
            {
            }
        }
    }
    // end::endpoint-method[]
}
