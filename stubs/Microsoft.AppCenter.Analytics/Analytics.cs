// Stand-in for App Center Analytics: the events are recorded on the device instead of being sent.
using System.Collections.Generic;

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        private static readonly List<(string Name, IDictionary<string, string> Properties)> _events = new List<(string, IDictionary<string, string>)>();

        public static IReadOnlyList<(string Name, IDictionary<string, string> Properties)> TrackedEvents => _events;

        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            lock (_events)
            {
                _events.Add((name, properties));
            }
        }
    }
}
