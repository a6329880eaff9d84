/*
 * A global hook: OnPrestige calls every onPrestige subscriber, and does nothing when there are
 * none.
 */
using System;

namespace Belvovia
{
    public static class Prestige
    {
        public static event Action onPrestige;

        public static void OnPrestige()
        {
            if (onPrestige != null) onPrestige();
        }
    }
}
