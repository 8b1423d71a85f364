/*
 * Describes where and how a leader is drawn in the battle scene, for both the local side and the
 * opponent. Each side has a position, scale, rotation and mirror flag, plus an update stamp and a
 * confirmation flag read from JSON. LeaderDataRepository uses the constructor both for default
 * instances on missing keys and for blended instances when interpolating between resolutions.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;
using Melvezo;

namespace ClientMV.Data
{
    /// <summary>
    /// 전투씬 리더 생성 위치/크기 정보
    /// </summary>
    public class LeaderOffsetData
    {
        [property:JsonProperty]
        public string Name { get; private set; }
        /// <summary>
        /// Both positions are read and written through Vector2JsonConverter.
        /// </summary>
        [property:JsonProperty]
        [property:JsonConverter(typeof(Vector2JsonConverter))]
        public Vector2 MyPosition { get; private set; }
        [property:JsonProperty]
        public float MyScale { get; private set; }
        [property:JsonProperty]
        public float MyRotation { get; private set; }
        [property:JsonProperty]
        public bool MyReversal { get; private set; }
        [property:JsonProperty]
        [property:JsonConverter(typeof(Vector2JsonConverter))]
        public Vector2 OpponentPosition { get; private set; }
        [property:JsonProperty]
        public float OpponentScale { get; private set; }
        [property:JsonProperty]
        public float OpponentRotation { get; private set; }
        [property:JsonProperty]
        public bool OpponentReversal { get; private set; }

        /// <summary>
        /// Stamps are kept as strings. The constructor sets both to the text of DateTime.MinValue,
        /// with both confirmations false.
        /// </summary>
        [property:JsonProperty]
        public string MyUpdatedDate { get; private set; }
        [property:JsonProperty]
        public string OpponentUpdatedDate { get; private set; }
        [property:JsonProperty]
        public bool MyConfirmed { get; private set; }
        [property:JsonProperty]
        public bool OpponentConfirmed { get; private set; }

        /// <summary>
        /// Every argument is optional, so new LeaderOffsetData() gives zero positions and
        /// rotations, scale 1 and no reversal on both sides. Each X and Y pair is packed into a
        /// Vector2. Name is not set here.
        /// </summary>
        public LeaderOffsetData(float myPositionX = 0.0f, float myPositionY = 0.0f, float myScale = 1.0f, float myRotation = 0.0f, bool myReversal = false,
            float opponentPositionX = 0.0f, float opponentPositionY = 0.0f, float opponentScale = 1.0f, float opponentRotation = 0.0f, bool opponentReversal = false)
        {
            MyPosition = new Vector2(myPositionX, myPositionY);
            MyScale = myScale;
            MyRotation = myRotation;
            MyReversal = myReversal;

            OpponentPosition = new Vector2(opponentPositionX, opponentPositionY);
            OpponentScale = opponentScale;
            OpponentRotation = opponentRotation;
            OpponentReversal = opponentReversal;

            MyUpdatedDate = DateTime.MinValue.ToString();
            OpponentUpdatedDate = DateTime.MinValue.ToString();
            MyConfirmed = false;
            OpponentConfirmed = false;
        }
    }
}
