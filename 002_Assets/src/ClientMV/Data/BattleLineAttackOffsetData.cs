/*
 * Builds per-cut placement offsets for battle line attacks by layering a per-cut adjustment over
 * one base offset. Positions are summed and scales multiplied. GetResultOffset looks up the cut's
 * entry and combines it with BaseOffset into a fresh object. It marks the result height-adaptive
 * when the card repository lists that cut.
 */
using Melvezo;
using IxmeZa;
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

namespace ClientMV.Data
{
    public class BattleLineAttackCutOffset
    {
        /// <summary>
        /// Identity offset: zero shift and unit scale, so combining it with another offset leaves
        /// that offset's values unchanged.
        /// </summary>
        public BattleLineAttackCutOffset()
        {
            Position = new SerializableVector2(0, 0);
            Scale = new SerializableVector2(1, 1);
        }
        /// <summary>
        /// Example: base Position (10, 0) Scale (2, 1) with cut Position (5, -3) Scale (0.5, 1)
        /// gives Position (15, -3) Scale (1, 1); neither input object is modified.
        /// </summary>
        public BattleLineAttackCutOffset(BattleLineAttackCutOffset defaultOffset, BattleLineAttackCutOffset cutOffset)
        {
            Position = new SerializableVector2(
                defaultOffset.Position.x + cutOffset.Position.x,
                defaultOffset.Position.y + cutOffset.Position.y
            );

            Scale = new SerializableVector2(
                defaultOffset.Scale.x * cutOffset.Scale.x,
                defaultOffset.Scale.y * cutOffset.Scale.y
            );
        }

        [JsonProperty]
        public SerializableVector2 Position { get; private set; }

        [JsonProperty]
        public SerializableVector2 Scale { get; private set; }

        /// <summary>
        /// Not serialized; GetResultOffset sets it at runtime, so offsets read from JSON start as
        /// false.
        /// </summary>
        [JsonIgnore]
        public bool IsResolutionHeightAdaptive { get; set; }
    }

    public class BattleLineAttackOffsetData
    {
        [JsonProperty]
        public BattleLineAttackCutOffset BaseOffset;
        [JsonProperty]
        public Dictionary<int, BattleLineAttackCutOffset> CutOffset;
        [JsonProperty]
        public BattleLineAttackCutOffset LeftSideCutInOffset;
        [JsonProperty]
        public BattleLineAttackCutOffset RightSideCutInOffset;

        public BattleLineAttackOffsetData(string name)
        {
            Name = name;
            BaseOffset = new BattleLineAttackCutOffset();
            CutOffset = new Dictionary<int, BattleLineAttackCutOffset>();
            LeftSideCutInOffset = new BattleLineAttackCutOffset();
            RightSideCutInOffset = new BattleLineAttackCutOffset();
        }

        [JsonProperty]
        public string Name { get; private set; }

        public BattleLineAttackCutOffset GetResultOffset(int cutIndex)
        {
            // A null lookup result falls back to the identity offset, so the combined result then
            // equals BaseOffset.
            BattleLineAttackCutOffset battleLineAttackCutOffset = CutOffset.GetOrDefault(cutIndex) ?? new BattleLineAttackCutOffset();

            BattleLineAttackCutOffset result = new BattleLineAttackCutOffset(BaseOffset, battleLineAttackCutOffset);

            // The DB.IsInitialized check lets this run before the database is loaded, and in that
            // case the flag stays false.
            if (DB.IsInitialized && DB.CardDataRepository.IsBattleLineAttackResolutionHeightAdaptiveCut(cutIndex))
            {
                result.IsResolutionHeightAdaptive = true;
            }

            return result;
        }
    }
}
