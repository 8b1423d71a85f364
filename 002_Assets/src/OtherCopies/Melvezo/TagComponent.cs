/*
 * Attaches an arbitrary object to a GameObject through a TagComponent. The component is added on
 * first set, and later sets overwrite its value. GetTag returns null when no component exists, so
 * a stored null cannot be told apart from no tag.
 */
using UnityEngine;

namespace Melvezo
{
  //-----------------------------------------------------------------------------
  [AddComponentMenu("SUF/View/TagComponent")]
  public partial class TagComponent : MonoBehaviour
  {
    //-----------------------------------------------------------------------------
    // 게임오브젝트에 임의의 태그를 설정한다.
    public static void SetTag(GameObject gameObj, object tag)
    {
      SetTag(gameObj.transform, tag);
    }
    //-----------------------------------------------------------------------------
    // 게임오브젝트에 임의의 태그를 설정한다.
    public static void SetTag(Transform tr, object tag)
    {
      var component = tr.GetComponent<TagComponent>();
      // At most one component is added, and it is reused on later calls.
      if (component == null)
        component = tr.gameObject.AddComponent<TagComponent>();
      component.Tag = tag;
    }
    //-----------------------------------------------------------------------------
    // 게임오브젝트에 설정된 태그를 구한다.
    public static object GetTag(GameObject gameObj)
    {
      return GetTag(gameObj.transform);
    }
    //-----------------------------------------------------------------------------
    // 게임오브젝트에 설정된 태그를 구한다.
    public static object GetTag(Transform tr)
    {
      var component = tr.GetComponent<TagComponent>();
      if (component == null)
        return null;
      return component.Tag;
    }
  }
}
