using System;
using System.Collections.Generic;
using Bedivere.FSM;
using UniRx;

namespace Belvovia
{
    /// <summary>
    /// A stack of screen states: each state is entered when it goes on and exited when it comes
    /// off.
    /// </summary>
    public class FSM : MonoBehaviourSingleton<FSM>
    {
        public BoolReactiveProperty isMenuSection = new BoolReactiveProperty(false);
        public IntReactiveProperty buildingNumber = new IntReactiveProperty(0);
        public Dictionary<StateBuilding, IBFSMState> stateBuilding = new Dictionary<StateBuilding, IBFSMState>();
        public PopUpLargePresenter statePopupCompensation;
        readonly Stack<IBFSMState> states = new Stack<IBFSMState>();

        void Awake()
        {
            foreach (StateBuilding building in Enum.GetValues(typeof(StateBuilding)))
                stateBuilding[building] = new BuildingState((int)building);
        }

        IBFSMState CurrentState { get { return states.Count > 0 ? states.Peek() : null; } }

        public void PushState(IBFSMState state, TransitionType type, object customData)
        {
            IBFSMState previous = CurrentState;
            states.Push(state);
            state.OnEnter(previous, customData, TransitionCause.Push, type);
        }

        /// <summary>
        /// Exits every state on the stack, then enters the given one alone.
        /// </summary>
        public void GoToClearState(IBFSMState state, TransitionType type)
        {
            IBFSMState previous = CurrentState;
            while (states.Count > 0)
                states.Pop().OnExit(TransitionCause.GoTo, type);
            states.Push(state);
            state.OnEnter(previous, null, TransitionCause.GoTo, type);
        }
    }

    /// <summary>
    /// Entering a building's state scrolls to that building.
    /// </summary>
    public class BuildingState : IBFSMState
    {
        readonly int building;

        public BuildingState(int building)
        {
            this.building = building;
        }

        public void OnEnter(IBFSMState previous, object customData, TransitionCause cause, TransitionType type)
        {
            BuildingScrollSnap.Instance.GotoBuilding(building);
        }

        public void OnExit(TransitionCause cause, TransitionType type)
        {
        }
    }
}
