/*
 * Sets up one side's leader panel in the entrance scene: name labels, the leader's character
 * sprite placed and scaled from entrance data, and the leader's entrance voice line. Initialize
 * must run before either PlayLeaderEnterSpeech overload, since both read the LeaderName it sets.
 * isMine picks the own-side or opponent-side position and scale.
 */
using ClientMV.AssetBundle;
using ClientMV.Data;
using ClientMV.Localization;
using UnityEngine;
using UnityEngine.UI;
using IxmeZa;
using Melvezo;

namespace ClientMV.PVPEntranceScene
{
    using static ClientMV.Data.DB;
    public class LeaderContainer : MonoBehaviour
    {
        public Text NameText;
        public Text LeaderNameText;
        public string LeaderName { get; private set; }

        public GameObject CharacterSet;

        private Sprite leaderSprite;
        private EntranceData entranceData;
        private bool isMine;

        public void Initialize(string userName, string leaderName, bool isMine)
        {
            this.isMine = isMine;
            LeaderName = leaderName;
            var leaderCtx = CardDataRepository.CreateCard(leaderName);
            // For a player-character leader with a non-empty user name, the user name goes in the
            // leader-name label and the name label is cleared; otherwise the name label shows the
            // user name and the leader-name label is translated from the card's alias key.
            if (LeaderDataRepository.IsPlayerCharacterName(leaderName) && !userName.IsNullOrEmpty())
            {
                NameText.CheckDefaultFont().text = string.Empty;
                LeaderNameText.CheckDefaultFont().text = userName;
            }
            else
            {
                NameText.CheckDefaultFont().text = userName;
                LeaderNameText.SetTextTranslator(leaderCtx.CardData.currentAliasKey);
            }

            leaderSprite = AssetBundleManager.LoadCardAsset<Sprite>(leaderName, "character");
            entranceData = LeaderDataRepository.GetEntranceData(leaderName);

            SetLeaderImage();
        }

        private void SetLeaderImage()
        {
            var v2 = !isMine ? entranceData.OpponentPosition : entranceData.MyPosition;
            var scl = !isMine ? entranceData.OpponentScale : entranceData.MyScale;
            CharacterSet.transform.localPosition = v2;
            // The z scale stays 1, so only x and y follow the entrance data scale.
            CharacterSet.transform.localScale = new Vector3(scl, scl, 1.0f);

            var images = CharacterSet.GetComponentsInChildren<Image>(true);
            foreach (var image in images)
            {
                // Only children named CharacterImage get the sprite, inactive ones included.
                if (image.name != "CharacterImage")
                    continue;
                image.sprite = leaderSprite;
                image.ResizeImageWithHeight(MagicNumbers.OLD_CARDIMAGE_HEIGHT);
            }
        }

        /// <summary>
        /// Returns -1 when the leader has no speech data, otherwise the value from PlayVoice, using
        /// voice index 1 when the data's counterpart leader equals the opponent's original leader
        /// name and index 0 otherwise.
        /// </summary>
        public float PlayLeaderEnterSpeech(string opponentLeader)
        {
            var playerLeaderOrigin = LeaderDataRepository.GetOriginalLeaderName(LeaderName);
            if (!LeaderSpeechDataRepository.LeaderSpeechData.ContainsKey(playerLeaderOrigin))
                return -1f;

            var person = LeaderSpeechDataRepository.LeaderSpeechData[playerLeaderOrigin].CounterpartLeader;
            var opponentLeaderOrigin = LeaderDataRepository.GetOriginalLeaderName(opponentLeader);
            if (!person.IsNullOrEmpty() && person.Equals(opponentLeaderOrigin))
                return VoiceHelper.PlayVoice(LeaderName, VoiceHelper.VoiceType.MatchingScene, 1, 0f);

            return VoiceHelper.PlayVoice(LeaderName, VoiceHelper.VoiceType.MatchingScene, 0, 0f);
        }

        // 상대 리더를 모르는 호출 (EntranceModule): 기본 입장 대사
        public float PlayLeaderEnterSpeech()
        {
            var playerLeaderOrigin = LeaderDataRepository.GetOriginalLeaderName(LeaderName);
            if (!LeaderSpeechDataRepository.LeaderSpeechData.ContainsKey(playerLeaderOrigin))
                return -1f;

            return VoiceHelper.PlayVoice(LeaderName, VoiceHelper.VoiceType.MatchingScene, 0, 0f);
        }
    }
}
