/*
 * Defines the request and response shapes for a testing call that forces the tutorial progress.
 * The request carries the new progress string, and the response carries a DocumentPatch for the
 * user. Both constructors assert that their argument is not null.
 */
using DrasaBex;

namespace ClientMV.Protocol
{
    public class Testing_ForceSetTutorial
    {
        public class Arg : IJsonMessage
        {
            public string newProgress;

            public Arg(string newProgress)
            { 
                this.newProgress = newProgress;
                Assert.IsNotNull(newProgress, "must not be null: newProgress string");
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
}
