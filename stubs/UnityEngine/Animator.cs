// Stand-in for the game engine, not the engine itself: an animator is its parameters and, where the
// host gives it a controller, a list of states selected by one integer parameter.
using System.Collections.Generic;

namespace UnityEngine
{
    // Host side, as the asset would hold it: the states in order, each with its behaviours.
    public class AnimatorController
    {
        public string parameter;
        public List<StateMachineBehaviour[]> states = new List<StateMachineBehaviour[]>();
    }

    public class Animator : Component
    {
        public AnimatorController controller;
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        int state = -1;

        public void SetFloat(string name, float value)
        {
            parameters[name] = value;
        }

        public void SetBool(string name, bool value)
        {
            parameters[name] = value;
        }

        public void SetInteger(string name, int value)
        {
            parameters[name] = value;
        }

        public int GetInteger(string name)
        {
            return parameters.TryGetValue(name, out object value) ? (int)value : 0;
        }

        // Enters state 0 first, then follows the parameter to any state it names.
        internal void UpdateStates()
        {
            if (controller == null)
                return;
            int next = state < 0 ? 0 : GetInteger(controller.parameter);
            if (next == state || next < 0 || next >= controller.states.Count)
                return;
            if (state >= 0)
                foreach (StateMachineBehaviour b in controller.states[state])
                    b.OnStateExit(this, new AnimatorStateInfo(), 0);
            state = next;
            foreach (StateMachineBehaviour b in controller.states[state])
                b.OnStateEnter(this, new AnimatorStateInfo(), 0);
        }

        internal override Component Copy()
        {
            var copy = (Animator)base.Copy();
            copy.parameters = new Dictionary<string, object>(parameters);
            return copy;
        }
    }

    public struct AnimatorStateInfo
    {
    }

    public class StateMachineBehaviour : Object
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }
}
