/*
 * Contract for a popup.
 */
using UnityEngine;

namespace ClientMV.UI
{
    public interface IPopup
    {
        /// <summary>
        /// Gives callers the popup's GameObject, so they can act on it in the scene.
        /// </summary>
        GameObject GameObject { get; }
        bool UseBackButton { get; }
        bool IsSytemPopup { get; set; }

        /// <summary>
        /// Called with a ClosePopupRequest; Close and QuickClose are the two direct ways to shut
        /// it.
        /// </summary>
        void OnHandler(ClosePopupRequest msg);
        void Close();
        void QuickClose();
    }
}
