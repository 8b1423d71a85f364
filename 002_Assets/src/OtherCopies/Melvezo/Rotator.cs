/*
 * Spins the object's local rotation every frame. Speed is Euler degrees per second scaled by
 * Time.deltaTime. Each frame reads the current angles, adds the step and writes them back.
 */
using UnityEngine;

namespace Melvezo
{
  //-----------------------------------------------------------------------------
  [AddComponentMenu("SUF/Rotator")]
  public partial class Rotator : MonoBehaviour
  {
    //---------------------------------------------------------------------
    private void Awake()
    {
      tr = GetComponent<Transform>();
    }
    //-------------------------------------------------------------------------
    private void Update()
    {
      var euler = tr.localRotation.eulerAngles;
      euler += Speed * Time.deltaTime;
      tr.localRotation = Quaternion.Euler(euler);
    }
  }
}
