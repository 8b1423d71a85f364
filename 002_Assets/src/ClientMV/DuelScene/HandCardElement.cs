using System;
using ClientMV.Data;
using DG.Tweening;
using EvtaRel;
using EvtaRel.Data;
using Melvezo;
using UnityEngine;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// 내 손패의 카드 한 장 (MyPlayerHandModule 이 손패 루트 아래에 만드는 "CardSprite" 오브젝트에 붙는다).
    /// 카드 정보와, 손패에서의 상태(사용 가능, 교체 표시, 손패 위로 끌어올림)를 들고 있다.
    /// </summary>
    public class HandCardElement : MonoBehaviour
    {
        private PlayerNo playerNo;
        private CardType cardType;

        public CardDesc CardDesc { get; private set; }

        /// <summary>사용 가능한 카드(회색 처리 안 됨)인지</summary>
        public bool IsAvailable { get; set; }

        /// <summary>교체(버리기)하려고 뒤집어 둔 카드인지</summary>
        public bool MarkDiscard { get; set; }

        /// <summary>손패 위(전장 쪽)로 끌어올려져 있는지</summary>
        public bool IsAboveHand { get; set; }

        public bool IsAbleToReplace => CardDesc.IsReplaced == false && CardDesc.IsCardAvailable;

        /// <summary>손패로 들어오는 연출과, 그 연출이 끝났을 때 할 일</summary>
        public Sequence ToHandSequence { get; set; }
        public Action OnComplete { get; set; }

        public void Initialize(CardDesc cardDesc, PlayerNo owner)
        {
            CardDesc = cardDesc;
            playerNo = owner;
            cardType = DB.CardDataRepository.GetCardData(cardDesc).cardType;
            IsAvailable = true;
            MarkDiscard = false;
            IsAboveHand = false;
        }

        public int GetCardID()
        {
            return CardDesc.CardId;
        }

        public string GetCardName()
        {
            return CardDesc.Name;
        }

        public CardType GetCardType()
        {
            return cardType;
        }

        /// <summary>손패에서의 자리: 손패 루트 아래 순서</summary>
        public int GetHandIndex()
        {
            return transform.GetSiblingIndex();
        }

        /// <summary>이 카드를 낼 수 있는 슬롯 수</summary>
        public int GetValidSlotCount()
        {
            var module = GameSystem.FindModule<DuelModule>();
            return module.GetValidatedSlotList(playerNo, CardDesc.CardId).Count;
        }
    }
}
