/*
 * Tests a snackbar plugin inside a running Android app. A host activity registers itself with
 * CrossCurrentActivity, SnackbarService shows bars, and each test inspects the wrapper views added
 * under the activity's content view. View reads and clicks go through Device.Run, Settle waits for
 * the app to go idle after a bar is shown, and MillisecondsUntilGone polls a wrapper until it is
 * hidden. Parallel runs are off for the assembly, because all tests share one app and one test
 * changes the static AnimationDurations.
 */
using System;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.Threading;
using System.Threading.Tasks;
using Android;
using Android.App;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using Plugin.CurrentActivity;
using Plugin.Snackbar;
using Plugin.Snackbar.Service;
using Xunit;
using Color = System.Drawing.Color;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// An app's activity: it hands itself to CurrentActivity as apps using the plugin do.
    /// </summary>
    public class PluginHostActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            CrossCurrentActivity.Current.Init(this, savedInstanceState);
        }
    }

    public class SnackbarTests
    {
        /// <summary>
        /// Starts the app once, before the first test of the class.
        /// </summary>
        static SnackbarTests()
        {
            InProcessDevice.StartApp();
        }

        /// <summary>
        /// The activity's Android.Resource.Id.Content view; each shown bar's wrapper is one of its
        /// children.
        /// </summary>
        private static ViewGroup ContentOf(Activity activity) =>
            (ViewGroup)activity.Window.DecorView.FindViewById(Android.Resource.Id.Content);

        /// <summary>
        /// The wrapper that the bar slides in, one per shown bar, newest last.
        /// </summary>
        private static ViewGroup Wrapper(Activity activity, int index) =>
            Device.Run(() => (ViewGroup)ContentOf(activity).GetChildAt(index));

        /// <summary>
        /// Depth-first search in child order for the first view whose type is exactly T, or null if
        /// none matches. Subclasses do not count, so Find&lt;TextView&gt; passes over a Button and
        /// returns the message text.
        /// </summary>
        private static T Find<T>(View view) where T : View
        {
            if (view.GetType() == typeof(T))
                return (T)view;
            if (view is ViewGroup group)
            {
                for (int i = 0; i < group.ChildCount; i++)
                {
                    var found = Find<T>(group.GetChildAt(i));
                    if (found != null)
                        return found;
                }
            }
            return null;
        }

        private static void Settle() => Device.WaitUntilIdle(TimeSpan.FromMilliseconds(50), TimeSpan.FromSeconds(5));

        /// <summary>
        /// Polls the visibility every 5 ms and returns the elapsed time once the view is Gone.
        /// After 10 s it stops and returns at least 10000, which fails every range asserted in
        /// these tests.
        /// </summary>
        private static long MillisecondsUntilGone(View view)
        {
            var clock = Stopwatch.StartNew();
            while (Device.Run(() => view.Visibility) != ViewStates.Gone && clock.ElapsedMilliseconds < 10000)
                Thread.Sleep(5);
            return clock.ElapsedMilliseconds;
        }

        [Fact]
        public async Task ShowSnackbarPutsTheBarOnTheContentViewWithItsTextAndColours()
        {
            var activity = Device.Launch(typeof(PluginHostActivity));

            await SnackbarService.ShowSnackbar("Saved", Color.Red, Color.White);
            Settle();

            var wrapper = Wrapper(activity, 0);
            // The bar is the wrapper's first child, and its background is a GradientDrawable
            // holding the background colour passed in.
            var bar = (Container)wrapper.GetChildAt(0);
            Assert.Equal(ViewStates.Visible, wrapper.Visibility);
            Assert.Equal("Saved", Find<TextView>(bar).Text);
            Assert.Equal(Color.White.ToArgb(), Find<TextView>(bar).CurrentTextColor);
            Assert.Equal(Color.Red.ToArgb(), ((GradientDrawable)bar.Background).Color.DefaultColor);
        }

        [Theory]
        [InlineData(SnackbarDuration.Short, 300)]
        [InlineData(SnackbarDuration.Medium, 1500)]
        [InlineData(SnackbarDuration.Long, 2700)]
        public async Task TheBarSlidesAwayAfterItsDuration(SnackbarDuration duration, int milliseconds)
        {
            // Short durations keep the test quick; the finally block sets back 2000, 3000 and
            // 7000, so later tests get those values.
            AnimationDurations.MillisecondsShortDuration = 300;
            AnimationDurations.MillisecondsMediumDuration = 1500;
            AnimationDurations.MillisecondsLongDuration = 2700;
            try
            {
                var activity = Device.Launch(typeof(PluginHostActivity));

                await SnackbarService.ShowSnackbar("Hello", Color.Gray, Color.White, SnackbarPosition.Bottom, duration);
                // The 100 ms slept here are added back to the measured time.
                Thread.Sleep(100);

                // The bar hides after its duration and then its 350 ms slide.
                var elapsed = MillisecondsUntilGone(Wrapper(activity, 0)) + 100;
                // E.g. for Medium, 1500 + 350 gives an accepted range of 1830 to 2850 ms.
                Assert.InRange(elapsed, milliseconds + 350 - 20, milliseconds + 350 + 1000);
            }
            finally
            {
                AnimationDurations.MillisecondsShortDuration = 2000;
                AnimationDurations.MillisecondsMediumDuration = 3000;
                AnimationDurations.MillisecondsLongDuration = 7000;
            }
        }

        [Fact]
        public async Task ASecondBarFadesTheFirstAway()
        {
            var activity = Device.Launch(typeof(PluginHostActivity));

            // A Long duration keeps the first bar up, so it can only leave because the second bar
            // is shown.
            await SnackbarService.ShowSnackbar("First", Color.Gray, Color.White, SnackbarPosition.Bottom, SnackbarDuration.Long);
            Settle();
            await SnackbarService.ShowSnackbar("Second", Color.Gray, Color.White, SnackbarPosition.Bottom, SnackbarDuration.Long);

            var first = Wrapper(activity, 0);
            MillisecondsUntilGone(first);
            // The first wrapper ends hidden and fully transparent, while the second, at index 1,
            // stays visible and opaque.
            Assert.Equal(0f, first.Alpha);
            var second = Wrapper(activity, 1);
            Assert.Equal(ViewStates.Visible, second.Visibility);
            Assert.Equal(1f, second.Alpha);
        }

        [Fact]
        public async Task TheActionButtonRunsTheActionAndHidesTheBar()
        {
            var activity = Device.Launch(typeof(PluginHostActivity));
            // Completed by the action, so the test can await the click reaching it.
            var clicked = new TaskCompletionSource<bool>();

            await SnackbarService.ShowSnackbarWithAction("Word deleted", "Undo", () =>
            {
                clicked.SetResult(true);
                return Task.CompletedTask;
            }, Color.Gray, Color.White, SnackbarPosition.Bottom, SnackbarDuration.Long);
            Settle();

            var wrapper = Wrapper(activity, 0);
            var button = Device.Run(() => Find<Button>(wrapper));
            Assert.Equal("Undo", button.Text);
            Assert.Equal("Word deleted", Device.Run(() => Find<TextView>(wrapper).Text));

            Device.Run(() => button.PerformClick());

            // WaitAsync throws a TimeoutException if the action has not run within 5 s.
            Assert.True(await clicked.Task.WaitAsync(TimeSpan.FromSeconds(5)));
            // Gone within 2 s, much shorter than the 7000 ms Long duration set back above, so the
            // click hid the bar.
            Assert.InRange(MillisecondsUntilGone(wrapper), 0, 2000);
        }

        [Fact]
        public void AHiddenBarCanBeShownAgain()
        {
            var activity = Device.Launch(typeof(PluginHostActivity));
            // A bar made directly and shown with Show, without SnackbarService.
            var bar = Device.Run(() => ViewCreationService.Snackbar());
            Device.Run(() => bar.Show());
            Settle();
            // Hide returns a task; waiting on it ensures the bar is fully hidden before it is
            // shown again.
            Device.Run(() => bar.Hide()).Wait();

            Device.Run(() => bar.Show());
            Settle();

            // Showing again puts the same bar into a new wrapper at index 1, while the old wrapper
            // stays at index 0 and hidden.
            Assert.Equal(ViewStates.Gone, Wrapper(activity, 0).Visibility);
            Assert.Same(bar, Wrapper(activity, 1).GetChildAt(0));
            Assert.Equal(ViewStates.Visible, Wrapper(activity, 1).Visibility);
        }

        [Fact]
        public async Task ThePositionDecidesWhereTheBarSlidesInAndOut()
        {
            var activity = Device.Launch(typeof(PluginHostActivity));
            var content = Device.Run(() => ContentOf(activity));

            await SnackbarService.ShowSnackbar("At the bottom", Color.Gray, Color.White, SnackbarPosition.Bottom, SnackbarDuration.Short);
            Settle();
            var bottom = Wrapper(activity, 0);
            Assert.True(bottom.MeasuredHeight > 0);
            // A bottom bar is shifted down by the content height less its own height, so its lower
            // edge meets the content's; e.g. 1800 - 150 = 1650.
            Assert.Equal(content.MeasuredHeight - bottom.MeasuredHeight, bottom.TranslationY);

            await SnackbarService.ShowSnackbar("At the top", Color.Gray, Color.White, SnackbarPosition.Top, SnackbarDuration.Short);
            Settle();
            var top = Wrapper(activity, 1);
            // A top bar sits at the top edge with no offset.
            Assert.Equal(0f, top.TranslationY);

            // The top bar slides back up by its own height.
            MillisecondsUntilGone(top);
            Assert.Equal(-top.MeasuredHeight, top.TranslationY);
        }

        [Fact]
        public async Task ABarLeavesWithTheActivityThatIsPaused()
        {
            var activity = Device.Launch(typeof(PluginHostActivity));
            await SnackbarService.ShowSnackbar("Still here?", Color.Gray, Color.White, SnackbarPosition.Bottom, SnackbarDuration.Long);
            Settle();

            // Launching another activity pauses the first.
            Device.Launch(typeof(PluginHostActivity));

            // The bar goes within 2 s, not after its Long duration.
            Assert.InRange(MillisecondsUntilGone(Wrapper(activity, 0)), 0, 2000);
        }
    }
}
