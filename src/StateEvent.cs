/*
 * Concrete UnityEvent carrying a StateChange, kept per state by TutorialEvent.
 */
using UnityEngine;
using UnityEngine.Events;

public class StateEvent : UnityEvent<StateChange> { }
