/*
 * Raises a UnityEvent when this transform changes, when its rect is resized, or when the component
 * is enabled. Other code can trigger that event by transform through a static registry. Each
 * enabled instance registers its DispatchChanged in a static dictionary keyed by its transform.
 * The static method and the extension look that dictionary up.
 */
using System;
using System.Collections.Generic;
using Melvezo;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// 변경사항을 받을 필요가 없는 트랜스폼이라면 hasChanged 기본값 비활성화
/// 만약 프리팹에서 remove connection -> add componet 하면 켜질 수 있음
/// </summary>
[ExecuteInEditMode]
public class TransformAssistant : UIBehaviour
{
	[Serializable]
	public class RectTransformChangedEvent : UnityEvent<Transform>
	{
	}
	#region Fields

	private static Dictionary<Transform, Action> listeners = new Dictionary<Transform, Action>();

	private bool isDispatching;
	[SerializeField]
	private RectTransformChangedEvent transformChanged = new RectTransformChangedEvent();

	#endregion

	#region Properties

	public RectTransformChangedEvent TransformChanged => transformChanged;

	#endregion

	#region Methods

	protected override void OnEnable()
	{
		base.OnEnable();
		DispatchChanged();
		AddListener(transform, DispatchChanged);
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		RemoveListener(transform, DispatchChanged);
	}

	[UnityHandler]
	private void LateUpdate()
	{
		if (transform.hasChanged)
		{
			DispatchChanged();
		}
	}

	protected override void OnRectTransformDimensionsChange()
	{
		base.OnRectTransformDimensionsChange();

		DispatchChanged();
	}

	public static void DispatchChanged(Transform transform)
	{
		if (transform == null) return;
		if (!listeners.ContainsKey(transform)) return;
		// RemoveListener can leave a key holding a null delegate. This null check and the += in
		// AddListener both tolerate that.
		listeners[transform]?.Invoke();
	}

	public static void AddListener(Transform target, Action action)
	{
		if (!listeners.ContainsKey(target))
		{
			listeners.Add(target, action);

			return;
		}

		listeners[target] += action;
	}

	public static void RemoveListener(Transform target, Action action)
	{
		if (!listeners.ContainsKey(target)) return;
		listeners[target] -= action;
	}

	private void DispatchChanged()
	{
		// Re-entrant calls from a listener are logged and dropped instead of recursing.
		if (isDispatching)
		{
			Debug.LogWarning("Already dispatching... Infinite loop?");

			return;
		}

		isDispatching = true;
		TransformChanged.Invoke(transform);
		// The flag is cleared after the listeners run, so transform changes they make during the
		// invoke are not dispatched again in the next LateUpdate.
		transform.hasChanged = false;
		isDispatching = false;
	}

	#endregion
}

public static class TransformAssistantEx
{
	#region Methods

	public static void DispatchChanged(this Transform transform)
	{
		TransformAssistant.DispatchChanged(transform);
	}

	#endregion
}
