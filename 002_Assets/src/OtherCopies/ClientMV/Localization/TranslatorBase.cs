/*
 * Exposes the GameObject's GetHierarchyName(true) result as HierarchyName.
 */
using IxmeZa;
using UnityEngine;

namespace ClientMV.Localization
{
    [AddComponentMenu("")]
    public class TranslatorBase: MonoBehaviour
    {
        public string HierarchyName => this.gameObject.GetHierarchyName(true);
    }
}
