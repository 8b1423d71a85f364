/*
 * Base MonoBehaviour for translators, exposing the GameObject's GetHierarchyName(true) result,
 * which MakeLocalizationKey puts into its keys.
 */
using IxmeZa;
using Melvezo;
using UnityEngine;

namespace ClientMV.Localization
{
    [AddComponentMenu("")]
    public class TranslatorBase : MonoBehaviour
    {
        #region Properties

        public string HierarchyName
        {
            get
            {
                return gameObject.GetHierarchyName(true);
            }
        }

        #endregion
    }
}
