/*
 * Defines the messages PresentationHandlingModule consumes. Each Show message carries two
 * callbacks: OnComplete, which the module passes to the presentation or wraps, and MustComplete,
 * which is also invoked for queued messages dropped on a scene transition.
 */
using System;
using System.Collections.Generic;
using ClientMV.UI.Shop;
using Melvezo;
using UnityEngine;

namespace ClientMV.Presentation
{
    public abstract class ShowPresentation : MessageBase
    {
        public Action OnComplete;
        public Action MustComplete;
    }
    
    public class ShowLeaderGet : ShowPresentation
    {
        public string LeaderName;
    }

    public class ShowCardLevelUp : ShowPresentation
    {
        public string CardName;
        public int BeforeLevel;
        public int AfterLevel;
        public int BeforeUserLevel;
        public int BeforeUserValue;
        public int RewardExp;
    }
    
    public class ShowCardGet : ShowPresentation
    {
        public string CardName;
    }
    
    public class ShowRandomBox : ShowPresentation
    {
        public List<string> CardNames;
        public RandomBoxCardPackData CardPackData;
        public bool SkipIntro;
    }

    public class ShowSimpleFadeOut : ShowPresentation
    {
        public float Duration;
        public bool DeactivateOnEnd;
    }

    public class PresentationEnd : MessageBase
    {
        public Action MustComplete;
    }
    
    public class PreparePrefabOnRoot : MessageBase
    {
        public string PrefabPath;
        public string Name;
        /// <summary>
        /// When set, a component of this type is added to the prepared object, which is then left
        /// inactive.
        /// </summary>
        public Type PresentationType;
    }
}
