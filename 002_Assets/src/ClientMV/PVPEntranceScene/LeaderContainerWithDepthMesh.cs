/*
 * Shows a leader and its player's name in the PVP entrance scene and plays that leader's entrance
 * voice. Initialize must run first, because PlayLeaderEnterSpeech reads the LeaderName it stores.
 */
using System.Collections.Generic;
using static ClientMV.Data.DB;
using ClientMV.Localization;
using ClientMV.Presentation;
using EvtaRel;
using Melvezo;
using IxmeZa;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.PVPEntranceScene
{
    public class LeaderContainerWithDepthMesh : MonoBehaviour
    {
        public Text     NameText;
        public Text     LeaderNameText;

        public string   LeaderName { get; private set; }
        
        [SerializeField] private List<CanvasDepthMapMeshCharacter> depthMeshList;
        
        public void Initialize(string userName, string leaderName)
        {
            LeaderName          = leaderName;
            Card            leaderCard      = CardDataRepository.CreateCard(leaderName);

            // For a player-character leader with a user name, the user name goes in the leader
            // name text and the name text is cleared. Otherwise the user name goes in the name
            // text and the leader name is translated from the card's alias key.
            if (LeaderDataRepository.IsPlayerCharacterName(leaderName) == true && userName.IsNullOrEmpty() == false)
            {
                FontManager.CheckDefaultFont(NameText).text = "";
                FontManager.CheckDefaultFont(LeaderNameText).text = userName;
            }
            else
            {
                FontManager.CheckDefaultFont(NameText).text = userName;
                LeaderNameText.SetTextTranslator(leaderCard.CardData.currentAliasKey);
            }
            
            // Every depth mesh character in the list is generated for the same leader name.
            foreach (CanvasDepthMapMeshCharacter character in depthMeshList)
            {
                character.Generate(leaderName);
            }
        }
        public float PlayLeaderEnterSpeech(string opponentLeader)
        {
            string originalLeaderName = LeaderDataRepository.GetOriginalLeaderName(LeaderName);
            // Returns -1 without playing anything when there is no speech data for the leader's
            // original name.
            if(LeaderSpeechDataRepository.LeaderSpeechData.ContainsKey(originalLeaderName) == false)
                return -1;
            
            string counterpartLeader = LeaderSpeechDataRepository.LeaderSpeechData[originalLeaderName].CounterpartLeader;
            string originalOpponentLeader = LeaderDataRepository.GetOriginalLeaderName(opponentLeader);

            // Both sides are compared by original name, so the counterpart voice, called with the
            // extra argument 1, plays whenever the opponent maps back to the paired original
            // leader.
            if (counterpartLeader.IsNullOrEmpty() == false && counterpartLeader.Equals(originalOpponentLeader))
            {
                return VoiceHelper.PlayVoice(LeaderName, VoiceHelper.VoiceType.MatchingScene, 1);
            }
            else
            {
                return VoiceHelper.PlayVoice(LeaderName, VoiceHelper.VoiceType.MatchingScene);
            }
        }
    }
}
