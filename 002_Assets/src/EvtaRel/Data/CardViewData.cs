/*
 * Holds the serialized layout of card artwork for each view type: offsets and scales for the
 * character and background layers, optional effect layers, and the face anchor. A container groups
 * these with box and attack-line offsets. Each vector is stored as separate float fields for JSON,
 * and the JsonIgnore Vector3 and PointF properties rebuild the vectors on every read. GetKey folds
 * the Blitz hand and compact types into their plain counterparts, so a Blitz view and its plain
 * view produce the same key.
 */
namespace EvtaRel.Data
{
    using System.Collections.Generic;
    using ClientMV.Data;
    using Melvezo;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using UnityEngine;

    /// <summary>
    /// One effect layer drawn over a card view: its prefab path, blend mode, offset, 2D scale,
    /// displacement and whether it stays attached.
    /// </summary>
    public class CardViewFxData
    {
        /// <summary>
        /// Used for deserialization. All members keep zero values, so Scale is (0, 0) and
        /// IsAttached is false until JSON fills them.
        /// </summary>
        public CardViewFxData() { }

        /// <summary>
        /// Convenience defaults: no offset, unit scale, no displacement, attached.
        /// </summary>
        public CardViewFxData(string path, BlendMode blendMode)
        {
            Path = path;
            BlendMode = blendMode;
            OffsetX = 0;
            OffsetY = 0;
            OffsetZ = 0;
            ScaleX = 1;
            ScaleY = 1;
            Displacement = 0;
            IsAttached = true;
        }

        /// <summary>
        /// Splits the vectors into the flat serialized fields; only the x and y of the scale are
        /// kept.
        /// </summary>
        public CardViewFxData(string path, BlendMode blendMode, Vector3 offset, PointF scale, float displacement, bool isAttached)
        {
            Path = path;
            BlendMode = blendMode;
            OffsetX = offset.x;
            OffsetY = offset.y;
            OffsetZ = offset.z;
            ScaleX = scale.x;
            ScaleY = scale.y;
            Displacement = displacement;
            IsAttached = isAttached;
        }

        /// <summary>
        /// Rebuilt from the flat fields on every read and excluded from JSON, so the file holds
        /// only the components.
        /// </summary>
        [JsonIgnore]
        public Vector3 Offset { get => new Vector3(OffsetX, OffsetY, OffsetZ); }
        [JsonIgnore]
        public PointF Scale { get => new PointF(ScaleX, ScaleY); }

        [JsonProperty]
        public string Path { get; private set; }

        [JsonProperty]
        [JsonConverter(typeof(StringEnumConverter))]
        public BlendMode BlendMode { get; private set; }

        [JsonProperty]
        public float OffsetX { get; private set; }

        [JsonProperty]
        public float OffsetY { get; private set; }

        [JsonProperty]
        public float OffsetZ { get; private set; }

        [JsonProperty]
        public float ScaleX { get; private set; }

        [JsonProperty]
        public float ScaleY { get; private set; }

        [JsonProperty]
        public float Displacement { get; private set; }

        [JsonProperty] 
        public bool IsAttached { get; private set; }
    }

    public class CardViewData
    {
        public CardViewData() { }

        public CardViewData(string name, CardViewType type)
        {
            // Key uses the folded type, but Type keeps the value passed in. A BlitzHand layout
            // from this constructor therefore has the key "name (Hand)" while Type stays
            // BlitzHand, whereas the other constructor folds both.
            Key = GetKey(name, type);
            Name = name; 
            Type = type;

            // Preset layouts per view type, with the same values for character and background in
            // every case. Detail moves both layers 40 on Y at scale 1.05. Hand and BlitzHand scale
            // to 0.35, Compact and BlitzCompact to 0.55, and Leader to 0.8. Illust and any
            // unlisted type use 1.12. Fx stays null here.
            switch (type)
            {
                case CardViewType.Detail:
                    CharacterOffsetX = 0;
                    CharacterOffsetY = 40;
                    CharacterScaleX = 1.05f;
                    CharacterScaleY = 1.05f;
                    BackgroundOffsetX = 0;
                    BackgroundOffsetY = 40;
                    BackgroundScaleX = 1.05f;
                    BackgroundScaleY = 1.05f;
                    break;
                // Only this preset sets DepthBias, to 300; every other type leaves it at 0.
                case CardViewType.DepthMeshDetail:
                    CharacterOffsetX = 0;
                    CharacterOffsetY = 0;
                    CharacterScaleX = 1.0f;
                    CharacterScaleY = 1.0f;
                    BackgroundOffsetX = 0;
                    BackgroundOffsetY = 0;
                    BackgroundScaleX = 1.0f;
                    BackgroundScaleY = 1.0f;
                    DepthBias = 300;
                    break;
                case CardViewType.Hand:
                case CardViewType.BlitzHand:
                    CharacterOffsetX = 0;
                    CharacterOffsetY = 0;
                    CharacterScaleX = 0.35f;
                    CharacterScaleY = 0.35f;
                    BackgroundOffsetX = 0;
                    BackgroundOffsetY = 0;
                    BackgroundScaleX = 0.35f;
                    BackgroundScaleY = 0.35f;
                    break;
                case CardViewType.Compact:
                case CardViewType.BlitzCompact:
                    CharacterOffsetX = 0;
                    CharacterOffsetY = 0;
                    CharacterScaleX = 0.55f;
                    CharacterScaleY = 0.55f;
                    BackgroundOffsetX = 0;
                    BackgroundOffsetY = 0;
                    BackgroundScaleX = 0.55f;
                    BackgroundScaleY = 0.55f;
                    break;
                case CardViewType.Illust:
                    CharacterOffsetX = 0;
                    CharacterOffsetY = 0;
                    CharacterScaleX = 1.12f;
                    CharacterScaleY = 1.12f;
                    BackgroundOffsetX = 0;
                    BackgroundOffsetY = 0;
                    BackgroundScaleX = 1.12f;
                    BackgroundScaleY = 1.12f;
                    break;
                case CardViewType.Leader:
                    CharacterOffsetX = 0;
                    CharacterOffsetY = 0;
                    CharacterScaleX = 0.8f;
                    CharacterScaleY = 0.8f;
                    BackgroundOffsetX = 0;
                    BackgroundOffsetY = 0;
                    BackgroundScaleX = 0.8f;
                    BackgroundScaleY = 0.8f;
                    break;
                default:
                    CharacterOffsetX = 0;
                    CharacterOffsetY = 0;
                    CharacterScaleX = 1.12f;
                    CharacterScaleY = 1.12f;
                    BackgroundOffsetX = 0;
                    BackgroundOffsetY = 0;
                    BackgroundScaleX = 1.12f;
                    BackgroundScaleY = 1.12f;
                    break;
            }
        }

        /// <summary>
        /// Blitz compact and hand types are folded before Key and Type are set, so a layout from
        /// this constructor records the plain type.
        /// </summary>
        public CardViewData(string name, CardViewType type, PointF characterOffset, PointF characterScale, PointF backgroundOffset, PointF backgroundScale, CardViewFxData[] fx = null)
        {
            if (type == CardViewType.BlitzCompact)
            {
                type = CardViewType.Compact;
            }
            else if (type == CardViewType.BlitzHand)
            {
                type = CardViewType.Hand;
            }

            Key = GetKey(name, type);
            Name = name;
            Type = type;
            CharacterOffsetX = characterOffset.x;
            CharacterOffsetY = characterOffset.y;
            CharacterScaleX = characterScale.x;
            CharacterScaleY = characterScale.y;
            BackgroundOffsetX = backgroundOffset.x;
            BackgroundOffsetY = backgroundOffset.y;
            BackgroundScaleX = backgroundScale.x;
            BackgroundScaleY = backgroundScale.y;
            // Stored as given and may be null; FxCount covers that case.
            Fx = fx;
        }

        [JsonIgnore] public PointF CharacterOffset { get => new PointF(CharacterOffsetX, CharacterOffsetY); }
        [JsonIgnore] public PointF CharacterScale { get => new PointF(CharacterScaleX, CharacterScaleY); }
        [JsonIgnore] public PointF BackgroundOffset { get => new PointF(BackgroundOffsetX, BackgroundOffsetY); }
        [JsonIgnore] public PointF BackgroundScale { get => new PointF(BackgroundScaleX, BackgroundScaleY); }
        /// <summary>
        /// A missing Fx array counts as zero effects.
        /// </summary>
        [JsonIgnore] public int FxCount { get => (Fx != null) ? Fx.Length : 0; }

        [JsonProperty] 
        public string Key { get; private set; }

        [JsonProperty] 
        public string Name { get; private set; }

        [JsonProperty, JsonConverter(typeof(StringEnumConverter))]
        public CardViewType Type { get; private set; }

        [JsonProperty] 
        public float CharacterOffsetX { get; private set; }

        [JsonProperty] 
        public float CharacterOffsetY { get; private set; }

        [JsonProperty] 
        public float CharacterScaleX { get; private set; }

        [JsonProperty] 
        public float CharacterScaleY { get; private set; }

        [JsonProperty] 
        public float BackgroundOffsetX { get; private set; }

        [JsonProperty] 
        public float BackgroundOffsetY { get; private set; }

        [JsonProperty] 
        public float BackgroundScaleX { get; private set; }

        [JsonProperty] 
        public float BackgroundScaleY { get; private set; }

        [JsonProperty] 
        public CardViewFxData[] Fx { get; private set; }

        /// <summary>
        /// Unlike the other persisted members, this one has a public setter, so it can be changed
        /// after construction; it is still written to JSON.
        /// </summary>
        [JsonProperty] 
        public bool isComplete { get; set; }

        /// <summary>
        /// No constructor sets this; it comes only from JSON.
        /// </summary>
        [JsonProperty]
        public bool UseDepthMesh { get; private set; }

        [JsonProperty]
        public float DepthBias { get; private set; }

        /// <summary>
        /// Not serialized, so any value set on it does not survive a JSON round trip.
        /// </summary>
        [JsonIgnore] 
        public int Hash { get; set; }

        /// <summary>
        /// GetKey("Alpha", CardViewType.BlitzHand) gives "Alpha (Hand)", the same key as
        /// CardViewType.Hand. Other types format with their own enum name, for example "Alpha
        /// (Detail)".
        /// </summary>
        public static string GetKey(string name, CardViewType type)
        {
            if (type == CardViewType.BlitzCompact)
            {
                type = CardViewType.Compact;
            }
            else if (type == CardViewType.BlitzHand)
            {
                type = CardViewType.Hand;
            }

            return string.Format("{0} ({1})", name, type);
        }
    }

    /// <summary>
    /// Face anchor for a card, stored as flat X and Y floats. The name-only constructor places it
    /// at the origin.
    /// </summary>
    public class CardViewFaceData
    {
        public CardViewFaceData() { }
        public CardViewFaceData(string name)
        {
            Name = name; 
            FacePositionX = 0; 
            FacePositionY = 0;
        }

        public CardViewFaceData(string name, PointF facePosition)
        {
            Name = name; 
            FacePositionX = facePosition.x; 
            FacePositionY = facePosition.y;
        }

        [JsonProperty] 
        public string Name { get; private set; }
        [JsonIgnore]  
        public PointF FacePosition { get => new PointF(FacePositionX, FacePositionY); }

        [JsonProperty]
        public float FacePositionX { get; private set; }

        [JsonProperty]
        public float FacePositionY { get; private set; }
    }

    /// <summary>
    /// Groups all view layouts of one card with its face anchor and two offset blocks. The
    /// arguments are stored as given, with no null checks and no copy of the dictionary.
    /// </summary>
    public class CardViewDataContainer
    {
        public CardViewDataContainer() { }
        public CardViewDataContainer(Dictionary<string, CardViewData> viewDataSet, CardViewFaceData face,
                CharacterBoxOffsetData characterBoxOffset, BattleLineAttackOffsetData battleLineAttackOffset)
        {
            CardViewDataSet = viewDataSet;
            Face = face;
            CharacterBoxOffset = characterBoxOffset;
            BattleLineAttackOffset = battleLineAttackOffset;
        }

        [JsonProperty]
        public Dictionary<string, CardViewData> CardViewDataSet { get; private set; }

        [JsonProperty]
        public CardViewFaceData Face { get; private set; }

        [JsonProperty]
        public CharacterBoxOffsetData CharacterBoxOffset { get; private set; }

        [JsonProperty]
        public BattleLineAttackOffsetData BattleLineAttackOffset { get; private set; }
    }
}
