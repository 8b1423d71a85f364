/*
 * Lets code attach click callbacks to a background object through its EventTrigger. A
 * RaycastTarget is added when the object has no Graphic.
 */
using Melvezo;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace ClientMV.UI
{
    [RequireComponent(typeof(EventTrigger))]
    public class BackgroundTrigger : UIBehaviour
    {
        private EventTrigger eventTrigger;

        protected override void Awake()
        {
            base.Awake();

            if (GetComponent<UnityEngine.UI.Graphic>() == null)
            {
                gameObject.AddComponent<RaycastTarget>();
            }

            eventTrigger = GetComponent<EventTrigger>();
        }

        public void AddListener(System.Action onClick)
        {
            // Fetched here as well, so AddListener and Clear work even when called before Awake.
            if (eventTrigger == null)
            {
                eventTrigger = GetComponent<EventTrigger>();
            }
            // Each call adds a separate PointerClick entry, so callbacks accumulate until Clear
            // removes them all.
            var entry = new EventTrigger.Entry();
            entry.eventID = EventTriggerType.PointerClick;
            entry.callback.AddListener((data) =>
            {
                onClick();
            });
            eventTrigger.triggers.Add(entry);
        }

        public void Clear()
        {
            if (eventTrigger == null)
            {
                eventTrigger = GetComponent<EventTrigger>();
            }
            eventTrigger.triggers.Clear();
        }

        public void SetTriggerActive(bool active)
        {
            // Relies on eventTrigger having been fetched already by Awake, AddListener or Clear.
            eventTrigger.enabled = active;
        }
    }
}
