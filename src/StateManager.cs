/*
 * Keeps a stack of child State objects in which only the top state's GameObject is active. Init
 * deactivates every child state, then enters startState if one is set. Entering deactivates the
 * current top, then pushes and activates the new state. Leaving pops the top and reactivates the
 * state below, so ChangeState swaps the top while older entries stay stacked.
 */
using System.Collections.Generic;
using UnityEngine;

public class State : RTComponent { }

sealed class StateManager : RTComponent
{       
    public State startState;
    private Stack<State> currentStates = new Stack<State>();
    
    protected override void Init()     
    {
        State[] allStates = gameObject.GetComponentsInChildren<State>();
        
        foreach (State state in allStates)
        {
            //all states are disabled by default
            state.ShouldDisable(true);
        }
        
        if(startState) EnterState(startState);
    }
    
    public State CurrentState{ get{ if(currentStates.Count == 0) return null; return currentStates.Peek(); } }

    public void ChangeState(State newState)
    {       
        // Re-entering the top state is skipped here; the generic overload has no such check and
        // always leaves first.
        if(newState == CurrentState) return;

        LeaveState();
        EnterState(newState);
    }

    public void ChangeState<T>() where T : State
    {
        LeaveState();
        EnterState<T>();
    }
    
    public void EnterState<T>() where T : State
    {
        // States that Init or an earlier switch deactivated are found too.
        T[] states = gameObject.GetComponentsInChildren<T>(true);
        // With no match, EnterState gets null and does nothing, so ChangeState<T> ends with one
        // state fewer on the stack.
        State state = states.Length > 0 ? states[0] : null;
        EnterState(state);
    }

    public void EnterState(State newState)
    {
        if(!newState) return;
        
        // disable the currently active state
        if(currentStates.Count > 0){
            currentStates.Peek().gameObject.SetActiveRecursively(false);
        }

        currentStates.Push(newState);
        newState.gameObject.SetActiveRecursively(true);
        newState.shouldDisable = false;
		newState.shouldDisableRecursive = false;
    }

    public void LeaveState()
    {
        if(currentStates.Count == 0) return;

        // disable current state
        State state = currentStates.Pop();
        state.gameObject.SetActiveRecursively(false);
        
        if(currentStates.Count > 0){
            //enable next state
            currentStates.Peek().gameObject.SetActiveRecursively(true);
        }
    }
}
