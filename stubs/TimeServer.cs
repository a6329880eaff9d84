// Stand-in for the time server: answers with this machine's clock.
using System;

namespace Belvovia
{
    public static class TimeServer
    {
        // Calls back (true, DateTime.Now) at once.
        public static void GetServerTime(Action<bool, DateTime?> callback) => callback(true, DateTime.Now);
    }
}
