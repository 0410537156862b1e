// Stands in for the attribution/deep-link SDK: the start delivers URLs; ones delivered before a listener registers are cached.
using System;
using System.Collections.Generic;

namespace AttributionStub
{
    public static class AttributionSdk
    {
        static readonly List<string> cached = new List<string>();
        static Action<string> listener;

        public static void Init(Action<string> onAttribution)
        {
            listener = onAttribution;
            cached.ForEach(listener);
            cached.Clear();
        }

        public static void Deliver(string url)
        {
            (listener ?? cached.Add)(url);
        }
    }
}
