/*
 * Counts amounts per resource type: a missing type reads as 0, and Add creates or adjusts the
 * entry, negative amounts included.
 */
using System.Collections.Generic;
using com.torvinex.pangolin.config;

namespace com.torvinex.resources
{
    public class ResourcesCollection
    {
        public Dictionary<ResourceType, int> Amounts = new Dictionary<ResourceType, int>();

        public int Get(ResourceType type)
        {
            return Amounts.TryGetValue(type, out int amount) ? amount : 0;
        }

        public void Add(ResourceType type, int amount)
        {
            Amounts[type] = Get(type) + amount;
        }
    }
}
