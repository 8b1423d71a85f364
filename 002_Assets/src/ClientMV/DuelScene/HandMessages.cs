/*
 * Declares data-only message and query types for the duel scene's hand, each deriving from
 * MessageBase, PresentationMessageBase or QueryBase and holding public fields with no methods.
 * Query types carry their request in plain fields, and three of them also mark one bool with
 * [QueryReply], keeping it apart from the request fields.
 */
using ClientMV.Presentation;
using Melvezo;
using UnityEngine;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// Unlike the three Disable messages below, InputLock derives from PresentationMessageBase
    /// rather than MessageBase.
    /// </summary>
    public class InputLock : PresentationMessageBase { public bool Value; }

    public class DisableReplace : MessageBase { public bool Value; }

    public class DisableSwap : MessageBase { public bool Value; }

    public class DisableMark : MessageBase { public bool Value; }

    public class UpdateSynergy : MessageBase
    {
        public int CardId;
        public bool HasSynergy;
        public string EmblemPath;
        public string Synergy;
        public bool IsMyTurnAndPhase;
    }

    /// <summary>
    /// Carries the HandCard object itself alongside scalar flags and counts, so the receiver gets a
    /// live reference rather than just an id.
    /// </summary>
    public class UpdateDisable : MessageBase
    {
        public bool IsForcedByScript;
        public bool IsBlockedByScript;
        public bool IsMyTurnAndPhase;
        public int ValidSlotCount;
        public HandCard Card;
        public float CurrentGlowTime;
        public bool IsAtBackcycle;
    }

    /// <summary>
    /// No fields, so the message type alone carries the meaning.
    /// </summary>
    public class PlayOutlineGlow : MessageBase
    {
        
    }

    public class UseCard : MessageBase
    {
        public int CardID;
    }
    
    public class RemoveCard : MessageBase
    {
        public int CardID;
        public bool IsDiscard;
        public bool IsMultiple;
    }
    
    public class HideMyHand : PresentationMessageBase
    {
        
    }
    
    public class ShowMyHand : PresentationMessageBase
    {
        
    }

    /// <summary>
    /// No field is marked with [QueryReply], so this query carries only the card id.
    /// </summary>
    public class ReplaceCardQuery : QueryBase
    {
        public int CardId;
    }

    public class ReleaseCard : MessageBase
    {
        public int CardId;
    }
    
    public class DiscardFailed : QueryBase
    {
        public int CardId;
    }
    
    public class RearrangeCards : MessageBase
    {
        
    }

    public class BlockAnotherAction : PresentationMessageBase
    {
        
    }

    public class PlayDisappearCard : PresentationMessageBase
    {
        public int CardId;
    }
    
    public class PlayReusableCard : PresentationMessageBase
    {
        public int CardId;
    }
    
    public class PlayReuseableCardPresentation : PresentationMessageBase
    {
        public Transform TargetTransform;
        /// <summary>
        /// Delegate that takes a GameObject; this type only carries it and never invokes it.
        /// </summary>
        public System.Action<GameObject> InitAction;
    }

    public class AskFlag : QueryBase
    {
        public EvtaRel.Duel.DuelFlag DuelFlag;
        /// <summary>
        /// Marked as the reply, which separates HasFlag from the DuelFlag request field.
        /// </summary>
        [QueryReply] public bool HasFlag;
    }

    public class AskPlayerFlag : QueryBase
    {
        public EvtaRel.Duel.PlayerFlag PlayerFlag;
        [QueryReply] public bool HasFlag;
    }

    public class AskPlayerSynergy : QueryBase
    {
        public string Synergy;
        [QueryReply] public bool HasSynergy;
    }
    
    public class SetNeutral : MessageBase
    {
        public int CardId;
    }

    public class DragByDetail : MessageBase
    {
        public GameObject GameObject;
    }
}
