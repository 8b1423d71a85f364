/*
 * Turns the device gyroscope on and off by reference counting. Callers hold either per-domain
 * tickets or direct Enable/Disable counts. After each change, UpdateGyroState switches the
 * hardware on if any count is positive and off otherwise. Validate lazily fills a zero count for
 * every domain value and empties the ticket list on first use, and OnRestartGame resets everything
 * and clears the flag so this happens again. The rotation helpers turn the gyro's rotation rate
 * into a rotation, optionally gated by a ticket.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Melvezo;
using ZenviRen;

namespace ClientMV
{
	public static class GyroscopeManager
	{
		// 자이로스코프 하드웨어 객체
		private static Gyroscope gyro;
		// 자이로스코프 구독 하고 있는 objects
		private static Dictionary<GyroscopeUseDomain, int> enableCounts = new Dictionary<GyroscopeUseDomain, int>();
		// 자이로스코프를 켜고 끄는데 사용할 현재 상황. 사용할 시나리오에서 자이로스코프를 바꿔줘여 한다.
		private static GyroscopeUseDomain currentDomain = GyroscopeUseDomain.DefaultGyro;
		// 자이로스코프를 사용하는 ticket의 queue
		private static List<GyroscopeTicket> ticketQueue = new List<GyroscopeTicket>();
		// 발행된 ticket들이 각자 가지는 ID
		private static int currentID = 0;
		// 관리자 Direct로 가지고 있는 on 개수.
		private static int directEnableCount = 0;
		// 초기화가 되었는가.
		private static bool isInitialized = false;

		public static bool Enabled
		{
			get
			{
				return gyro != null && gyro.enabled;
			}
			// Private setter does nothing until TurnOnGyroscope has assigned gyro.
			private set
			{
				if (gyro != null)
				{
					gyro.enabled = value;
				}
			}
		}

		public static GyroscopeUseDomain CurrentDomain
		{
			get
			{
				return currentDomain;
			}
		}

		public static bool Supported
		{
			get
			{
				return SystemInfo.supportsGyroscope;
			}
		}

		/// <summary>
		/// Changes only the default domain used by the parameterless IssueTicket; the state update
		/// that follows recomputes on/off from the current counts.
		/// </summary>
		public static void ChangeDomain(GyroscopeUseDomain domain)
		{
			if (currentDomain == domain)
			{
				return;
			}

			currentDomain = domain;
			UpdateGyroState();
		}

		private static void Validate()
		{
			if (!isInitialized)
			{
				ClearCounts();
				ClearTicketQueue();

				isInitialized = true;
			}
		}

		private static void ClearCounts()
		{
			var enums = (GyroscopeUseDomain[])System.Enum.GetValues(typeof(GyroscopeUseDomain));
			foreach (var domain in enums)
			{
				enableCounts[domain] = 0;
			}

			directEnableCount = 0;
		}

		private static void ClearTicketQueue()
		{
			foreach (var ticket in ticketQueue)
			{
				if (ticket.IsAvailable)
				{
					ticket.Discard();
				}
			}

			ticketQueue.Clear();
		}

		private static bool HasCount(GyroscopeUseDomain domain)
		{
			// Indexing needs the key that ClearCounts creates, so Validate must have run before
			// this is called.
			return enableCounts[domain] > 0;
		}

		private static void AddCount(GyroscopeUseDomain domain)
		{
			enableCounts[domain] = enableCounts[domain] + 1;
		}

		private static void ReduceCount(GyroscopeUseDomain domain)
		{
			// Clamped at zero, so extra reductions cannot drive a count negative.
			enableCounts[domain] = Mathf.Max(enableCounts[domain] - 1, 0);
		}


		private static bool HasAnyCount()
		{
			return (directEnableCount > 0) || enableCounts.Any(count => count.Value > 0);
		}

		public static GyroscopeTicket IssueTicket()
		{
			return IssueTicket(currentDomain);
		}

		public static GyroscopeTicket IssueTicket(GyroscopeUseDomain domain)
		{
			Validate();

			if (domain.IsAllowed())
			{
				AddCount(domain);

				UpdateGyroState();

				// The ID is pre-incremented, so the first ticket gets 1; currentID is not reset on
				// restart, so IDs keep rising.
				var ticket = new GyroscopeTicket(domain, ++currentID);
				ticketQueue.Add(ticket);

				return ticket;
			}

			// Domains that are not allowed get a default ticket with no count added and no ID
			// assigned.
			return new GyroscopeTicket();
		}

		public static void WithdrawTicket(GyroscopeTicket ticket)
		{
			Validate();

			if (ticket.IsAvailable)
			{
				ticket.Discard();
			}
			else
			{
				ticketQueue.Remove(t => t.ID == ticket.ID);
				ReduceCount(ticket.BelongedDomain);

				UpdateGyroState();
			}
		}

		private static void UpdateGyroState()
		{
			if (HasAnyCount())
			{
				TurnOnGyroscope();
			}
			else
			{
				TurnOffGyroScope();
			}
		}

		public static void Enable()
		{
			Validate();

			// On unsupported devices the direct count is left unchanged.
			if (SystemInfo.supportsGyroscope)
			{
				++directEnableCount;

				UpdateGyroState();
			}
		}

		public static void Disable(bool force = false)
		{
			Validate();

			// Forced disabling clears every count and ticket first; the decrement below then stays
			// at zero.
			if(force)
			{
				ForceDisable();
            }

			if (SystemInfo.supportsGyroscope)
			{
				directEnableCount = Mathf.Max(directEnableCount - 1, 0);

				UpdateGyroState();
			}
		}

		private static void ForceDisable()
		{
			ClearCounts();
			ClearTicketQueue();

			TurnOffGyroScope();
		}

		private static void TurnOnGyroscope()
		{
			// 자이로폰 단말에서 화면이 회전되었을 때 gyroscope 각도가 아주 이상해지는 경우가 있어 조치
			gyro = Input.gyro;

			Enabled = true;
		}

		private static void TurnOffGyroScope()
		{
			// Only an enabled gyro is switched off and the HoldCall message sent, so repeated
			// turn-offs dispatch nothing.
			if (gyro != null && gyro.enabled)
			{
				gyro.enabled = false;

				new DuelScene.GyroscopeCamera.HoldCall().Dispatch(null);
			}
		}

		private static Quaternion CalculateDamp(float dSpeed, Quaternion rotation, float hardMax, float max, float overMaxReturnSpeed, float returnSpeed)
		{
			float angle = 0;
			Vector3 axis = Vector3.zero;
			rotation.ToAngleAxis(out angle, out axis);

			float angleAbs = Mathf.Abs(angle);
			float sign = Mathf.Sign(angle);

			// Angles beyond hardMax snap to it. Between max and hardMax, the angle shrinks in
			// proportion to itself but never below max. Otherwise it shrinks by the returnSpeed
			// factor. For example, angle 8, dSpeed 0.1 and returnSpeed 0.5 gives 8 − 0.1·0.5·8 =
			// 7.6.
			if (angleAbs > hardMax)
			{
				angle = sign * hardMax;
			}
			else if (angleAbs > max)
			{
				angle += sign * (-dSpeed) * overMaxReturnSpeed * angleAbs;

				if (Mathf.Abs(angle) < max)
				{
					angle = sign * max;
				}
			}
			else
			{
				angle += sign * (-dSpeed) * returnSpeed * angleAbs;
			}

			return Quaternion.AngleAxis(angle, axis);
		}

		public static Quaternion CalculateRotation(float speed, Quaternion rotation)
		{
			if (gyro == null || Enabled == false)
			{
				return rotation;
			}

			// rotationRate is in radians per second, and 57.29578 (180/π) turns it into degrees.
			// For example, a rate of (0, 0.5, 0) with speed 0.1 applies Euler(0, 2.865, 0) on top
			// of the given rotation.
			return rotation * Quaternion.Euler((gyro.rotationRate * 57.29578f) * speed);
		}

		public static Quaternion CalculateRotation(float speed, Quaternion rotation, GyroscopeTicket ticket)
		{
			// The rotation passes through unchanged unless the ticket's domain still has a count
			// and the ticket is available.
			if (HasCount(ticket.BelongedDomain) == false || ticket.IsAvailable == false)
			{
				return rotation;
			}

			return CalculateRotation(speed, rotation);
		}

		public static System.Func<float, Quaternion, Quaternion> GetDampedRotationCalculator(float hardMax, float max, float overMaxReturnSpeed, float returnSpeed)
		{
			// Returns null until the gyroscope has been turned on at least once, because only
			// TurnOnGyroscope assigns gyro.
			if (gyro == null)
			{
				return null;
			}

			return (spd, rot) => CalculateDamp(spd, rot, hardMax, max, overMaxReturnSpeed, returnSpeed);
		}

		public static void OnRestartGame()
		{
			ClearCounts();
			ClearTicketQueue();
			ForceDisable();

			// Clearing the flag makes the next Validate repeat the full reset.
			isInitialized = false;
		}
	}
}
