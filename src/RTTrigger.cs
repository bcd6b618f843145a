/*
 * Runs a batch of Command components: Execute copies them into a new list, fills a Context with
 * this trigger and the event, and hands both to a newly added CommandsExecutor. While that
 * executor is busy, waitingForExecutor stays true and the trigger sits in the static
 * parallelExecutedTriggers; Act clears both once the executor is gone or idle, and ForceFinish
 * clears them at once and stops it. Calls are gated by allowConcurrentExecutions and
 * triggerInterval, and each accepted call ends by firing the OnTrigger RTEvent.
 */
using UnityEngine;
using System.Collections.Generic;


public class RTTrigger : RTComponent
{
    public bool allowConcurrentExecutions;

    /// <summary>
    /// Collected once by Enable in play mode and sorted by Command's own ordering; while still
    /// null, Execute passes an empty batch.
    /// </summary>
    protected Command[] commands;

    protected CommandsExecutor executor;
    bool waitingForExecutor;

    [System.NonSerialized]
    public RTEvent OnTrigger;

    public float triggerInterval;
    [System.NonSerialized]
    private float lastTriggerTime = float.NegativeInfinity;

    List<RTEvent> events = new List<RTEvent>();


    /// <summary>
    /// Shared by every trigger: holds each trigger whose executor may still be running; CleanUp
    /// empties it for all of them.
    /// </summary>
    public static List<RTTrigger> parallelExecutedTriggers = new List<RTTrigger>();

    protected override void Init()
    {

        base.Init();
		
        OnTrigger = NeedEvent("OnTrigger");
    }

    /// <summary>
    /// Returns the first RTEvent on this object with a matching eventName, or adds a new one, so
    /// triggers on one object that ask for the same name share one event.
    /// </summary>
    public RTEvent NeedEvent(string newEventName)
    {
        foreach (RTEvent rtevent in gameObject.GetComponents<RTEvent>())
		{
            if (rtevent.eventName.Equals(newEventName))
                return rtevent;
			
		}
        return RegisterEvent(newEventName);
    }

    protected RTEvent RegisterEvent(string newEventName)
    {
        RTEvent newEvent = gameObject.AddComponent<RTEvent>();
        newEvent.eventName = newEventName;
        return RegisterEvent(newEvent);
    }

    protected RTEvent RegisterEvent(RTEvent newEvent)
    {
        events.Add(newEvent);

        return newEvent;
    }

  protected override void Enable()
    {
        base.Enable();

        // Commands are gathered only in play mode and only once; later enables reuse the same
        // array.
        if (!Application.isPlaying)
            return;

        if (commands == null)
        {
            commands = this.FindChildren<Command>( );
            System.Array.Sort(commands);
        }
    }

    public void Execute()
    {
        Execute(OnTrigger, new Context());
    }

    public void Execute(RTEvent evnt)
    {
        Execute(evnt, new Context());
    }

    public void Execute(RTEvent evnt, Context context)
    {
        EnsureInitialized( );

        // Without concurrency, a call made while the previous batch is still pending is dropped.
        if (!allowConcurrentExecutions && IsExecuting())
            return;

        // e.g. triggerInterval 2 and a last trigger at time 5 drop calls before time 7; 0 turns
        // the check off, and dropped calls leave lastTriggerTime unchanged.
        if (triggerInterval != 0 && Time.time < lastTriggerTime + triggerInterval)
            return;

        lastTriggerTime = Time.time;

        List<Command> newCommands = new List<Command>();
        if (commands != null) {
            foreach (Command command in commands) {
                newCommands.Add( command.getRef<Command>( ) );
            }
        }

        if (context == null)
            context = new Context();

        // These keys are written into the caller's Context, replacing any Trigger, Event or
        // EventName entries already there.
        context["Trigger"] = this;

        if (evnt)
        {
            context["Event"] = evnt;
            context["EventName"] = evnt.eventName;
        }

        // The Contains check keeps one entry per trigger even when executions overlap.
        if (!parallelExecutedTriggers.Contains(this))
            parallelExecutedTriggers.Add(this);		
        waitingForExecutor = true;

        if (debugBase.debug)
            print("Adding Executor " + waitingForExecutor);

        // A new CommandsExecutor component is added on every call, and the executor field keeps
        // only the latest one.
        executor = gameObject.AddComponent<CommandsExecutor>();
       executor.ExecuteCommands(newCommands, context, true);

       // If the executor is already gone or not executing when ExecuteCommands returns, the
       // trigger is released here instead of waiting for Act.
       if (waitingForExecutor)
       {
           if (!executor || !executor.executing)
           {
               waitingForExecutor = false;

               while (parallelExecutedTriggers.Contains(this))
                   parallelExecutedTriggers.Remove(this);
           }
           
       }
        if (debugBase.debug)
            print("is Executor " + waitingForExecutor);

        // Fires with the same context once the commands have been handed over, whether or not they
        // have finished.
        if (OnTrigger)
            OnTrigger.Trigger(context);
    }

    protected override void Act()
    {
        base.Act();

        // Polled each Act: once the executor is destroyed or not executing, the trigger leaves the
        // shared list and can run again.
        if (waitingForExecutor)
        {
            if (!executor || !executor.executing)
            {
                waitingForExecutor = false;
                while (parallelExecutedTriggers.Contains(this))
                    parallelExecutedTriggers.Remove(this);

                if (debugBase.debug)
                    print("acting Trigger " + waitingForExecutor);
            }
        }
    }

    public bool IsExecuting()
    {
        return waitingForExecutor;
    }

    protected override bool DisableAllowed()
    {
        // Disabling is refused while a batch is pending.
        return !waitingForExecutor;
    }

    /// <summary>
    /// Releases the trigger at once and stops the latest executor if it still exists.
    /// </summary>
    public void ForceFinish(bool successful = true)
    {
        while (parallelExecutedTriggers.Contains(this))
            parallelExecutedTriggers.Remove(this);
        waitingForExecutor = false;

        if (executor)
            executor.Stop();
    }

    public static void CleanUp()
    {
        parallelExecutedTriggers.Clear();
    }
}
