using UnityEngine;

namespace ClientMV.Presentation
{
    ///<summary>
    /// Duel.cs 의 ChangeActingPower()의 message
    ///</summary>
    public class SetActingPowerMessage : PlayerMessageBase
    {
        /// <summary>
        /// Applied for the player set in the base message.
        /// </summary>
        public int Count;
        public bool EnableButton;
    }
}
