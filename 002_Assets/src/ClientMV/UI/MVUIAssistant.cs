/*
 * Turns Unity pointer events on a UI object into dispatched assist messages (down, up, click,
 * enter, exit), each tagged with a text filter built from the object's event name or name and
 * optional hierarchy prefixes. Awake caches the optional Button and finds the nearest ancestor
 * component implementing IDispatcherHolder. It then builds the filter and picks that holder's
 * dispatcher or the global one. Each handler first checks IsActive. A pressed flag shared by down,
 * exit, enter and up makes a click fire only when the press is released over the object. Legacy
 * mode uses the full parent path as the filter and always uses the global dispatcher.
 */
using System.Text;

namespace ClientMV.UI
{
    using Sirenix.OdinInspector;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;
    using Melvezo;
    
    
    [AddComponentMenu("")]
    public partial class MVUIAssistant : MonoBehaviour,
        IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler
    {
        /// <summary>
        /// The non-legacy filter starts from eventName if set, else the object's name. When
        /// hierarchy prefixes are enabled, each UIEventPrefix found upward is passed to
        /// InsertHierarchyPrefix with a '/' separator.
        /// </summary>
        protected virtual string BuildMessageFilter()
        {
            if (UseLegacyMode) return BuildLegacyMessageFilter();
            
            var messageFilter = new StringBuilder();
            messageFilter.Append(eventName.IsNullOrEmpty() ? gameObject.name : eventName);

            if (UseHierarchyPrefix)
            {
                // Relies on localReceiver already being set, which is why Awake finds the receiver
                // before building the filter; without a receiver, null is passed to FindUpward.
                var localReceiverTransform = localReceiver != null ? localReceiver.transform : null;
                var crntTran = transform;
                while (true)
                {
                    var prefixComp = crntTran.FindUpward<UIEventPrefix>(localReceiverTransform);
                    if (prefixComp == null) break;

                    messageFilter.InsertHierarchyPrefix(prefixComp.Prefix, '/');

                    // The search continues from the component just found, so nested prefixes are
                    // added one after another, innermost first; the loop ends only when FindUpward
                    // returns null.
                    crntTran = prefixComp.transform;
                }
            }

            return messageFilter.ToString();
        }

        protected virtual GameObject GetGameObject()
        {
            return gameObject;
        }

        void Awake()
        {
            // Order matters: the Button must be cached before any handler calls IsActive, and the
            // local receiver must exist before the filter and dispatcher, which both read it.
            PrepareAuxComps();

            gameObj = GetGameObject();
            localReceiver = FindLocalReceiver();
            messageFilter = BuildMessageFilter();
            dispatcher = FindDispatcher();
        }

        private void Start()
        {
        }
        
        #region Handlers - Interface Implementation
        
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (!IsActive()) return;

            // OnPointerExit clears this flag and OnPointerEnter restores it only for the same
            // press, so dragging off and back still counts as a click.
            pressed = true;
            Dispatch(downMsg);
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            if (!IsActive()) return;
            
            // Click is sent before Up, and only when leaving the object has not cancelled the
            // press.
            if (pressed) Dispatch(clickedMsg);

            Dispatch(upMsg);

            pressed = false;
        }

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
            if (!IsActive()) return;
            
            // pointerPress is the object that received the current press, so re-entering during a
            // press that began here re-arms the click.
            if (eventData.pointerPress == gameObj) pressed = true;

            Dispatch(enterMsg);
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
            if (!IsActive()) return;
            
            pressed = false;
            Dispatch(exitMsg);
        }
        
        #endregion

        #region Public Method
        
        public void SetEventName(string eventName_)
        {
            eventName = eventName_;
            
            messageFilter = BuildMessageFilter();
        }

        public string GetEventName()
        {
            return eventName;
        }

        /// <summary>
        /// Rebuilds only the filter; the local receiver and dispatcher found in Awake are kept even
        /// if the hierarchy has changed.
        /// </summary>
        public void Refresh()
        {
            messageFilter = BuildMessageFilter();
        }
        
        #endregion

        #region Core
        
        private string BuildLegacyMessageFilter()
        {
            // A set eventName is used as is, with no path added.
            if (!eventName.IsNullOrEmpty()) return eventName;

            var messageFilter = new StringBuilder();
            messageFilter.Append(gameObject.name);
            
            // Every ancestor name up to the root goes through InsertHierarchyPrefix, nearest
            // parent first.
            var parTran = transform;
            while (parTran.parent != null)
            {
                var parName = parTran.parent.name;
                messageFilter.InsertHierarchyPrefix(parName, '/');
                
                parTran = parTran.parent;
            }
            
            return messageFilter.ToString();
        }
        
        private Dispatcher FindDispatcher()
        {
            if (UseLegacyMode) return GameSystem.Dispatcher;

            // The receiver was found by its IDispatcherHolder component, so this cast holds.
            return localReceiver != null ? (localReceiver as IDispatcherHolder).Dispatcher : GameSystem.Dispatcher;
        }

        private Component FindLocalReceiver()
        {
            var compList = new System.Collections.Generic.List<Component>();
            // The search starts at the parent, so a holder on this object itself is never chosen;
            // the first holder component on the nearest ancestor wins. One list is reused for
            // every level.
            var parTran = transform.parent;
            while (parTran != null)
            {
                compList.Clear();
                parTran.GetComponents(compList);

                foreach (var comp in compList)
                    if (comp is IDispatcherHolder) return comp;

                parTran = parTran.parent;
            }

            return null;
        }
        
        #endregion
        
        #region Message
        
        /// <summary>
        /// These message objects are static, so every assistant shares them; Dispatch fills their
        /// fields just before sending.
        /// </summary>
        static readonly MVUIMessage.AssistClick clickedMsg = new MVUIMessage.AssistClick();
        static readonly MVUIMessage.AssistEnter enterMsg = new MVUIMessage.AssistEnter();
        static readonly MVUIMessage.AssistExit exitMsg = new MVUIMessage.AssistExit();

        static readonly MVUIMessage.AssistDown downMsg = new MVUIMessage.AssistDown();
        static readonly MVUIMessage.AssistUp upMsg = new MVUIMessage.AssistUp();

        protected void Dispatch(MVUIMessage.MVUIMessageBase msg)
        {
            msg.GameObject = gameObj;
            msg.Filter = messageFilter;
            dispatcher.Dispatch(null, msg, messageFilter);
            // MVUIInputModule 은 필터 없이 받아 msg.Filter 로 MVUIClick 등을 다시 보냅니다
            dispatcher.Dispatch(null, msg, null);
            // Clears the object reference so the shared message does not keep this object
            // referenced between events; Filter keeps its last value.
            msg.GameObject = null;
        }
        #endregion
        
        #region Aux Function

        private void PrepareAuxComps()
        {
            button = GetComponent<Button>();
        }

        protected bool IsActive()
        {
            // With a Button, events count only while it is active, enabled and interactable;
            // otherwise the object just has to be active in the hierarchy.
            if (button != null) return button.isActiveAndEnabled && button.IsInteractable();
            return gameObject.activeInHierarchy;
        }
        
        #endregion

        #region Development Methods

        [Button(20)]
        public void PrintMessageFilter()
        {
            // Builds a fresh filter for inspection without replacing the cached one.
            Debug.Log("MessageFilter: " + BuildMessageFilter() +
                      "\nFullPath: " + transform.GetFullName());
        }

        [Button(20)]
        [ShowIf("UseLocalReceiver", true)]
        public void PrintLocalReceiver()
        {
            var localReceiverComp = FindLocalReceiver();
            if (localReceiverComp == null)
            {
                Debug.Log("No local receiver found.");
                return;
            }
                
            Debug.Log("LocalReceiver: " + localReceiverComp.transform.GetFullName());
        }
        #endregion
    }
}
