// Stand-in for Spine runtime (skeletal animation renderer): only records which animation was set.
namespace Spine
{
    public class TrackEntry { }

    public class AnimationState
    {
        // Name of the last animation set, or null.
        public string current;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            current = animationName;
            return new TrackEntry();
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonAnimation : UnityEngine.MonoBehaviour
    {
        public Spine.AnimationState state = new Spine.AnimationState();
    }
}
