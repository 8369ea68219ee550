/*
 * Runs one state at a time. ChangeState calls the old state's OnExit, then the new state's
 * OnEnter, and OnUpdate passes through to the current state. SpineBaseState's hooks do nothing
 * until they are overridden. A state can be queued to follow the current one and entered later
 * through GoToNextState.
 */
namespace GameScripts {
    public class SpineBaseState {
        public virtual void OnEnter() { }

        public virtual void OnUpdate() { }

        public virtual void OnExit() { }

        public virtual void HandleEvent(Spine.TrackEntry trackEntry, Spine.Event e) { }

        public virtual void OnAnimationComplete(Spine.TrackEntry entry) { }
    }

    public class StateMachine {
        public SpineBaseState currentState { get; private set; }
        /// <summary>
        /// Must be set through the two-argument ChangeState before GoToNextState is called; it
        /// stays set afterwards.
        /// </summary>
        SpineBaseState _nextState;

        public void OnUpdate() {
            if (currentState != null) currentState.OnUpdate();
        }

        public void ChangeState(SpineBaseState state) {
            if (currentState != null) currentState.OnExit();
            EnterState(state);
        }

        // the next state is the one GoToNextState enters
        public void ChangeState(SpineBaseState state, SpineBaseState nextState) {
            _nextState = nextState;
            ChangeState(state);
        }

        // enters the state again without leaving the current one
        public void EnterState(SpineBaseState state) {
            currentState = state;
            state.OnEnter();
        }

        public void GoToNextState() {
            ChangeState(_nextState);
        }
    }
}
