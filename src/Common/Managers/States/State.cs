namespace Common.Managers.States
{
    /// <summary>
    /// What a state is started with; each state casts it to its own kind.
    /// </summary>
    public class StartParameter
    {
    }

    /// <summary>
    /// A state of the StateMachineManager's stack.
    /// </summary>
    public abstract class State
    {
        public virtual void StartState(StartParameter parameter)
        {
        }

        /// <summary>
        /// Called when the state above this one is popped.
        /// </summary>
        public virtual void ResumeState()
        {
        }

        public virtual void EndState()
        {
        }
    }
}
