/*
 * Lays out a duel board under this component's transform for one of three modes: Standard, Blitz
 * or Elimination. A duel type is mapped to a mode, and that mode's inspector values are copied
 * into shared private fields. Helpers then position or switch off the slot grid, the two
 * leader-target rows, the two card stacks and the card portal layer, each found by child name. The
 * grid, leader and card stack helpers read the cached fields, so the copy has to happen first.
 * ShowPortal and HidePortal later toggle one portal at a time.
 */
using EvtaRel;
using EvtaRel.Duel;
using UnityEngine;
using Sirenix.OdinInspector;
using Melvezo;
using UnityEngine.UI;

namespace ClientMV.DuelScene
{
    public class Battlefield : MonoBehaviour
    {
        #region Parameter

        /// <summary>
        /// Inspector values for the Standard layout, in the slot layer's local units.
        /// CardstackOffset places the local stack, and the opponent's stack is mirrored through the
        /// origin.
        /// </summary>
        [System.Serializable]
        public class StandardParameter
        {
            public float SideGap;
            public float LaneGap;
            public float LineGap;
            public float MyLeaderTargetOffset;
            public float OpponentLeaderTargetOffset;
            public float LeaderTargetDistribution;
            public Vector2 CardstackOffset;
        }

        /// <summary>
        /// Inspector values for Blitz. Unlike Standard it has no card stack offset, and WheelGap
        /// sets how far above and below centre the two portals sit.
        /// </summary>
        [System.Serializable]
        public class BlitzParameter
        {
            public float SideGap;
            public float LaneGap;
            public float LineGap;
            public float WheelGap;
            public float MyLeaderTargetOffset;
            public float OpponentLeaderTargetOffset;
            public float LeaderTargetDistribution;
        }
        /// <summary>
        /// Elimination does not use the lane grid. CampDistance is the x distance of each camp's
        /// inner column from centre, SlotGap is both the column and row spacing, and
        /// EliminationSlots is how many slots get placed, 24 by default.
        /// </summary>
        [System.Serializable]
        public class EliminationParameter
        {
            public float CampDistance;
            public float SlotGap;
            public int EliminationSlots = 24;
        }

        #endregion

        #region Private Variables

        /// <summary>
        /// Working copies of the active mode's parameters, filled by AdjustCommonParameters and
        /// read by the grid, leader-target and card stack helpers; an Elimination setup leaves them
        /// as they were.
        /// </summary>
        private float sideGap;
        private float laneGap;
        private float lineGap;

        private float myLeaderTargetOffset;
        private float opponentLeaderTargetOffset;
        private float leaderTargetDistribution;
        private Vector2 cardStackOffset;

        [SerializeField, TabGroup("Standard")]
        private StandardParameter standardParameter;

        [SerializeField, TabGroup("Blitz")]
        private BlitzParameter blitzParameter;
        [SerializeField, TabGroup("Elimination")]
        private EliminationParameter eliminationParameter;

        #endregion
        #region Public Method
        /// <summary>
        /// Blitz is tested before Elimination, so a duel type reporting both is laid out as Blitz,
        /// and anything that is neither falls back to Standard.
        /// </summary>
        public void Initialize(PlayerNo myPlayerNo, DuelType duelType)
        {
            if (duelType.IsBlitzMode())
            {
                Initialize(BattlefieldType.Blitz, myPlayerNo);
            }
            else if (duelType.IsEliminationMode())
            {
                Initialize(BattlefieldType.Elimination, myPlayerNo);
            }
            else
            {
                Initialize(BattlefieldType.Standard, myPlayerNo);
            }
        }

        /// <summary>
        /// Each container needs at least Column children. Child idx gets the same centred x as lane
        /// idx of the slot grid, scaled by leaderTargetDistribution: a factor of 1 lines the
        /// targets up with the lanes, and smaller values pull them toward centre. The y offset goes
        /// on the container, not on the children.
        /// </summary>
        private void InitializeLeaderTargets(Transform myLeaderTargets, Transform opponentLeaderTargets)
        {
            myLeaderTargets.localPosition = new Vector3(0, myLeaderTargetOffset);
            for (var idx = 0; idx < EvtaRel.Duel.Battlefield.Column; idx++)
            {
                var target = myLeaderTargets.GetChild(idx);
                var widthOffset = idx * laneGap - (EvtaRel.Duel.Battlefield.Column - 1) * laneGap / 2f;
                target.localPosition = new Vector3(widthOffset * leaderTargetDistribution, 0);
            }

            opponentLeaderTargets.localPosition = new Vector3(0, opponentLeaderTargetOffset);
            for (var idx = 0; idx < EvtaRel.Duel.Battlefield.Column; idx++)
            {
                var target = opponentLeaderTargets.GetChild(idx);
                var widthOffset = idx * laneGap - (EvtaRel.Duel.Battlefield.Column - 1) * laneGap / 2f;
                target.localPosition = new Vector3(widthOffset * leaderTargetDistribution, 0);
            }
        }

        /// <summary>
        /// The opponent stack is the local stack's point reflection through the layer origin, so an
        /// offset of (4, -2) puts it at (-4, 2).
        /// </summary>
        private void InitializeCardstack(Transform myCardstack, Transform opponentCardstack)
        {
            myCardstack.localPosition = new Vector3(cardStackOffset.x, cardStackOffset.y);
            opponentCardstack.localPosition = -new Vector3(cardStackOffset.x, cardStackOffset.y);
        }
        
        /// <summary>
        /// AdjustCommonParameters must run before the mode setup because the helpers read the
        /// cached gap and offset fields. A value outside the three modes throws before any scene
        /// object is changed.
        /// </summary>
        public void Initialize(BattlefieldType battlefieldType, PlayerNo myPlayerNo)
        {
            AdjustCommonParameters(battlefieldType);
            switch (battlefieldType)
            {
                case BattlefieldType.Standard:
                    InitializeAsStandard(myPlayerNo);
                    break;
                case BattlefieldType.Blitz:
                    InitializeAsBlitz(myPlayerNo);
                    break;
                case BattlefieldType.Elimination:
                    InitializeAsElimination(myPlayerNo);
                    break;
                    
                default:
                    throw new System.ArgumentOutOfRangeException(nameof(battlefieldType), battlefieldType, null);
            }
        }

        private void InitializeAsStandard(PlayerNo myPlayerNo)
        {
            SetSlots(BattlefieldType.Standard);
            SetLeaders(true);
            SetCardStacks(true);
            SetPortals(false, myPlayerNo);
        }
        
        /// <summary>
        /// Blitz differs from Standard by turning off six grid slots and both card stacks, and by
        /// turning the portals on.
        /// </summary>
        private void InitializeAsBlitz(PlayerNo myPlayerNo)
        {
            SetSlots(BattlefieldType.Blitz);
            SetLeaders(true);
            SetCardStacks(false);
            SetPortals(true, myPlayerNo);
        }

        /// <summary>
        /// Elimination places slots by camp instead of by lane and hides the leader targets, card
        /// stacks and portals, so none of these paths reads the cached fields that this mode leaves
        /// untouched.
        /// </summary>
        private void InitializeAsElimination(PlayerNo myPlayerNo)
        {
            SetEliminationSlots();
            SetLeaders(false);
            SetCardStacks(false);
            SetPortals(false, myPlayerNo);
        }
        /// <summary>
        /// SlotLayer must contain both stack objects; their positions are recomputed only when the
        /// stacks are shown.
        /// </summary>
        private void SetCardStacks(bool isActive)
        {
            var mySlotLayer = transform.FindChildByName("SlotLayer");
            var myCardstack = mySlotLayer.FindChildByName("MyCardstack");
            var opponentCardstack = mySlotLayer.FindChildByName("OpponentCardstack");
            if (isActive)
            {
                myCardstack.SetActive(true);
                opponentCardstack.SetActive(true);
                InitializeCardstack(myCardstack, opponentCardstack);
            }
            else
            {
                myCardstack.SetActive(false);
                opponentCardstack.SetActive(false);
            }
        }

        private void SetLeaders(bool isActive)
        {
            var mySlotLayer = transform.FindChildByName("SlotLayer");
            var myLeaderTargets = mySlotLayer.FindChildByName("MyLeaderTargets");
            var opponentLeaderTargets = mySlotLayer.FindChildByName("OpponentLeaderTargets");
            if (isActive)
            {
                myLeaderTargets.SetActive(true);
                opponentLeaderTargets.SetActive(true);
                InitializeLeaderTargets(myLeaderTargets, opponentLeaderTargets);
            }
            else
            {
                myLeaderTargets.SetActive(false);
                opponentLeaderTargets.SetActive(false);
            }
        }
        /// <summary>
        /// Every Slot under SlotLayer is visited in order: the first Column × Row are activated and
        /// placed row by row, and the rest are deactivated. The Blitz branch then needs at least 12
        /// slots and switches off indexes 0–2 and 9–11 after they have been positioned.
        /// </summary>
        private void SetSlots(BattlefieldType battlefieldType)
        {
            var slotLayr = transform.FindChildByName("SlotLayer");
            var slotIndex = 0;

            var slots = slotLayr.FindChilds<Slot>();
            var totalSlots = EvtaRel.Duel.Battlefield.Column * EvtaRel.Duel.Battlefield.Row;
            for (var idx = 0; idx < slots.Count; idx++)
            {
                var slot = slots[idx];
                if (idx < totalSlots)
                {
                    slot.gameObject.SetActive(true);
                    var lane = slotIndex % EvtaRel.Duel.Battlefield.Column;
                    var line = slotIndex / EvtaRel.Duel.Battlefield.Column;
                    slot.transform.localPosition = GetSlotPosition(lane, line);
                    slotIndex++;
                }
                else
                {
                    slot.gameObject.SetActive(false);
                }
            }

            if (battlefieldType == BattlefieldType.Blitz)
            {
                var enabledSlot = new int[] {0, 1, 2, 9, 10, 11};
                foreach (var idx in enabledSlot)
                {
                    slots[idx].SetActive(false);
                }
            }
        }
        /// <summary>
        /// SlotLayer needs at least EliminationSlots Slot children or the indexing fails. Indexes
        /// 0–11 form the left camp and 12 onward the right, each laid out as columns of six.
        /// </summary>
        private void SetEliminationSlots()
        {
            var campDistance = eliminationParameter.CampDistance;
            var slotGap = eliminationParameter.SlotGap;
            var sloetNumber = eliminationParameter.EliminationSlots;
            
            var slotLayr = transform.FindChildByName("SlotLayer");
            var slots = slotLayr.FindChilds<Slot>();

            for (var idx = 0; idx < sloetNumber; idx++)
            {
                slots[idx].gameObject.SetActive(true);
                if (idx < 12)
                {
                    // With integer division, idx 0–5 gives 1 and idx 6–11 gives 0, so the first
                    // six slots sit one gap further out at -campDistance - slotGap and the next
                    // six sit at -campDistance.
                    var multiply = 1 - (idx / 6);
                    slots[idx].transform.SetLocalPositionX(-campDistance - (slotGap * multiply));
                }
                else
                {
                    // The right camp mirrors the left from the inside out: 12–17 give 0 (x =
                    // campDistance) and 18–23 give 1 (x = campDistance + slotGap).
                    var multiply = (idx - 12) / 6;
                    slots[idx].transform.SetLocalPositionX(campDistance + (slotGap * multiply));
                }
                // The row within a column is idx % 6, and values 0..5 map to y = 3, 2, 1, 0, -1,
                // -2 times slotGap, so each column runs top to bottom and is off centre by half a
                // gap.
                slots[idx].transform.SetLocalPositionY((idx % 6 - 3) * -slotGap);
            }
        }

        /// <summary>
        /// Turning off the whole layer hides both portals. When it is on, portal height always
        /// comes from blitzParameter.WheelGap, mirrored below and above centre. The local
        /// CardPortal is bound to myPlayerNo and the other one to the opposite player, with any
        /// value other than Player1 treated as Player2.
        /// </summary>
        private void SetPortals(bool isActive, PlayerNo myPlayerNo)
        {
            var portalLayer = transform.FindChildByName("CardPortalLayer");
            if (!isActive)
            {
                portalLayer.SetActive(false);
                return;
            }
            
            portalLayer.SetActive(true);
            
            var myPortal = portalLayer.FindChildByName("MyPortal");
            var oppPortal = portalLayer.FindChildByName("OppPortal");


            myPortal.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -blitzParameter.WheelGap);
            oppPortal.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, blitzParameter.WheelGap);

            if (myPlayerNo == PlayerNo.Player1)
            {
                myPortal.GetComponent<CardPortal>().SetPlayer(PlayerNo.Player1);
                oppPortal.GetComponent<CardPortal>().SetPlayer(PlayerNo.Player2);
            }
            else
            {
                myPortal.GetComponent<CardPortal>().SetPlayer(PlayerNo.Player2);
                oppPortal.GetComponent<CardPortal>().SetPlayer(PlayerNo.Player1);
            }
        }

        /// <summary>
        /// Only the chosen portal object changes, not the CardPortalLayer. After a non-Blitz setup
        /// the layer is inactive, so the portal stays invisible even when switched on.
        /// </summary>
        public void ShowPortal(bool isMine)
        {
            ChangePortalStatus(isMine, true);
        }

        public void HidePortal(bool isMine)
        {
            ChangePortalStatus(isMine, false);
        }

        private void ChangePortalStatus(bool isMine, bool isActive)
        {
            var portalLayer = transform.FindChildByName("CardPortalLayer");
            if (isMine)
            {
                var portal = portalLayer.FindChildByName("MyPortal");
                portal.SetActive(isActive);
            }
            else
            {
                var portal = portalLayer.FindChildByName("OppPortal");
                portal.SetActive(isActive);
            }
        }

        private Vector3 GetSlotPosition(int lane, int line)
        {
            var widthStart = lane * laneGap - (EvtaRel.Duel.Battlefield.Column - 1) * laneGap / 2f;
            var heightStart = ((EvtaRel.Duel.Battlefield.Row - 1)/2f - line) * lineGap;
            return new Vector3(widthStart, heightStart, 0);
        }
        #endregion

        #region Private Method
        /// <summary>
        /// Standard also sets cardStackOffset, Blitz does not, and Elimination has no case, so
        /// every field keeps its previous value.
        /// </summary>
        private void AdjustCommonParameters(BattlefieldType battlefieldType)
        {
            switch (battlefieldType)
            {
                case BattlefieldType.Standard:
                    sideGap = standardParameter.SideGap;
                    laneGap = standardParameter.LaneGap;
                    lineGap = standardParameter.LineGap;
                    myLeaderTargetOffset = standardParameter.MyLeaderTargetOffset;
                    opponentLeaderTargetOffset = standardParameter.OpponentLeaderTargetOffset;
                    leaderTargetDistribution = standardParameter.LeaderTargetDistribution;
                    cardStackOffset = standardParameter.CardstackOffset;
                    break;
                case BattlefieldType.Blitz:
                    sideGap = blitzParameter.SideGap;
                    laneGap = blitzParameter.LaneGap;
                    lineGap = blitzParameter.LineGap;
                    myLeaderTargetOffset = blitzParameter.MyLeaderTargetOffset;
                    opponentLeaderTargetOffset = blitzParameter.OpponentLeaderTargetOffset;
                    leaderTargetDistribution = blitzParameter.LeaderTargetDistribution;
                    break;
            }
        }
        #endregion
    }
}
