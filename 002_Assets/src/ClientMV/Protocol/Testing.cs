/*
 * Defines request and response message pairs, each an Arg and a Ret implementing
 * DrasaBex.IJsonMessage, for commands on Blitz challenge records, key art, country, artifacts, and
 * leader level or experience, plus a Stage_ResetBlitzTrial pair. Each request carries only its
 * command's inputs, ranging from nothing to a name with counts. Every response carries a single
 * DocumentPatch named userPatch. Reference-typed request fields are asserted non-null in their
 * constructors, but only some responses assert their patch, so some Ret constructors accept a null
 * userPatch. The generic List import serves Testing_AddManyArtifact.
 */
using System.Collections.Generic;

namespace ClientMV.Protocol
{
    public class Testing_IncreaseBlitzChallengeWin
    {
        public Testing_IncreaseBlitzChallengeWin()
        {
        }

        /// <summary>
        /// An empty request; this command takes no input.
        /// </summary>
        public class Arg : DrasaBex.IJsonMessage
        {
            public Arg()
            {
            }

        }

        public class Ret : DrasaBex.IJsonMessage
        {
            public DrasaBex.DocumentPatch userPatch;

            /// <summary>
            /// userPatch is asserted non-null after it is assigned.
            /// </summary>
            public Ret(DrasaBex.DocumentPatch userPatch)
            {
                this.userPatch = userPatch;
                DrasaBex.Assert.IsNotNull(userPatch, "must not be null: userPatch DocumentPatch");
            }

        }

    }


    public class Testing_IncreaseBlitzChallengeLose
    {
        public Testing_IncreaseBlitzChallengeLose()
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
            public DrasaBex.DocumentPatch userPatch;

            /// <summary>
            /// Same check as in Testing_IncreaseBlitzChallengeWin.Ret: userPatch is asserted
            /// non-null.
            /// </summary>
            public Ret(DrasaBex.DocumentPatch userPatch)
            {
                this.userPatch = userPatch;
                DrasaBex.Assert.IsNotNull(userPatch, "must not be null: userPatch DocumentPatch");
            }

        }

    }

    public class Testing_SetBlitzChallengeScore
    {
        public Testing_SetBlitzChallengeScore()
        {
        }

        public class Arg : DrasaBex.IJsonMessage
        {
            public int score;

            /// <summary>
            /// score is stored as given, with no range check, so any int, including a negative one,
            /// is carried as is.
            /// </summary>
            public Arg(int score)
            {
                this.score = score;
            }

        }

        public class Ret : DrasaBex.IJsonMessage
        {
            public DrasaBex.DocumentPatch userPatch;

            /// <summary>
            /// This constructor has no non-null check, unlike the win and lose responses, so a null
            /// patch is stored as is.
            /// </summary>
            public Ret(DrasaBex.DocumentPatch userPatch)
            {
                this.userPatch = userPatch;
            }

        }

    }

    public class Testing_SetBlitzChallengeDailyWinCount
    {
        public Testing_SetBlitzChallengeDailyWinCount()
        {
        }

        public class Arg : DrasaBex.IJsonMessage
        {
            public int winCount;

            /// <summary>
            /// winCount is stored without a range check, so negative values pass through unchanged.
            /// </summary>
            public Arg(int winCount)
            {
                this.winCount = winCount;
            }

        }

        public class Ret : DrasaBex.IJsonMessage
        {
            public DrasaBex.DocumentPatch userPatch;

            /// <summary>
            /// No assertion on userPatch here, so a null patch is accepted.
            /// </summary>
            public Ret(DrasaBex.DocumentPatch userPatch)
            {
                this.userPatch = userPatch;
            }

        }

    }

    public class Testing_ForceResetBlitzTrial
    {
        public Testing_ForceResetBlitzTrial()
        {
        }

        /// <summary>
        /// An empty request, like those of the increase-win and increase-lose commands.
        /// </summary>
        public class Arg : DrasaBex.IJsonMessage
        {
            public Arg()
            {
            }

        }

        public class Ret : DrasaBex.IJsonMessage
        {
            public DrasaBex.DocumentPatch userPatch;

            /// <summary>
            /// No assertion on userPatch here. Stage_ResetBlitzTrial.Ret has the same shape but
            /// does assert it.
            /// </summary>
            public Ret(DrasaBex.DocumentPatch userPatch)
            {
                this.userPatch = userPatch;
            }

        }

    }


    public class Testing_AddKeyArt
    {
        public Testing_AddKeyArt()
        {
        }

        public class Arg : DrasaBex.IJsonMessage
        {
            public EvtaRel.KeyArtName keyArtName;

            /// <summary>
            /// keyArtName is asserted non-null after being stored.
            /// </summary>
            public Arg(EvtaRel.KeyArtName keyArtName)
            {
                this.keyArtName = keyArtName;
                DrasaBex.Assert.IsNotNull(keyArtName, "must not be null: keyArtName KeyArtName");
            }

        }

        public class Ret : DrasaBex.IJsonMessage
        {
            public DrasaBex.DocumentPatch userPatch;

            /// <summary>
            /// The response accepts a null userPatch because no assertion is made.
            /// </summary>
            public Ret(DrasaBex.DocumentPatch userPatch)
            {
                this.userPatch = userPatch;
            }

        }

    }


    public class Testing_AddAllKeyArt
    {
        public Testing_AddAllKeyArt()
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
            public DrasaBex.DocumentPatch userPatch;

            /// <summary>
            /// No assertion on userPatch here, the same as the other key art responses.
            /// </summary>
            public Ret(DrasaBex.DocumentPatch userPatch)
            {
                this.userPatch = userPatch;
            }

        }

    }


    public class Testing_RemoveKeyArt
    {
        public Testing_RemoveKeyArt()
        {
        }

        public class Arg : DrasaBex.IJsonMessage
        {
            public EvtaRel.KeyArtName keyArtName;

            /// <summary>
            /// Same shape and check as Testing_AddKeyArt.Arg: one KeyArtName, asserted non-null.
            /// </summary>
            public Arg(EvtaRel.KeyArtName keyArtName)
            {
                this.keyArtName = keyArtName;
                DrasaBex.Assert.IsNotNull(keyArtName, "must not be null: keyArtName KeyArtName");
            }

        }

        public class Ret : DrasaBex.IJsonMessage
        {
            public DrasaBex.DocumentPatch userPatch;

            public Ret(DrasaBex.DocumentPatch userPatch)
            {
                // A null userPatch is stored without any check.
                this.userPatch = userPatch;
            }

        }

    }

    public class Testing_SetCountry
    {
        public Testing_SetCountry()
        {
        }

        public class Arg : DrasaBex.IJsonMessage
        {
            public string country;

            /// <summary>
            /// Only null is checked; the country string's content is not validated here.
            /// </summary>
            public Arg(string country)
            {
                this.country = country;
                DrasaBex.Assert.IsNotNull(country, "must not be null: country string");
            }

        }

        public class Ret : DrasaBex.IJsonMessage
        {
            public DrasaBex.DocumentPatch userPatch;

            public Ret(DrasaBex.DocumentPatch userPatch)
            {
                // From here through Testing_EnforceSetLeaderLevelAndExp, every response asserts
                // userPatch non-null.
                this.userPatch = userPatch;
                DrasaBex.Assert.IsNotNull(userPatch, "must not be null: userPatch DocumentPatch");
            }

        }

    }

    public class Testing_AddArtifact
    {
        public Testing_AddArtifact()
        {
        }

        public class Arg : DrasaBex.IJsonMessage
        {
            public EvtaRel.ArtifactName artifactName;

            /// <summary>
            /// artifactName is asserted non-null. There is no count field, unlike
            /// Testing_SetArtifactCount.
            /// </summary>
            public Arg(EvtaRel.ArtifactName artifactName)
            {
                this.artifactName = artifactName;
                DrasaBex.Assert.IsNotNull(artifactName, "must not be null: artifactName ArtifactName");
            }

        }

        public class Ret : DrasaBex.IJsonMessage
        {
            public DrasaBex.DocumentPatch userPatch;

            public Ret(DrasaBex.DocumentPatch userPatch)
            {
                this.userPatch = userPatch;
                DrasaBex.Assert.IsNotNull(userPatch, "must not be null: userPatch DocumentPatch");
            }

        }

    }

    public class Testing_SetArtifactCount
    {
        public Testing_SetArtifactCount()
        {
        }

        public class Arg : DrasaBex.IJsonMessage
        {
            public EvtaRel.ArtifactName artifactName;
            public int count;

            /// <summary>
            /// Only artifactName is asserted. count is stored without a range check, so zero or
            /// negative values pass through.
            /// </summary>
            public Arg(EvtaRel.ArtifactName artifactName, int count)
            {
                this.artifactName = artifactName;
                this.count = count;
                DrasaBex.Assert.IsNotNull(artifactName, "must not be null: artifactName ArtifactName");
            }

        }

        public class Ret : DrasaBex.IJsonMessage
        {
            public DrasaBex.DocumentPatch userPatch;

            public Ret(DrasaBex.DocumentPatch userPatch)
            {
                this.userPatch = userPatch;
                DrasaBex.Assert.IsNotNull(userPatch, "must not be null: userPatch DocumentPatch");
            }

        }

    }

    public class Testing_AddManyArtifact
    {
        public Testing_AddManyArtifact()
        {
        }

        public class Arg : DrasaBex.IJsonMessage
        {
            public List<EvtaRel.ArtifactName> artifactNames;
            public int count;

            /// <summary>
            /// Only the list reference is asserted non-null. Its length and elements aren't
            /// checked, so an empty list or one containing null passes. count has no range check.
            /// </summary>
            public Arg(List<EvtaRel.ArtifactName> artifactNames, int count)
            {
                this.artifactNames = artifactNames;
                this.count = count;
                DrasaBex.Assert.IsNotNull(artifactNames, "must not be null: artifactNames List<ArtifactName>");
            }

        }

        public class Ret : DrasaBex.IJsonMessage
        {
            public DrasaBex.DocumentPatch userPatch;

            public Ret(DrasaBex.DocumentPatch userPatch)
            {
                this.userPatch = userPatch;
                DrasaBex.Assert.IsNotNull(userPatch, "must not be null: userPatch DocumentPatch");
            }

        }

    }

    public class Testing_AddAllArtifact
    {
        public Testing_AddAllArtifact()
        {
        }

        public class Arg : DrasaBex.IJsonMessage
        {
            /// <summary>
            /// An empty request; the command needs no artifact names.
            /// </summary>
            public Arg()
            {
            }

        }

        public class Ret : DrasaBex.IJsonMessage
        {
            public DrasaBex.DocumentPatch userPatch;

            public Ret(DrasaBex.DocumentPatch userPatch)
            {
                this.userPatch = userPatch;
                DrasaBex.Assert.IsNotNull(userPatch, "must not be null: userPatch DocumentPatch");
            }

        }

    }

    public class Testing_DeleteArtifact
    {
        public Testing_DeleteArtifact()
        {
        }

        public class Arg : DrasaBex.IJsonMessage
        {
            public EvtaRel.ArtifactName artifactNames;

            /// <summary>
            /// Holds one ArtifactName and asserts it non-null.
            /// </summary>
            public Arg(EvtaRel.ArtifactName artifactNames)
            {
                this.artifactNames = artifactNames;
                DrasaBex.Assert.IsNotNull(artifactNames, "must not be null: artifactNames ArtifactName");
            }

        }

        public class Ret : DrasaBex.IJsonMessage
        {
            public DrasaBex.DocumentPatch userPatch;

            public Ret(DrasaBex.DocumentPatch userPatch)
            {
                this.userPatch = userPatch;
                DrasaBex.Assert.IsNotNull(userPatch, "must not be null: userPatch DocumentPatch");
            }

        }

    }

    public class Testing_EnforceSetLeaderLevelAndExp
    {
        public Testing_EnforceSetLeaderLevelAndExp()
        {
        }

        public class Arg : DrasaBex.IJsonMessage
        {
            public EvtaRel.LeaderName leaderName;
            public int level;
            public int exp;

            /// <summary>
            /// Only leaderName is asserted. level and exp are stored as given, with no range or
            /// consistency check between them.
            /// </summary>
            public Arg(EvtaRel.LeaderName leaderName, int level, int exp)
            {
                this.leaderName = leaderName;
                this.level = level;
                this.exp = exp;
                DrasaBex.Assert.IsNotNull(leaderName, "must not be null: leaderName LeaderName");
            }

        }

        public class Ret : DrasaBex.IJsonMessage
        {
            public DrasaBex.DocumentPatch userPatch;

            public Ret(DrasaBex.DocumentPatch userPatch)
            {
                this.userPatch = userPatch;
                DrasaBex.Assert.IsNotNull(userPatch, "must not be null: userPatch DocumentPatch");
            }

        }

    }


    public class Testing_AddLeaderExp
    {
        public Testing_AddLeaderExp()
        {
        }

        public class Arg : DrasaBex.IJsonMessage
        {
            public EvtaRel.LeaderName leaderName;
            public int amount;

            /// <summary>
            /// Only leaderName is asserted. amount has no range check, so a negative value passes
            /// through.
            /// </summary>
            public Arg(EvtaRel.LeaderName leaderName, int amount)
            {
                this.leaderName = leaderName;
                this.amount = amount;
                DrasaBex.Assert.IsNotNull(leaderName, "must not be null: leaderName LeaderName");
            }

        }

        public class Ret : DrasaBex.IJsonMessage
        {
            public DrasaBex.DocumentPatch userPatch;

            /// <summary>
            /// Unlike Testing_EnforceSetLeaderLevelAndExp.Ret, this constructor makes no assertion,
            /// so a null userPatch is accepted.
            /// </summary>
            public Ret(DrasaBex.DocumentPatch userPatch)
            {
                this.userPatch = userPatch;
            }

        }

    }

    public class Stage_ResetBlitzTrial
    {
        public Stage_ResetBlitzTrial()
        {
        }

        /// <summary>
        /// An empty request, with the same shape as Testing_ForceResetBlitzTrial.Arg.
        /// </summary>
        public class Arg : DrasaBex.IJsonMessage
        {
            public Arg()
            {
            }

        }

        public class Ret : DrasaBex.IJsonMessage
        {
            public DrasaBex.DocumentPatch userPatch;

            /// <summary>
            /// userPatch is asserted non-null, which Testing_ForceResetBlitzTrial.Ret does not do.
            /// </summary>
            public Ret(DrasaBex.DocumentPatch userPatch)
            {
                this.userPatch = userPatch;
                DrasaBex.Assert.IsNotNull(userPatch, "must not be null: userPatch DocumentPatch");
            }

        }

    }

}
