/*
 * Contract for an attachable card visual effect: its asset path, blend, offset, scale and active
 * state. The lowercase gameObject and transform members match Component's properties, so a
 * MonoBehaviour implements them by inheritance.
 */
using EvtaRel.Data;
using Sirenix.OdinInspector;
using UnityEngine;

public interface ICardViewFx
{
  string Path { get; set; }

  BlendMode BlendMode { get; set; }

  Vector3 Offset { get; set; }

  Vector2 Scale { get; set; }

  float Displacement { get; set; }

  bool IsAttached { get; set; }

  bool UseExtended { get; set; }

  bool IsDestroyable { get; }

  bool IsActive();

  void SetActive(bool value);

  GameObject gameObject { get; }

  Transform transform { get; }
}
