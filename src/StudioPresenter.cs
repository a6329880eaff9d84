/*
 * Singleton holding the studio's progress count, an observable int starting at 0.
 */
using UniRx;

namespace Belvovia
{
    public class StudioPresenter : MonoBehaviourSingleton<StudioPresenter>
    {
        public IntReactiveProperty ProgressCount = new IntReactiveProperty(0);
    }
}
