using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Protocol;
using EvtaRel.Data;
using Melvezo;

namespace ClientMV.UI.DeckEditor
{
    /// <summary>
    /// Plain data for one collection row. It does no checking, so any list may be null unless the
    /// code filling it sets it.
    /// </summary>
    public class CollectionsScrollData : IScrollItemData
    {
        public bool Toggle { get; set; }

        public CollectionType Type { get; set; } //컬렉션 타입

        public string Name { get; set; } //컬렉션 이름

        public string DisplayNameKey { get; set; } //카드 팩 이름

        public string TeamDescriptionKey { get; set; } //팀 효과

        public List<CardData> CardDataList { get; set; } //팩에 포함된 카드 데이타 리스트

        public List<string> FindCardNameList { get; set; } //내가 찾은 카드 이름 리스트

        public List<string> HaveCardNameList { get; set; } //보유 카드 이름 리스트

        public List<string> NewAddCardNameList { get; set; } //새로 얻은 카드 이름 리스트

        public ProgressRewardData Rewards { get; set; } //보상

        public string RewardImage { get; set; } //보상이 아이템(돈,  + x)일 때 이미지
    }
}
