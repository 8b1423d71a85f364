/*
 * An inspector-editable component holding a list of module names and a flag for printing load
 * time.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Melvezo
{
  [AddComponentMenu("SUF/EditorModuleComponent")]
  public class EditorModuleComponent : MonoBehaviour
  {
    public List<string> ModuleNames;
    public bool PrintLoadTime;
  }
}
