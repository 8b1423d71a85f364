/*
 * Variant of CaptainMarvelCombatLeaderShot whose projectile step sends two
 * CaptainMarvelSHIELDCombatLeaderMessage entries at the same fire time, one built from the
 * "RightPivot" prefab and one from "LeftPivot", both aimed at the defender's center. Everything
 * else comes from the base constructor.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene
{
	public class CaptainMarvelSHIELDCombatLeaderMessage : PresentationMessageBase
	{
		public Slot From;
		public CombatPresentationData Data;
		public Vector3 TargetPosition;
		/// <summary>
		/// The pivot prefab that tells the two messages sent per shot apart.
		/// </summary>
		public TriggerPrefab Pivot;
	}

	public class CaptianMarvelSHIELDCombatLeaderShot : CaptainMarvelCombatLeaderShot
	{
		public CaptianMarvelSHIELDCombatLeaderShot(CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender)
			: base(data, attacker, defender)
		{
		}

		protected override void CreateProjectileMessage(float startTime)
		{
			messages.Add(startTime, new CaptainMarvelSHIELDCombatLeaderMessage
			{
				From = Attacker.GetSlot(),
				Data = this.Data,
				Pivot = this.Data.Prefab["RightPivot"],
				TargetPosition = Defender.GetCenterPosition()
			});

			messages.Add(startTime, new CaptainMarvelSHIELDCombatLeaderMessage
			{
				From = Attacker.GetSlot(),
				Data = this.Data,
				Pivot = this.Data.Prefab["LeftPivot"],
				TargetPosition = Defender.GetCenterPosition()
			});
		}
	}
}
