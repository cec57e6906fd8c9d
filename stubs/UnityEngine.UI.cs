// Stand-in for Unity's UI (UnityEngine.UI) and event system (UnityEngine.EventSystems): texts, images
// and buttons hold what they would draw; a pointer click on a button or an event trigger runs its
// listeners. Nothing is drawn: the host prints the texts and sprite names instead.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
    }

    public class Text : Graphic
    {
        [SerializeField] string m_Text = string.Empty;

        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;

        // The image would take its sprite's pixel size; there are no pixels here.
        public void SetNativeSize()
        {
        }
    }

    public class Button : MonoBehaviour, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled) onClick.Invoke();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }
    }

    public enum EventTriggerType
    {
        PointerEnter,
        PointerExit,
        PointerDown,
        PointerUp,
        PointerClick
    }

    public class EventTrigger : MonoBehaviour, IPointerClickHandler
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData>
        {
        }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        [SerializeField] List<Entry> m_Delegates = new List<Entry>();

        public List<Entry> triggers
        {
            get { return m_Delegates; }
            set { m_Delegates = value; }
        }

        // The event system sends events only to active and enabled components.
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!isActiveAndEnabled) return;
            foreach (Entry entry in m_Delegates.ToArray())
                if (entry.eventID == EventTriggerType.PointerClick) entry.callback.Invoke(eventData);
        }
    }
}
