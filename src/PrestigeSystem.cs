using UnityEngine;

namespace Belvovia
{
    /// <summary>
    /// Runs Prestige_onPrestige on every prestige while enabled.
    /// </summary>
    public abstract class PrestigeSystem : MonoBehaviour
    {
        void OnEnable()
        {
            Prestige.onPrestige += Prestige_onPrestige;
        }

        void OnDisable()
        {
            Prestige.onPrestige -= Prestige_onPrestige;
        }

        protected abstract void Prestige_onPrestige();
    }
}
