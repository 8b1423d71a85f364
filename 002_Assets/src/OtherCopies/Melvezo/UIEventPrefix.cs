/*
 * Supplies the event prefix: EventName when non-empty, otherwise the object's name.
 */
using UnityEngine;

namespace Melvezo
{
  [AddComponentMenu("SUF/UI/UIEventPrefix")]
  public partial class UIEventPrefix : MonoBehaviour
  {
    public string Prefix { get { return (!EventName.IsNullOrEmpty() ? EventName : name); } }
  }
}
