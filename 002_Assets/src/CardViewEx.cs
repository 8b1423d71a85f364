/*
 * Extension methods for card views: one toggles a layout card's rarity border and info group, and
 * a pair starts and stops a per-card coroutine that flips the card to its back side whenever its
 * face points away from a camera. Running flip chores are kept in a shared dictionary keyed by
 * card. EnableAutoFlip always cancels the card's earlier chore before adding a new one. A chore
 * removes its own entry when the card is destroyed or its camera is gone.
 */
using System.Collections;
using System.Collections.Generic;
using Melvezo;
using UnityEngine;

public static class CardViewEx
{
	public static void SetVisibleCardInfo(this CardView cardView, bool enable)
	{
		// Only layouts have the child hierarchy looked up below, so other card views log a warning
		// and are left unchanged.
		if (!(cardView is CardViewLayout))
		{
			Debug.LogWarning("SetVisibleCardInfo Not supported. This CardView is not a CardViewLayout.");
			return;
		}
		Transform transform = cardView.transform;
		Transform rarityBorder = transform.FindChildByPath("Groups/BackGroup/RarityBorder_Character");
		rarityBorder.SetActive(enable);
		Transform infoGroup = transform.FindChildByPath("Groups/InfoGroup");
		infoGroup.SetActive(enable);
	}

	public static void EnableAutoFlip(this CardView cardView, Camera targetCamera = null)
	{
		if (!cardView)
		{
			return;
		}
		// Cancelling any running chore first keeps the later Dictionary.Add from throwing on a
		// duplicate key.
		DisableAutoFlip(cardView);
		if (targetCamera == null)
		{
			// Without an explicit camera, the world camera of the root canvas above the card is
			// used; if there is none, the camera stays null and the chore's loop ends at once.
			Canvas componentInParent = cardView.transform.GetComponentInParent<Canvas>();
			if ((bool)componentInParent)
			{
				targetCamera = componentInParent.rootCanvas.worldCamera;
			}
		}
		cardViewFlipChores.Add(cardView, Chore.Execute(CardViewAutoFlipChore(cardView, targetCamera)));
	}

	public static void DisableAutoFlip(this CardView cardView)
	{
		if (cardViewFlipChores.ContainsKey(cardView))
		{
			cardViewFlipChores[cardView].Cancel();
			cardViewFlipChores.Remove(cardView);
		}
	}

	private static IEnumerator CardViewAutoFlipChore(CardView cardView, Camera targetCamera)
	{
		RectTransform rectTransform = (RectTransform)cardView.transform;
		Vector3[] corners = new Vector3[4];
		CardViewImage iCardViewPart = cardView as CardViewImage;
		while (!cardView.IsDestroyed() && (bool)targetCamera)
		{
			rectTransform.GetWorldCorners(corners);
			// GetWorldCorners fills bottom-left, top-left, top-right, bottom-right, so v is the up
			// edge and v2 the diagonal, and their cross product is the face normal. Unrotated
			// facing +Z: (0,1,0)x(1,1,0) = (0,0,-1), whose dot with forward (0,0,1) is -1, so the
			// front shows; turned 180 degrees about Y the diagonal becomes (-1,1,0), the normal
			// (0,0,1), the dot +1, and the back shows.
			Vector3 v = corners[1] - corners[0];
			Vector3 v2 = corners[2] - corners[0];
			Vector3 cross = Vector3.Cross(v, v2);
			if (Vector3.Dot(targetCamera.transform.forward, cross) > 0f)
			{
				if (!cardView.IsBackSide)
				{
					cardView.IsBackSide = true;
				}
			}
			else if (cardView.IsBackSide)
			{
				cardView.IsBackSide = false;
			}
			// Only image card views have an ability tag, and it stays visible only while the front
			// side shows.
			if (iCardViewPart != null)
			{
				iCardViewPart.SetEnableAbilityTag(!cardView.IsBackSide);
			}
			yield return WaitFor.Update();
		}
		cardViewFlipChores.Remove(cardView);
	}

	private static Dictionary<CardView, Chore> cardViewFlipChores = new Dictionary<CardView, Chore>();
}
