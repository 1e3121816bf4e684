// Stand-in for the Google Analytics plugin: the events are recorded on the device instead of being sent.
using System;
using System.Collections.Generic;

namespace Plugin.Analytics.CrossGoogleAnalytics
{
    /// <summary>
    /// TrackEvent adds each event, under a lock on the list, to one shared list that TrackedEvents
    /// reads in call order.
    /// </summary>
    public interface IGoogleAnalytics
    {
        void TrackEvent(string category, string action, string label);
    }

    public static class CrossGoogleAnalytics
    {
        private static readonly Lazy<Recorder> _current = new Lazy<Recorder>(() => new Recorder());

        public static IGoogleAnalytics Current => _current.Value;

        public static IReadOnlyList<(string Category, string Action, string Label)> TrackedEvents => _current.Value.Events;

        private class Recorder : IGoogleAnalytics
        {
            public List<(string Category, string Action, string Label)> Events { get; } = new List<(string, string, string)>();

            public void TrackEvent(string category, string action, string label)
            {
                lock (Events)
                {
                    Events.Add((category, action, label));
                }
            }
        }
    }
}
