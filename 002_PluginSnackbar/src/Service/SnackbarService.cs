/*
 * Shows one bar at a time through static shared state. Each call builds a bar, then on the main
 * thread fills it in, shows it, makes it current and adds it to the visible list. After one
 * animation length, every listed bar except the current one is faded and dropped. After the chosen
 * duration, the bar is hidden only if it is still current. All changes to the list and the current
 * bar happen inside main thread callbacks.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Plugin.Snackbar.Service
{
    public enum SnackbarDuration
    {
        Short,
        Medium,
        Long
    }

    public static class AnimationDurations
    {
        /// <summary>
        /// Public and mutable; BaseSnackbar reads the animation value when each bar is built.
        /// </summary>
        public static int MillisecondsShortDuration = 2000;
        public static int MillisecondsMediumDuration = 3000;
        public static int MillisecondsLongDuration = 7000;
        public static int MillisecondsForAnimation = 350;
    }
    
    public static class SnackbarService
    {
        /// <summary>
        /// Bars shown and not yet hidden or faded by the service; the current bar stays in it until
        /// its duration ends.
        /// </summary>
        private static List<ISnackbar> _visibleToasts = new List<ISnackbar>();
        /// <summary>
        /// Most recently shown bar; the timed hide acts only on a bar that still holds this place.
        /// </summary>
        private static ISnackbar _currentVisibleToast;

        public static Task ShowSnackbar(string text, System.Drawing.Color backgroundColor, System.Drawing.Color textColor, SnackbarPosition snackbarPosition = SnackbarPosition.Bottom, SnackbarDuration snackbarDuration = SnackbarDuration.Short)
        {
            var newSnackbar = ViewCreationService.Snackbar();

            if (newSnackbar == null)
                return Task.CompletedTask;

            // View setup and Show run on the main thread; the task returned below completes before
            // this callback runs.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                newSnackbar.BodyText = text;
                newSnackbar.BackgroundColor = backgroundColor;
                newSnackbar.TextColor = textColor;
                newSnackbar.Position = snackbarPosition;

                _ = newSnackbar.Show();

                _currentVisibleToast = newSnackbar;
                _visibleToasts.Add(newSnackbar);

                // Not awaited: fading older bars and the timed hide run on their own.
                _ = FadeAwayPreviousVisibleToasts();

                HideToastWhenDurationCompleted(newSnackbar, snackbarDuration);
            });

            return Task.CompletedTask;
        }

        public static Task ShowSnackbarWithAction(string text, string buttonText, Func<Task> action, System.Drawing.Color backgroundColor, System.Drawing.Color textColor, SnackbarPosition snackbarPosition = SnackbarPosition.Bottom, SnackbarDuration snackbarDuration = SnackbarDuration.Short)
        {
            var newSnackbar = ViewCreationService.SnackbarWithAction();

            if (newSnackbar == null)
                return Task.CompletedTask;

            MainThread.BeginInvokeOnMainThread(() =>
            {
                newSnackbar.BodyText = text;
                newSnackbar.ActionText = buttonText;
                newSnackbar.BackgroundColor = backgroundColor;
                newSnackbar.TextColor = textColor;
                newSnackbar.Position = snackbarPosition;
                newSnackbar.ButtonClicked = action;

                _ = newSnackbar.Show();

                _currentVisibleToast = newSnackbar;
                _visibleToasts.Add(newSnackbar);

                _ = FadeAwayPreviousVisibleToasts();

                HideToastWhenDurationCompleted(newSnackbar, snackbarDuration);
            });

            return Task.CompletedTask;
        }

        private static async Task FadeAwayPreviousVisibleToasts()
        {
            if (_visibleToasts == null || _visibleToasts?.Count == 0 || _currentVisibleToast == null)
                return;

            await Task.Delay(AnimationDurations.MillisecondsForAnimation);
            
            MainThread.BeginInvokeOnMainThread(() => 
            {
                // Removing an entry shifts later ones down, so i steps back to visit the entry now
                // at that index; e.g. with [A, B, C] and C current, A and B are faded and removed,
                // leaving [C].
                if (_visibleToasts.Count > 1)
                {
                    for (var i = 0; i < _visibleToasts.Count; i++)
                    {
                        var visibleToast = _visibleToasts[i];
                        if (visibleToast != _currentVisibleToast)
                        {
                            visibleToast.FadeAway();
                            _visibleToasts.Remove(visibleToast);
                            i--;
                        }
                    }
                }
            });
        }

        private static async Task HideToastWhenDurationCompleted(ISnackbar newSnackbar, SnackbarDuration toastDurationNewToast)
        {
            if (_visibleToasts == null || _visibleToasts?.Count == 0 || _currentVisibleToast == null || newSnackbar == null)
                return;

            // Short is the default; e.g. Long waits 7000 ms before the check below.
            var duration = AnimationDurations.MillisecondsShortDuration;
            if (toastDurationNewToast == SnackbarDuration.Medium)
                duration = AnimationDurations.MillisecondsMediumDuration;
            else if (toastDurationNewToast == SnackbarDuration.Long)
                duration = AnimationDurations.MillisecondsLongDuration;

            await Task.Delay(duration);
            
            MainThread.BeginInvokeOnMainThread(() =>
            {
                // If a newer bar has become current, the fade of older bars handles this one, so
                // nothing happens here.
                if (_currentVisibleToast == newSnackbar)
                {
                    _currentVisibleToast = null;
                    _ = newSnackbar.Hide();

                    _visibleToasts.Remove(newSnackbar);
                }
            });
        }
    }
}
