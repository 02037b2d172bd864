using System.Collections.Generic;
using Common.Managers.States;
using Common.Managers.States.UI;

namespace Common.Managers
{
    /// <summary>
    /// A stack of states: the top one is current. Each state's view is one of the connectors.
    /// </summary>
    public class StateMachineManager : Manager
    {
        public List<UIConnector> connectors = new List<UIConnector>();

        private List<State> states = new List<State>();

        public State currentState
        {
            get
            {
                return states.Count > 0 ? states[states.Count - 1] : null;
            }
        }

        /// <summary>
        /// Ends every state, then starts the new one.
        /// </summary>
        public void SetState<T>(StartParameter parameter = null) where T : State, new()
        {
            while (states.Count > 0)
            {
                EndTopState();
            }
            PushState<T>(parameter);
        }

        /// <summary>
        /// Starts a state on top; it is current before its StartState runs, so it may push another.
        /// </summary>
        public void PushState<T>(StartParameter parameter = null) where T : State, new()
        {
            var state = new T();
            states.Add(state);
            state.StartState(parameter);
        }

        /// <summary>
        /// Ends the top state, and the one below is current again.
        /// </summary>
        public void PopState()
        {
            EndTopState();
            if (currentState != null)
            {
                currentState.ResumeState();
            }
        }

        public bool IsCurrentStateA<T>() where T : State
        {
            return currentState is T;
        }

        public T GetConnector<T>() where T : UIConnector
        {
            foreach (var connector in connectors)
            {
                if (connector is T)
                {
                    return (T)connector;
                }
            }
            return null;
        }

        private void EndTopState()
        {
            var state = currentState;
            states.RemoveAt(states.Count - 1);
            state.EndState();
        }
    }
}
