using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public enum StateChange {
    stateEnter,
    stateLeave
}

/// <summary>
/// Maps state names to events; a state gets its event the first time something listens to it.
/// </summary>
public class TutorialEvent {

    /// <summary>
    /// The capacity of 10 is only an initial size; more states can still be added.
    /// </summary>
    private Dictionary<string, StateEvent> events = new Dictionary<string, StateEvent>(10);

    //  Registers a Method/Action on the Event of a specefied State.
    // - state -> On which state should the Function be called
    // - action -> The Function/Action to be called when the event is being invoked
    public void AddListener(string state, UnityAction<StateChange> action) {
        StateEvent stateEvent;

        if (events.TryGetValue(state, out stateEvent)) {
            stateEvent.AddListener(action);
        }
        else {
            stateEvent = new StateEvent();
            stateEvent.AddListener(action);
            events.Add(state, stateEvent);
        }
    }

    // Invoke the funtions registered to a state
    // - state -> On which state should the Function be called
    // - action -> The enviornment where the state has been Invoked (StateEnter or StateLeave)
    public void Invoke(string state, StateChange action) {
        StateEvent stateEvent;

        if (events.TryGetValue(state, out stateEvent)) {
            stateEvent.Invoke(action);
        }
        else {
            // Invoking a state nobody listens to only logs it and does nothing else.
            Debug.Log("State not found " + state);
        }
    }

    /// <summary>
    /// Listeners are cleared but the state keys remain, so later AddListener calls reuse the same
    /// events.
    /// </summary>
    public void RemoveAllListeners() {
        foreach(StateEvent e in events.Values) {
            e.RemoveAllListeners();
        }
    }
}
