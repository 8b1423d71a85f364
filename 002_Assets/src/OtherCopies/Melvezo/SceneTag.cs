/*
 * Keeps a collection of string tags for the active scene. The tags live on a SceneTag component of
 * a hidden root object found by name. Each static call searches the active scene's root objects
 * first and creates the object when none matches, so the tags belong to whichever scene is active.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Melvezo
{
  //-----------------------------------------------------------------------------
  public partial class SceneTag : MonoBehaviour
  {
    //-------------------------------------------------------------------------
    public static bool Add(string tag)
    {
      return GetSceneTagComponent().tags.Add(tag);
    }
    //-------------------------------------------------------------------------
    public static bool Remove(string tag)
    {
      return GetSceneTagComponent().tags.Remove(tag);
    }
    //-------------------------------------------------------------------------
    public static bool Contains(string tag)
    {
      return GetSceneTagComponent().tags.Contains(tag);
    }
    //-------------------------------------------------------------------------
    static SceneTag GetSceneTagComponent()
    {
      // The shared buffer is cleared and refilled on every call, which avoids allocating a new
      // list.
      gameObjBuffer.Clear();
      SceneManager.GetActiveScene().GetRootGameObjects(gameObjBuffer);
      foreach(var gameObj in gameObjBuffer)
      {
        if (gameObj.name == OBJ_NAME)
          return gameObj.GetComponent<SceneTag>();
      }

      var obj = new GameObject(OBJ_NAME);
      // HideAndDontSave keeps the holder out of the hierarchy and out of saved scene data.
      obj.hideFlags = HideFlags.HideAndDontSave;
      return obj.AddComponent<SceneTag>();
    }
    //-------------------------------------------------------------------------
    // 미리 캐싱해놓은 버퍼
    static List<GameObject> gameObjBuffer = new List<GameObject>();
  }
}
