/*
 * States implement OnEnter, which receives the previous state, custom data, the cause and the
 * type, and OnExit, which receives the cause and the type.
 */
using Belvovia;

namespace Bedivere.FSM
{
    public enum TransitionCause { GoTo, Push, Pop }

    public interface IBFSMState
    {
        void OnEnter(IBFSMState previous, object customData, TransitionCause cause, TransitionType type);
        void OnExit(TransitionCause cause, TransitionType type);
    }
}
