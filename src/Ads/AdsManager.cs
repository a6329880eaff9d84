/*
 * A singleton that holds one flag, skipTimer, and has no behaviour of its own.
 */
namespace Belvovia.Ads
{
    public class AdsManager : MonoBehaviourSingleton<AdsManager>
    {
        public bool skipTimer;
    }
}
