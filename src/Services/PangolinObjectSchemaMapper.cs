using System;
using System.Collections.Generic;
using Newtonsoft.Json;

// Maps an event onto the stream's record schema.
public class PangolinObjectSchemaMapper
{
    public string Map(string eventName, DateTime time, Dictionary<string, object> fields)
    {
        return JsonConvert.SerializeObject(new { event_type = eventName, event_time = time, attributes = fields });
    }
}
