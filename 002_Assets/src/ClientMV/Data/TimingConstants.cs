using System.Collections.Generic;
using EvtaRel;
using DG.Tweening;
using UnityEngine;

namespace ClientMV.Data
{
    /// <summary>
    /// 연출용 "시간" 상수들만 모음.
    /// </summary>
    public static class PresentationTimingConstants
    {
        /// <summary>
        /// 로컬 깃발 뽑기
        /// </summary>
        public static float CoinTossDuration = 1f;
        /// <summary>
        /// 로컬 깃발 뽑기. 이거는 쓸일도 없을듯 하지만 일단 넣어 봤음
        /// </summary>
        public static float SetTurnDuration = default(float);
        /// <summary>
        /// 버프 연출 되고 턴 넘어가는 거
        /// </summary>
        public static float RibbonDefaultDuration = 1.5f;
        /// <summary>
        /// 연출 끝나고 핸드 카드 한 번에 정렬하는 타이밍.
        /// 연출상으로 이건 좋지 않지만 어디엔 꼭 필요하니까.
        /// </summary>
        public static float HandCardsAlignDuration = 0.4f;
        /// <summary>
        /// hud 렙코인 조절 등
        /// </summary>
        public static float HudAppearDuration = 0.6f;
        /// <summary>
        /// These are mutable statics, not readonly; any assignment changes the timing for every
        /// later use across the game.
        /// </summary>
        public static Ease HudAppearEase = Ease.OutBack;
        /// <summary>
        /// 카드가 정면에서 날아 옴
        /// </summary>
        public static float LeaderAppearDuration = 0.8f;
        public static Ease LeaderAppearEase = Ease.OutBack;
        /// <summary>
        /// 등장 카드 사라짐
        /// </summary>
        public static float LeaderDisappearDuration = 0.8f;
        public static Ease LeaderDisappearEase = Ease.InBack;
        /// <summary>
        /// 카드를 생성해서 스택에 넣어줌
        /// </summary>
        public static float LeaderSpawnDuration = 0.77f;
        /// <summary>
        /// 카드가 날아 오는 time 의 4/30 만큼만 좌표를 바꿔준다.
        /// </summary>
        public static float BattlefieldAppearDuration = 1f;
        /// <summary>
        /// A zero duration gives these steps no presentation time at all.
        /// </summary>
        public static float BattlefieldDisappearDuration = 0f;
        public static float SetResourceDuration = 1f;
        /// <summary>
        /// SetResourceMax를 썼을 때 시간.
        /// AI가 턴을 넘기면 서버의 ResourceMax가 0이 내려가서 필드에 있는 카드가 한번에 사라지는 현상 발생하여 부리는 땡깡.
        /// </summary>
        public static float SetResourceMaxDuration = 1f;
        public static float DiscardHandCardDuration = 0.25f;
        /// <summary>
        /// 상대가 카드를 버리고 나서 가운데로 움직이는 시간
        /// </summary>
        public static float DiscardAndShowCenterCardDuration = 1.7f;
        /// <summary>
        /// 상대가 드로우하고 나서 움직이기 전에 딜레이 주는 시간
        /// </summary>
        public static float AddOpponentHandCardDelay = 0.6f;
        public static float AddOpponentHandCardDuration = 0.25f;
        public static float FitDetailToHandScale = 0.3f;
        public static float EnterTheBattlefieldDuration = 0f;
        /// <summary>
        /// 슬롯이 하이라이트 될 동안 시간.
        /// </summary>
        public static float SlotHighlightDuration = 0.8f;
        /// <summary>
        /// 슬롯이 하이라이트 될 동안 이동하는 거리
        /// </summary>
        public static float SlotHighlightDistance = 0.3f;
        public static float AllOutBgChangeDelay = 0.4f;
        public static float FlipCardDuration = 0.15f;
        public static float AddCardToLibraryFromUsedZoneDuration = 0.5f;
        public static float TriggerBasic = 1.2f;
        public static float KOBasic = 1f;
        public static float GlowBasic = 1.2f;
        public static float ConditionTriggerDefault = 1f;
        /// <summary>
        /// Keys are card name strings and are matched exactly with the default case-sensitive
        /// comparer. An entry of 0 gives that card no wait.
        /// </summary>
        public static Dictionary<string, float> ConditionTrigger = new Dictionary<string, float>()
        {
            { "DoctorStrangeStephenVincentStrange", 0.0f },
        };
        public static float DamageLeaderDefault = 1f;
        public static float DamageTriggerDefault = 1f;
        /// <summary>
        /// 동시에 트리거 하면 질까봐 미뤄놓는다
        /// </summary>
        public static Dictionary<string, float> DamageTrigger = new Dictionary<string, float>()
        {
            { "StarLordPeterQuill", 1.5f },
            { "ThorThorOdinson", 1.5f },
            { "KangtheConquerorNathanielRichards", 2f },
            { "GreenGoblinNormanOsborn", 2.5f },
        };
        public static float HealTriggerDefault = 1f;
        /// <summary>
        /// This is empty, so no card has its own heal trigger value.
        /// </summary>
        public static Dictionary<string, float> HealTrigger = new Dictionary<string, float>()
        {
        };
    }

}
