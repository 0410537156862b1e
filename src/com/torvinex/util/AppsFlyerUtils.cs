/*
 * Registers with the attribution SDK on Start and routes each delivered link to
 * OnDeepLinkAttributionRecieved, or buffers it in DeepLinkAttributionReferences while no handler
 * is set.
 */
using System;
using System.Collections.Generic;
using AttributionStub;

namespace com.torvinex.util
{
    public static class AppsFlyerUtils
    {
        // Links that arrived before the app set a handler; the app replays them.
        public static readonly List<string> DeepLinkAttributionReferences = new List<string>();
        public static Action<string> OnDeepLinkAttributionRecieved;

        public static void Start()
        {
            AttributionSdk.Init(link =>
            {
                // Checked for each link, so once a handler is set, new links bypass the buffer.
                if (OnDeepLinkAttributionRecieved != null)
                {
                    OnDeepLinkAttributionRecieved(link);
                }
                else
                {
                    DeepLinkAttributionReferences.Add(link);
                }
            });
        }
    }
}
