// Stand-in for Unity Analytics (UnityEngine.Analytics): custom events are printed.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        // Prints "[analytics] <name> k=v k=v ...".
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            // Returns nothing in this stub, unlike Unity, whose CustomEvent returns an
            // AnalyticsResult.
            List<string> parts = new List<string> { customEventName };
            if (eventData != null)
            {
                foreach (KeyValuePair<string, object> kv in eventData)
                {
                    parts.Add(kv.Key + "=" + Convert.ToString(kv.Value, CultureInfo.InvariantCulture));
                }
            }
            Console.WriteLine("[analytics] " + string.Join(" ", parts));
        }
    }
}
