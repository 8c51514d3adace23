// Stand-in for the analytics service (UnityEngine.Analytics): nothing is sent; each event is printed as one line.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics {

    public static class Analytics {

        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData) =>
            Console.WriteLine($"Analytics.CustomEvent {customEventName} {string.Join(" ", eventData.Select(pair => pair.Key + "=" + pair.Value))}");

    }

}
