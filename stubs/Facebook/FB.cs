// Stand-in for the Facebook SDK (analytics): initialization succeeds at once and events are logged.
using System;
using UnityEngine;

namespace Facebook.Unity {
    public static class FB {
        public static bool IsInitialized { get; private set; }

        public static void Init(Action onInitComplete) {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void ActivateApp() { Debug.Log("[facebook] app activated"); }

        public static void LogAppEvent(string logEvent) { Debug.Log("[facebook] " + logEvent); }
    }
}
