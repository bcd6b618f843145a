/*
 * Named event component that keeps a list of EventListener references and, on Trigger, notifies
 * each with a Context before raising the C# OnTrigger event. Listeners pass through getRef first,
 * so registering, removing and notifying all work on that resolved reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RTEvent : RTComponent
{
    public string eventName;

    public List<EventListener> listeners;

    public event System.EventHandler OnTrigger;

    protected override void Init()
    {
        base.Init();

        if (listeners == null)
            listeners = new List<EventListener>();
    }
	

    public void RegisterListener(EventListener listener)
    {
        EventListener listenerRef = listener.getRef<EventListener>( );
        // The Contains check keeps each reference in the list once, so registering twice still
        // notifies once.
        if (!listeners.Contains(listenerRef)) {
            listeners.Add(listenerRef);
        }
    }

    public void UnregisterListener(EventListener listener)
    {
        EventListener listenerRef = listener.getRef<EventListener>( );
        if (listeners.Contains(listenerRef)) {
            listeners.Remove(listenerRef);
        }
    }

    public void Trigger(Context context)
    {
        // A null context skips both the listeners and the OnTrigger event.
        if (listeners == null || context == null) return;
		
        foreach (EventListener listener in listeners)
        {
            if (listener)
                listener.getRef<EventListener>( ).EventTriggered(context);
        }

        if (OnTrigger != null)
            OnTrigger(this, EventArgs.Empty);
    }

}
