/*
 * Reports one user event to two analytics services at once. App Center gets the action as the
 * event name and the category as its single "Category" property. The Google Analytics plugin gets
 * category and action directly. Callers pass one of the category constants below.
 */
using System.Collections.Generic;
using Microsoft.AppCenter.Analytics;
using Plugin.Analytics.CrossGoogleAnalytics;

namespace ZalnoVex
{
    /// <summary>
    /// Analytics helper.
    /// </summary>
    public static class AnalyticsHelper
    {
        public static void TrackEvent(string category, string action)
        {
            Dictionary<string, string> data = new Dictionary<string, string>();

            data.Add("Category", category);

            Analytics.TrackEvent(action, data);
            // The third argument is null, so no label is sent with the event.
            CrossGoogleAnalytics.Current.TrackEvent(category, action, null);
        }

        public const string CategoryAppLifecycle = "app.lifecycle";
        public const string CategoryPageView = "page.view";
        public const string CategoryTabSwitch = "switch.tab";
        public const string CategoryAction = "action";
        public const string CategoryPurchase = "purchase";
        public const string CategoryRatingHelper = "ratinghelper.action";
        public const string CategoryStartLearningMode = "start.learningmode";
        public const string CategoryException = "caughtexception";
    }
}
