/*
 * Routes NGUI widget events through one component on each GameObject. Each handler stores the
 * event type and its argument, then calls SendEvent. In send mode SendEvent invokes the method set
 * by Attach when the type passes the filter. Otherwise it appends the event to a static list
 * shared by all instances, which other code polls with IsEventStore and empties with
 * ClearEventStore. Attach hooks the widget's submit and change lists to the handlers by method
 * name.
 */
using UnityEngine;
using System.Collections.Generic;
public class UiEvent : MonoBehaviour
{
    /// <summary>
    /// One queued event, recorded by a component that is not in send mode.
    /// </summary>
    public class EventStore
    {
        public UiEvent    eventObject;
        public eEventType eventType;
    }
    public enum eEventType
    {
        All,

        PressUp,
        PressDn,
        Toggle,

        ChangeSlider,
        ChangeSelection,

        ChangeInput,
        SubmitInput,

    }
    public static UiEvent           Null            = new UiEvent();
    /// <summary>
    /// Shared by every UiEvent; it keeps growing until ClearEventStore is called.
    /// </summary>
    public static List<EventStore>  eventlists      = new List<EventStore>();

    public GameObject    TargetObject   { get; private set;  }
    public System.Action<UiEvent> EventMethod{ get; private set; }
    public eEventType    EventFilter{ get; private set;  }
    public int           IntArgument    { get; set;  }
    public float         FloatArgument  { get; private set;  }
    public string        StringArgument { get; private set;  }
    public bool          IsSendMsg      { get; set;  }
    public eEventType    EventType      { get; private set;  }



    /// <summary>
    /// NGUI sends OnPress to the pressed object, giving PressDn on press and PressUp on release.
    /// </summary>
    void OnPress(bool isPress) 
    {
        EventType = isPress ? eEventType.PressDn : eEventType.PressUp;
        SendEvent();
    }
    
    public void SubmitInput(UIInput inputComponent) 
    {
        EventType = eEventType.SubmitInput;
        StringArgument  = inputComponent.value;
        SendEvent();
    }

    public void ChangeInput(UIInput inputComponent) 
    {
        EventType = eEventType.ChangeInput;
        StringArgument  = inputComponent.value;
        SendEvent();
    }

    public void ChangeSlider(UISlider sliderCompont)
    {
        EventType = eEventType.ChangeSlider;
        FloatArgument   = sliderCompont.value;
        SendEvent();
    }

    public void OnToggle(UIToggle toggle)
    {
        // Stored as 1 for on and 0 for off, since the event carries only int, float and string
        // arguments.
        IntArgument     = (toggle.value != false) ? 1 : 0;
        EventType       = eEventType.Toggle;
        SendEvent();
    }

    public void OnValueChange(UIPopupList poplist) 
    { 
        StringArgument  = poplist.selection;
        EventType       = eEventType.ChangeSelection;
        SendEvent();
    }

    void SendEvent()
    {
        // A component that was never attached has no callback, so its events are queued instead of
        // invoked.
        if(!IsSendMsg)
        {
            eventlists.Add(new EventStore { eventObject = this, eventType = EventType });
            return;
        }

        // All lets every type through; otherwise only the single type given to Attach reaches the
        // callback.
        if (eEventType.All == EventFilter || EventType == EventFilter)
        {
            EventMethod(this);
        }
    }
    
    
    
    public static void ClearEventStore()
    {
        eventlists.Clear();    
    }

    public static bool IsEventStore(UiEvent eventObject, eEventType type)
    {
        return eventlists.Find(data => data.eventObject == eventObject && data.eventType == type ) != null;
    }

    public static bool IsEventStore(GameObject eventObject, eEventType type)
    {
        // Matches on the GameObject of the recording component rather than on the component
        // itself.
        return eventlists.Find(data => data.eventObject.gameObject == eventObject && data.eventType == type ) != null;
    }


    /// <summary>
    /// Reuses an existing UiEvent so each GameObject keeps one. A second Attach replaces method and
    /// filter but adds the widget delegates again. The typeof checks are exact, so a subclass of
    /// these widgets gets no delegate and reports only presses. Handler names are passed as
    /// strings, so renaming SubmitInput, ChangeInput, ChangeSlider, OnToggle or OnValueChange
    /// breaks the binding.
    /// </summary>
    public static UiEvent Attach<T>(T mono, System.Action<UiEvent> method, eEventType filter = eEventType.PressUp) where T : MonoBehaviour
    {
        UiEvent eventComponet = mono.gameObject.GetComponent<UiEvent>();
        if (eventComponet == null)
            eventComponet = mono.gameObject.AddComponent<UiEvent>();
        eventComponet.EventFilter = filter;
        eventComponet.TargetObject = mono.gameObject;
        eventComponet.EventMethod = method;
        eventComponet.IsSendMsg = true;

        if (typeof(T) == typeof(UIInput))
        {
            (mono as UIInput).onSubmit.Add(CreateEventDelegate<T>(eventComponet, "SubmitInput"));
            (mono as UIInput).onChange.Add(CreateEventDelegate<T>(eventComponet, "ChangeInput"));
        }
        if (typeof(T) == typeof(UISlider))
        {
            (mono as UISlider).onChange.Add(CreateEventDelegate<T>(eventComponet, "ChangeSlider"));
        }
        if (typeof(T) == typeof(UIToggle))
        {
            (mono as UIToggle).onChange.Add(CreateEventDelegate<T>(eventComponet, "OnToggle"));
        }
        if (typeof(T) == typeof(UIPopupList))
        {
            (mono as UIPopupList).onChange.Add(CreateEventDelegate<T>(eventComponet,"OnValueChange"));
        }
        return eventComponet;
    }
    

    /// <summary>
    /// mono is the UiEvent component, which sits on the widget's GameObject. GetComponent&lt;T&gt;
    /// therefore finds the widget, which becomes the single argument passed to the named handler.
    /// </summary>
    static EventDelegate CreateEventDelegate<T>(MonoBehaviour mono, string methodName) where T : MonoBehaviour
    {
        EventDelegate delegatorObject    = new EventDelegate(mono, methodName);    
        delegatorObject.parameters[0]     = new EventDelegate.Parameter();
        delegatorObject.parameters[0].obj = mono.gameObject.GetComponent<T>();
        delegatorObject.parameters[0].expectedType = typeof(T);
        return delegatorObject;
    }
}
