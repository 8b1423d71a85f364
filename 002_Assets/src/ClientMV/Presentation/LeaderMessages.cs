using EvtaRel;
using System;
using Melvezo;
using UnityEngine;

namespace ClientMV.Presentation
{
    // 리더 1인 전투 체력 세팅
    public class SetLeaderMaxHpMessage : PlayerMessageBase
    {
        public int MaxHp;
        public int AdditionalHp;
        public bool PlayPresentation;
    }
    
    // 리더 2인 전투(섬멸전) 체력 합산 세팅
    public class SetEliminationLeaderMaxHpMessage : PlayerMessageBase
    {
        /// <summary>
        /// One combined value for both leaders, where the single-leader message uses MaxHp and
        /// AdditionalHp.
        /// </summary>
        public int HpSum;
    }
    
    public class SetLeaderHideHpMessage : PlayerMessageBase
    {
        public bool Active;
    }

    public class SetLeaderHpMessage : PlayerMessageBase
    {
        public int Hp;
        public int Damage;
    }

    /// <summary>
    /// Same fields as SetLeaderHpMessage; only the type tells recovery apart from the damage case.
    /// </summary>
    public class SetLeaderHpRecoveryMessage : PlayerMessageBase
    {
        public int Hp;
        public int Damage;
    }

    public class SetLeaderResourceMessage : PlayerMessageBase
    {
        /// <summary>
        /// 연출의 마지막 수치를 의미함.
        /// </summary>
        public int ResultResourceCount;
        
        /// <summary>
        /// 가감수치를 확실하게 표현할 수 있는 변수가 필요함 (기존 Reserve와 다름)
        /// </summary>
        public int ChangeResourceCount;
        public int FromSlotEnum;
        public bool IsBattleLineAttack;
        public bool PlayEffect;
    }

    public class SetLeaderMaxResourceMessage : PlayerMessageBase
    {
        public int MaxResourceCount;
    }

    /// <summary>
    /// Not a PlayerMessageBase, so it carries no Player; the target board is passed directly.
    /// </summary>
    public class LastResourceChangedBoardMessage : PresentationMessageBase
    {
        public UI.BattlefieldBoard Board;
        public int Changed;
        /// <summary>
        /// Null unless the sender assigns it.
        /// </summary>
        public Action OnArrive;
    }
}
