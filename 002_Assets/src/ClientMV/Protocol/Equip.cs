/*
 * Defines the equip-artifact message pair. The request names a leader, an artifact slot type
 * string and an artifact, all asserted non-null after being stored. The response carries one
 * DocumentPatch, also asserted non-null.
 */
namespace ClientMV.Protocol
{
    public class Equip_Artifact
    {
        public Equip_Artifact()
        {
        }

        public class Arg : DrasaBex.IJsonMessage
        {
            public EvtaRel.LeaderName leaderName;
            public string artifactSlotType;
            public EvtaRel.ArtifactName artifactName;

            public Arg(EvtaRel.LeaderName leaderName, string artifactSlotType, EvtaRel.ArtifactName artifactName)
            {
                this.leaderName = leaderName;
                this.artifactSlotType = artifactSlotType;
                this.artifactName = artifactName;
                DrasaBex.Assert.IsNotNull(leaderName, "must not be null: leaderName LeaderName");
                DrasaBex.Assert.IsNotNull(artifactSlotType, "must not be null: artifactSlotType string");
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

}
