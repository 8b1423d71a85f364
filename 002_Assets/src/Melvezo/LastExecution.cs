/*
 * Runs the closing half of each frame for GameSystem, as the counterpart of InitialExecution. It
 * ends the fixed step, runs the last per-frame update, and runs the late update and the end of the
 * frame. After rendering, a coroutine reports the displayed frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Melvezo
{
  //---------------------------------------------------------------------------
  [AddComponentMenu("SUF/LastExecution")]
  public class LastExecution : MonoBehaviour
  {
    //-------------------------------------------------------------------------
    private void Awake()
    {
      StartCoroutine(ExecutionInEndOfFrame());
    }

    //-------------------------------------------------------------------------
    // 시뮬레이션에서 사용
    private void FixedUpdate()
    {
      GameSystem.EndFixedUpdate();
    }

    //-------------------------------------------------------------------------
    // 입출력에서 사용
    private void Update()
    {
      GameSystem.LastUpdate();
    }

    //-------------------------------------------------------------------------
    // 입출력 해제에 사용
    private void LateUpdate()
    {
      GameSystem.LateUpdate();
      // The frame is closed only after the late-update work in the same call.
      GameSystem.EndFrame();
    }

    //-------------------------------------------------------------------------
    IEnumerator ExecutionInEndOfFrame()
    {
      // One WaitForEndOfFrame instance is reused on every loop, so no new object is allocated each
      // frame.
      var endOfFrame = new WaitForEndOfFrame();
      // Loops until Unity stops the coroutine, for example when the object is destroyed or
      // deactivated.
      while (true)
      {
        yield return endOfFrame;
        GameSystem.OnDisplaying();
      }
    }
  }
}
