/*
 * Fills one side's leader panel in the PVP entrance. It sets the name labels, places and scales
 * the character sprite for the local or opposing side from the leader's entrance data, and plays
 * the entrance voice. Initialize must run before PlayLeaderEnterSpeech, because the speech lookup
 * reads LeaderName set there.
 */
using System;
using ClientMV.AssetBundle;
using ClientMV.Data;
using static ClientMV.Data.DB;
using ClientMV.Localization;
using EvtaRel;
using EvtaRel.EntranceData;
using Melvezo;
using IxmeZa;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.PVPEntranceScene
{
    public partial class LeaderContainer : MonoBehaviour
    {
        public string LeaderName { get; private set; }

        public void Initialize(string userName, string leaderName, bool isMine)
        {
            this.isMine = isMine;
            this.LeaderName = leaderName;
            Card leaderCard = CardDataRepository.CreateCard(leaderName);

            // For a player-character leader with a user name, the user name goes in the leader
            // label and the name label is blanked. Otherwise the user name goes in the name label,
            // and the leader label is translated from the card's alias key.
            if (LeaderDataRepository.IsPlayerCharacterName(leaderName) && !userName.IsNullOrEmpty())
            {
                this.NameText.CheckDefaultFont().text = "";
                this.LeaderNameText.CheckDefaultFont().text = userName;
            }
            else
            {
                this.NameText.CheckDefaultFont().text = userName;
                LeaderNameText.SetTextTranslator(leaderCard.CardData.currentAliasKey);
            }
            // Sprite and entrance data are stored in fields for SetLeaderImage, which reads them
            // right after.
            this.leaderSprite = AssetBundleManager.LoadCardAsset<Sprite>(leaderName, "character");
            this.entranceData = LeaderDataRepository.GetEntranceData(leaderName);
            this.SetLeaderImage();
        }

        /// <summary>
        /// isMine chooses between the My and Opponent position and scale. The scale is applied to x
        /// and y with z kept at 1, so a scale of 1.2 gives (1.2, 1.2, 1).
        /// </summary>
        private void SetLeaderImage()
        {
            SerializableVector2 position = this.isMine ? this.entranceData.MyPosition : this.entranceData.OpponentPosition;
            float scale = this.isMine ? this.entranceData.MyScale : this.entranceData.OpponentScale;
            this.CharacterSet.transform.localPosition = position;
            this.CharacterSet.transform.localScale = new Vector3(scale, scale, 1f);
            Image[] componentsInChildren = this.CharacterSet.GetComponentsInChildren<Image>(true);
            foreach (Image image in componentsInChildren)
            {
                // Only images named exactly "CharacterImage", inactive ones included, get the
                // sprite and are resized to the card image height.
                if (!(image.name != "CharacterImage"))
                {
                    image.sprite = this.leaderSprite;
                    image.ResizeImageWithHeight(MagicNumbers.OLD_CARDIMAGE_HEIGHT);
                }
            }
        }

        /// <summary>
        /// Returns -1 when there is no speech data for the leader's original name. Otherwise it
        /// returns PlayVoice's result, using voice index 1 when the opponent's original name equals
        /// the configured counterpart, else index 0. Both names are reduced to original names
        /// before comparing.
        /// </summary>
        public float PlayLeaderEnterSpeech(string opponentLeader)
        {
            string tOriginalLeaderName = LeaderDataRepository.GetOriginalLeaderName(LeaderName);
            if (!LeaderSpeechDataRepository.LeaderSpeechData.ContainsKey(tOriginalLeaderName))
            {
                return -1;
            }

            string tCounterpartLeader = LeaderSpeechDataRepository.LeaderSpeechData[tOriginalLeaderName].CounterpartLeader;
            string tInputLeader = LeaderDataRepository.GetOriginalLeaderName(opponentLeader);
            // A null or empty counterpart never matches, so such leaders always use index 0.
            if (!tCounterpartLeader.IsNullOrEmpty() && tCounterpartLeader.Equals(tInputLeader))
            {
                return VoiceHelper.PlayVoice(LeaderName, VoiceHelper.VoiceType.MatchingScene, 1, 0f);
            }
            else
            {
                return VoiceHelper.PlayVoice(LeaderName, VoiceHelper.VoiceType.MatchingScene, 0, 0f);
            }
        }
    }
}
