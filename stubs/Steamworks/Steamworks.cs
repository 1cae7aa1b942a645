// Stand-in for Steamworks.NET and its SteamManager script. Steam does not run here: SteamManager
// always reports that it is not initialised, so nothing behind it is reached, and SteamUserStats
// refuses every call.
using UnityEngine;

namespace Steamworks
{
    public static class SteamUserStats
    {
        public static bool RequestCurrentStats() => false;
        public static bool SetAchievement(string name) => false;
        public static bool StoreStats() => false;
    }
}

public class SteamManager : MonoBehaviour
{
    public static bool Initialized => false;
}
