/*
 * Contract for changing a page plane in place through a ref argument.
 */
using ClientMV.Presentation;
using Silvervine.Client.NET;
using Spine.Unity;
using UnityEngine;

namespace ClientMV.Cutscene
{
  public interface PagePlaneModifier
  {
    void Modify(ref PagePlane plane);
  }
}
