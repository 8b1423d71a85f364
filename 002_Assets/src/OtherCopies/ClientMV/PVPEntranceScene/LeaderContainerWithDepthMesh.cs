/*
 * Fills a leader panel for the PVP entrance. It uses depth-mesh character renderers instead of a
 * sprite, and has no side-specific placement. Initialize sets the labels and generates every mesh
 * in depthMeshList for the leader. PlayLeaderEnterSpeech then picks the entrance voice from the
 * opponent and needs LeaderName from Initialize.
 */
using System;
using ClientMV.AssetBundle;
using ClientMV.Data;
using static ClientMV.Data.DB;
using ClientMV.Localization;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.EntranceData;
using Melvezo;
using IxmeZa;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.PVPEntranceScene
{
    public partial class LeaderContainerWithDepthMesh : MonoBehaviour
    {
        public string LeaderName { get; private set; }

        public void Initialize(string userName, string leaderName)
        {
            this.LeaderName = leaderName;
            Card leaderCard = CardDataRepository.CreateCard(leaderName);

            // For a player-character leader with a user name, the user name fills the leader label
            // and the name label is emptied. Otherwise the leader label is translated from the
            // card alias key.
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

            CanvasDepthMapMeshCharacter tTarget;
            // Each depth-mesh character in the list is generated for the same leader name, in list
            // order.
            for (int i = 0; i < this.depthMeshList.Count; ++i)
            {
                tTarget = this.depthMeshList[i];
                tTarget.Generate(leaderName);
            }
        }

        /// <summary>
        /// Returns -1 when no speech data exists for the original leader name. Otherwise it plays
        /// voice index 1 if the opponent's original name equals the non-empty counterpart, else
        /// index 0.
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
