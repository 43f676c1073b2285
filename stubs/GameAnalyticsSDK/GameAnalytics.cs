// Stand-in for the GameAnalytics SDK (analytics): the component type and its start call; nothing is sent.
using UnityEngine;

namespace GameAnalyticsSDK {
    public class GameAnalytics : MonoBehaviour {
        public static void Initialize() { Debug.Log("[gameanalytics] initialized"); }
    }
}
