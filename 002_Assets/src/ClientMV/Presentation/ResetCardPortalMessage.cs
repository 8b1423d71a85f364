using System.Collections.Generic;
using EvtaRel;

namespace ClientMV.Presentation
{
    /// <summary>
    /// 카드 포탈 리셋
    /// </summary>
    public class ResetCardPortalMessage : PlayerMessageBase
    {
        /// <summary>
        /// Deck is held by reference and may be null.
        /// </summary>
        public List<CardInfo> Deck;
    }
}
