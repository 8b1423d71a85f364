/*
 * Sets up the duel board as a partial class, taking each mode's grid size from
 * BattlefieldConstant. A duel type is mapped to a mode, and AdjustCommonParameters caches that
 * mode's spacing. The setup helpers then place or hide the slots, leader targets, card stacks and
 * portal layer, all found by child name. SetSlots grows the Slot set by cloning the first slot and
 * destroys any surplus, so the hierarchy ends with exactly the mode's slot count. ShowPortal and
 * HidePortal toggle single portals afterward.
 */
using System;
using System.Linq;
using Melvezo;
using EvtaRel.Duel;
using UnityEngine;

namespace ClientMV.DuelScene
{
	public partial class Battlefield : MonoBehaviour
	{
		/// <summary>
		/// Blitz wins when a type reports both modes, and anything else becomes Standard.
		/// </summary>
		public void Initialize(EvtaRel.PlayerNo myPlayerNo, DuelType duelType)
		{
			if (duelType.IsBlitzMode())
				Initialize(BattlefieldType.Blitz, myPlayerNo);
			else if (duelType.IsEliminationMode())
				Initialize(BattlefieldType.Elimination, myPlayerNo);
			else
				Initialize(BattlefieldType.Standard, myPlayerNo);
		}

		/// <summary>
		/// 리더 타겟들을 초기화 합니다.
		/// </summary>
		void InitializeLeaderTargets(Transform myLeaderTargets, Transform opponentLeaderTargets)
		{
			// Each container needs at least StandardColumn children. Targets are centred on the
			// Standard column count and scaled by leaderTargetDistribution, even when the Blitz
			// gaps are cached.
			myLeaderTargets.localPosition = new Vector3(0, myLeaderTargetOffset);

			for (int i = 0; i < BattlefieldConstant.StandardColumn; i++)
			{
				var leaderTarget = myLeaderTargets.GetChild(i);
				float x = i * laneGap - (BattlefieldConstant.StandardColumn - 1) * laneGap / 2f;
				leaderTarget.localPosition = new Vector3(x * leaderTargetDistribution, 0);
			}

			opponentLeaderTargets.localPosition = new Vector3(0, opponentLeaderTargetOffset);

			for (int i = 0; i < BattlefieldConstant.StandardColumn; i++)
			{
				var leaderTarget = opponentLeaderTargets.GetChild(i);
				float x = i * laneGap - (BattlefieldConstant.StandardColumn - 1) * laneGap / 2f;
				leaderTarget.localPosition = new Vector3(x * leaderTargetDistribution, 0);
			}
		}

		/// <summary>
		/// The opponent stack sits at minus the local offset, a point reflection through the layer
		/// origin.
		/// </summary>
		void InitializeCardstack(Transform myCardstack, Transform opponentCardstack)
		{
			myCardstack.localPosition = new Vector3(cardStackOffset.x, cardStackOffset.y);
			opponentCardstack.localPosition = -new Vector3(cardStackOffset.x, cardStackOffset.y);
		}

		/// <summary>
		/// 필드를 초기화합니다.
		/// </summary>
		public void Initialize(BattlefieldType battlefieldType, EvtaRel.PlayerNo myPlayerNo)
		{
			// This must run first because the helpers below read the fields it fills; mode values
			// outside the three cases throw in the default branch.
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
					throw new ArgumentOutOfRangeException("battlefieldType", battlefieldType, null);
			}
		}

		/// <summary>
		/// Standard 구성으로 필드를 초기화합니다.
		/// 일반, 친선전
		/// </summary>
		void InitializeAsStandard(EvtaRel.PlayerNo myPlayerNo)
		{
			SetSlots(BattlefieldType.Standard);
			SetLeaders(true);
			SetCardStacks(true);
			SetPortals(false, myPlayerNo);
		}

		/// <summary>
		/// Blitz 구성으로 필드를 초기화 합니다.
		/// 번개전
		/// </summary>
		void InitializeAsBlitz(EvtaRel.PlayerNo myPlayerNo)
		{
			SetSlots(BattlefieldType.Blitz);
			SetLeaders(true);
			SetCardStacks(false);
			SetPortals(true, myPlayerNo);
		}

		/// <summary>
		/// Elimination 구성으로 필드를 초기화합니다.
		/// 진영전 랭크 경기입니다.
		/// </summary>
		void InitializeAsElimination(EvtaRel.PlayerNo myPlayerNo)
		{
			// AdjustCommonParameters has no Elimination case, but this path reads only
			// eliminationParameter, and only inside SetSlots.
			SetSlots(BattlefieldType.Elimination);
			SetLeaders(false);
			SetCardStacks(false);
			SetPortals(false, myPlayerNo);
		}

		void SetCardStacks(bool isActive)
		{
			var slotLayer = transform.FindChildByName("SlotLayer");
			var myCardstack = slotLayer.FindChildByName("MyCardstack");
			var opponentCardstack = slotLayer.FindChildByName("OpponentCardstack");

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

		void SetLeaders(bool isActive)
		{
			var slotLayer = transform.FindChildByName("SlotLayer");
			var myLeaderTargets = slotLayer.FindChildByName("MyLeaderTargets");
			var opponentLeaderTargets = slotLayer.FindChildByName("OpponentLeaderTargets");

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
		/// Each mode runs three steps: clone slots[0] under the same parent until the count is high
		/// enough, name, activate and place the first targetSlotCount slots, then destroy any
		/// beyond that. Cloning needs at least one existing slot.
		/// </summary>
		void SetSlots(BattlefieldType battlefieldType)
		{
			var slotLayer = transform.FindChildByName("SlotLayer");
			int slotIndex = 0;

			var slots = slotLayer.FindChilds<Slot>();

			switch (battlefieldType)
			{
				case BattlefieldType.Standard:
					{
						int targetSlotCount = BattlefieldConstant.StandardColumn * BattlefieldConstant.StandardRow;

						//필요한 슬롯이 부족하면 만듦
						if (slots.Count < targetSlotCount)
						{
							// slots.Count stays fixed until the re-query, so this loop creates
							// exactly the shortfall; 10 slots and a target of 18 make 8 clones.
							for (int i = 0; i < targetSlotCount - slots.Count; i++)
							{
								Instantiate(slots[0], slots[0].transform.parent);
							}

							// The list is re-queried so that it includes the clones before
							// placement.
							slots = slotLayer.FindChilds<Slot>();
						}

						for (int i = 0; i < slots.Count; i++)
						{
							var slot = slots[i];
							if (i < targetSlotCount)
							{
								//필요한 슬롯 사이즈 만큼 슬롯 배치하고 남는 슬롯은 삭제
								slot.gameObject.transform.name = string.Format("My Slot v3 ({0})", i);
								slot.gameObject.SetActive(true);
								int lane = slotIndex % BattlefieldConstant.StandardColumn;
								int line = slotIndex / BattlefieldConstant.StandardColumn;
								slot.transform.localPosition = GetSlotPosition(lane, line);
								slotIndex++;
							}
							else
							{
								// Destroy cannot be used outside play mode, so layout in the
								// editor needs DestroyImmediate. In play mode Destroy defers
								// removal to later in the frame, and the loop no longer touches
								// these objects.
								if (ApplicationEx.IsEditingMode)
									DestroyImmediate(slot.gameObject);
								else
									Destroy(slot.gameObject);
							}
						}

						break;
					}

				case BattlefieldType.Blitz:
					{
						//번개전은 2열부터 시작
						slotIndex = 3;

						int targetSlotCount = BattlefieldConstant.BlitzColumn * BattlefieldConstant.BlitzRow;

						//필요한 슬롯이 부족하면 만듦
						if (slots.Count < targetSlotCount)
						{
							for (int i = 0; i < targetSlotCount - slots.Count; i++)
							{
								Instantiate(slots[0], slots[0].transform.parent);
							}

							slots = slotLayer.FindChilds<Slot>();
						}

						for (int i = 0; i < slots.Count; i++)
						{
							var slot = slots[i];
							if (i < targetSlotCount)
							{
								//필요한 슬롯 사이즈 만큼 슬롯 배치하고 남는 슬롯은 삭제
								slot.gameObject.transform.name = string.Format("My Slot v3 ({0})", i);
								slot.gameObject.SetActive(true);
								int lane = slotIndex % BattlefieldConstant.BlitzColumn;
								int line = slotIndex / BattlefieldConstant.BlitzColumn;
								slot.transform.localPosition = GetSlotPosition(lane, line);
								slotIndex++;
							}
							else
							{
								if (ApplicationEx.IsEditingMode)
									DestroyImmediate(slot.gameObject);
								else
									Destroy(slot.gameObject);
							}
						}

						break;
					}

				case BattlefieldType.Elimination:
					{
						// Elimination slots are placed by camp instead of lane: indexes below 12
						// form the left camp and the rest the right, each in columns of six rows.
						int targetSlotCount = BattlefieldConstant.EliminationColumn * BattlefieldConstant.EliminationRow;

						//필요한 슬롯이 부족하면 만듦
						if (slots.Count < targetSlotCount)
						{
							for (int i = 0; i < targetSlotCount - slots.Count; i++)
							{
								Instantiate(slots[0], slots[0].transform.parent);
							}

							slots = slotLayer.FindChilds<Slot>();
						}

						float campDistance = eliminationParameter.CampDistance;
						float slotGap = eliminationParameter.SlotGap;

						for (int i = 0; i < slots.Count; i++)
						{
							var slot = slots[i];
							if (i < targetSlotCount)
							{
								//필요한 슬롯 사이즈 만큼 슬롯 배치하고 남는 슬롯은 삭제
								slot.gameObject.transform.name = string.Format("My Slot v3 ({0})", i);
								slot.gameObject.SetActive(true);

								if (i < 12)
								{
									// i / 6 is integer division, so 0–5 give x = -campDistance -
									// slotGap and 6–11 give -campDistance.
									var position = -campDistance - (slotGap) * (1 - i / 6);
									slot.transform.SetLocalPositionX(position);
								}
								else
								{
									// 12–17 give x = campDistance and 18–23 give campDistance +
									// slotGap.
									var position = campDistance + (slotGap) * ((i - 12) / 6);
									slot.transform.SetLocalPositionX(position);
								}

								// i % 6 of 0..5 yields y = 3, 2, 1, 0, -1, -2 times slotGap.
								var positionY = (i % 6 - 3) * -slotGap;
								slot.transform.SetLocalPositionY(positionY);
							}
							else
							{
								if (ApplicationEx.IsEditingMode)
									DestroyImmediate(slot.gameObject);
								else
									Destroy(slot.gameObject);
							}
						}

						break;
					}
			}
		}

		/// <summary>
		/// Portal offsets always use blitzParameter.WheelGap, mirrored around centre. While the
		/// layer is off, the portals keep whatever positions and owners they had.
		/// </summary>
		void SetPortals(bool isActive, EvtaRel.PlayerNo myPlayerNo)
		{
			var cardPortalLayer = transform.FindChildByName("CardPortalLayer");

			if (isActive == false)
			{
				cardPortalLayer.SetActive(false);
				return;
			}

			cardPortalLayer.SetActive(true);
			var myPortal = cardPortalLayer.FindChildByName("MyPortal");
			var oppPortal = cardPortalLayer.FindChildByName("OppPortal");

			myPortal.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -blitzParameter.WheelGap);
			oppPortal.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, blitzParameter.WheelGap);

			//전투중 포탈에서 교체로 사용할 카드의 정보를 관리
			if (myPlayerNo == EvtaRel.PlayerNo.Player1)
			{
				myPortal.GetComponent<CardPortal>().SetPlayer(EvtaRel.PlayerNo.Player1);
				oppPortal.GetComponent<CardPortal>().SetPlayer(EvtaRel.PlayerNo.Player2);
			}
			else
			{
				myPortal.GetComponent<CardPortal>().SetPlayer(EvtaRel.PlayerNo.Player2);
				oppPortal.GetComponent<CardPortal>().SetPlayer(EvtaRel.PlayerNo.Player1);
			}
		}

		/// <summary>
		/// Only the single portal object changes. If a non-Blitz setup left CardPortalLayer
		/// inactive, the portal remains invisible.
		/// </summary>
		public void ShowPortal(bool isMine)
		{
			ChangePortalStatus(isMine, true);
		}

		public void HidePortal(bool isMine)
		{
			ChangePortalStatus(isMine, false);
		}

		void ChangePortalStatus(bool isMine, bool isActive)
		{
			var cardPortalLayer = transform.FindChildByName("CardPortalLayer");

			if (isMine)
			{
				var myPortal = cardPortalLayer.FindChildByName("MyPortal");
				myPortal.SetActive(isActive);
			}
			else
			{
				var oppPortal = cardPortalLayer.FindChildByName("OppPortal");
				oppPortal.SetActive(isActive);
			}
		}

		Vector3 GetSlotPosition(int lane, int line)
		{
			return new Vector3(lane * laneGap - (BattlefieldConstant.StandardColumn - 1) * laneGap / 2f,
				((BattlefieldConstant.StandardRow - 1) / 2f - line) * lineGap, 0);
		}

		/// <summary>
		/// With no Elimination case, the fields keep the previous mode's values, and Blitz leaves
		/// cardStackOffset unchanged.
		/// </summary>
		void AdjustCommonParameters(BattlefieldType battlefieldType)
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

		[Serializable]
		public partial class StandardParameter
		{
		}

		[Serializable]
		public partial class BlitzParameter
		{
		}

		[Serializable]
		public partial class EliminationParameter
		{
			/// <summary>
			/// Gives EliminationSlots its default of 24 whenever the class is constructed. The
			/// Elimination slot count that SetSlots places here comes from BattlefieldConstant
			/// instead.
			/// </summary>
			public EliminationParameter()
			{
				EliminationSlots = 24;
			}
		}

	}
}
