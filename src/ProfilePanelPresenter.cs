/*
 * A singleton that holds only currentRewardIndex, which starts at 0.
 */
namespace Belvovia
{
    public class ProfilePanelPresenter : MonoBehaviourSingleton<ProfilePanelPresenter>
    {
        public int currentRewardIndex;
    }
}
