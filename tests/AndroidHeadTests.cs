/*
 * Exercises the Android head's dependency services and custom renderers on the one device that
 * InProcessDevice boots for the whole process. Shown starts that device and realizes an element on
 * its main thread. ControlOf then takes the first child of the element's renderer view as the
 * native control. UI changes go through Device.Run, so they happen on the device's thread. The
 * device's data folder and preferences are shared with every other test that starts it.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using ZalnoVex;
using ZalnoVex.Droid;
using AndroidDevice = Android.Device;
using Resource = ZalnoVex.Droid.Resource;

namespace Tests
{
    /// <summary>
    /// The Android head's services and renderers, reached through the app running on the device.
    /// </summary>
    public class AndroidHeadTests
    {
        /// <summary>
        /// Returns the same element, so callers can pass it on to ControlOf or
        /// Platform.GetRenderer.
        /// </summary>
        private static T Shown<T>(T element) where T : Element
        {
            InProcessDevice.StartApp();
            AndroidDevice.Run(() => Platform.Current.Realize(element));
            return element;
        }

        private static TControl ControlOf<TControl>(VisualElement element) where TControl : Android.Views.View
        {
            // Assumes the renderer view is a ViewGroup that wraps the native control as child 0;
            // any other layout makes a cast throw.
            return (TControl)((Android.Views.ViewGroup)Platform.GetRenderer(element).View).GetChildAt(0);
        }

        [Fact]
        public void TheServicesAnswerFromTheDevice()
        {
            InProcessDevice.StartApp();
            var information = DependencyService.Get<IDeviceAndAppInformation>();
            var purchases = DependencyService.Get<IPurchaseDetectionService>();

            // All three values are compared in one tuple, so a failure shows them together.
            Assert.Equal(("10", "1.0", false), (information.OperationSystemVersionNumber, information.AppVersionNumber, information.HasNotch));
            Assert.Equal(Path.Combine(AndroidDevice.DataFolder, "Documents"), DependencyService.Get<IDocumentsPath>().GetDocumentsPath());
            Assert.Equal(NetworkInterface.GetIsNetworkAvailable(), DependencyService.Get<IReachability>().IsConnected());
            Assert.Equal(DeviceType.Phone, ZalnoVex.Droid.DeviceTypeHelper.GetDeviceType());
            // Reads, sets and rereads the flag, blocking on each task with Result or Wait. The set
            // is persisted to the shared_prefs file checked below, the same file AboutTests seeds
            // before launch.
            Assert.False(purchases.IsFullVersionPurchased().Result);
            purchases.SetFullVersionsIsPurchased().Wait();
            Assert.True(purchases.IsFullVersionPurchased().Result);
            Assert.Contains("FullVersionIAPKey", File.ReadAllText(Path.Combine(AndroidDevice.DataFolder, "shared_prefs", "evroLia.xml")));
        }

        [Fact]
        public void LabelsTakeTheirRobotoFontOnEveryChange()
        {
            var labels = Shown(new StackLayout { Children = { new LabelRegularFont(), new LabelBoldFont(), new LabelItalicFont() } }).Children;
            // The text is changed after the labels are realized, so the fonts checked below are
            // the ones the renderers apply on a property change, not only at creation.
            AndroidDevice.Run(() => labels.Cast<Label>().ToList().ForEach(l => l.Text = "Goal"));

            // Select is lazy, so ControlOf runs only when Assert.Equal enumerates, which is after
            // the text change.
            var fonts = labels.Select(l => ControlOf<TextView>(l).Typeface.AssetPath);

            Assert.Equal(new[] { "Roboto-Regular.ttf", "Roboto-Bold.ttf", "Roboto-Italic.ttf" }, fonts);
        }

        [Fact]
        public void EntriesTakeTheRegularFontThePrimaryColourAndTheCursorAtTheEnd()
        {
            var entry = Shown(new Entry { Text = "bonjour" });
            var editText = ControlOf<EditText>(entry);

            // Focusing puts the cursor at the end, so SelectionStart equals the length of
            // "bonjour", which is 7.
            AndroidDevice.Run(() => entry.Focus());

            Assert.Equal("Roboto-Regular.ttf", editText.Typeface.AssetPath);
            Assert.Equal(42f, editText.TextSize);
            Assert.Equal(InputTypes.TextFlagCapSentences, editText.InputType);
            Assert.Null(editText.Background);
            // The colour is compared as a signed int; unchecked lets the literal, with its top
            // alpha byte set, wrap into int.
            Assert.Equal(unchecked((int)0xff1565c0), editText.CurrentTextColor);
            Assert.Equal(7, editText.SelectionStart);
        }

        [Fact]
        public void CardFramesGetTheirShadowBackgrounds()
        {
            var front = Shown(new FrontCardFrame());
            var back = Shown(new BackCardFrame());

            // The casts expect each renderer to set a BitmapDrawable background; the file name
            // tells the front card from the back card.
            Assert.EndsWith("shadow_card_list.png", ((BitmapDrawable)Platform.GetRenderer(front).View.Background).FilePath);
            Assert.EndsWith("material_drop_shadow.png", ((BitmapDrawable)Platform.GetRenderer(back).View.Background).FilePath);
        }

        [Fact]
        public void TheSearchBarIsStyled()
        {
            var search = ControlOf<SearchView>(Shown(new SearchBar()));
            var resources = search.Context.Resources;
            // GetIdentifier is given the fully qualified "android:id/..." name, so its type and
            // package arguments are null.
            var icon = (ImageView)search.FindViewById(resources.GetIdentifier("android:id/search_mag_icon", null, null));
            var text = (EditText)search.FindViewById(resources.GetIdentifier("android:id/search_src_text", null, null));
            var plate = search.FindViewById(resources.GetIdentifier("android:id/search_plate", null, null));

            // ColorFilter is null-propagated, so a missing filter fails the comparison instead of
            // throwing.
            Assert.Equal(Android.Graphics.Color.Black.ToArgb(), icon.ColorFilter?.ToArgb());
            Assert.Equal(("Roboto-Regular.ttf", 42f), (text.Typeface.AssetPath, text.TextSize));
            Assert.Equal(InputTypes.ClassText, text.InputType);
            // An alpha of 0 means the search plate's background is fully transparent.
            Assert.Equal(0, ((ColorDrawable)plate.Background).Color.A);
        }

        [Fact]
        public void PagesSlideInWhenPushedAndOutWhenPopped()
        {
            InProcessDevice.StartApp();
            var navigation = (NavigationPage)Application.Current.MainPage;
            // The custom renderer records the last fragment transaction, so its animations can be
            // read back.
            var renderer = (NavigationCustomRenderer)Platform.GetRenderer(navigation);

            AndroidDevice.Run(() => navigation.PushAsync(new ContentPage()));
            // Each value is captured right after its navigation, because the next one replaces
            // LastTransaction.
            var pushed = renderer.LastTransaction.CustomAnimations;
            AndroidDevice.Run(() => navigation.PopAsync());
            var popped = renderer.LastTransaction.CustomAnimations;

            // A push plays enter and exit and registers pop_enter and pop_exit for going back; a
            // pop swaps the two pairs.
            Assert.Equal(new[] { Resource.Animation.enter, Resource.Animation.exit, Resource.Animation.pop_enter, Resource.Animation.pop_exit }, pushed);
            Assert.Equal(new[] { Resource.Animation.pop_enter, Resource.Animation.pop_exit, Resource.Animation.enter, Resource.Animation.exit }, popped);
        }

        [Fact]
        public void ARowWithoutTextTakesNoRoom()
        {
            // An empty-text cell and a named one are both realized, so the hidden row can be
            // compared with a normal one.
            var empty = Shown(new GALSARENDetailViewCell { Text = string.Empty });
            var named = Shown(new GALSARENDetailViewCell { Text = "French words" });

            var row = (Android.Views.ViewGroup)Platform.GetCellView(empty);
            // Gone, no children and a zero minimum height together mean the row takes no room.
            Assert.Equal((Android.Views.ViewStates.Gone, 0, 0), (row.Visibility, row.ChildCount, row.MinimumHeight));
            Assert.Equal(Android.Views.ViewStates.Visible, Platform.GetCellView(named).Visibility);
        }
    }
}
