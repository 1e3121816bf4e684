/*
 * Code-behind for a subject list page. The constructor binds a new view model, removes the ad view
 * once the full version is confirmed as purchased, and on iOS adds a long-press effect to the
 * list. While the page is shown, it listens for "DeselectSubject" messages to clear the list
 * selection. Context-menu handlers either delete a subject and then broadcast "DeleteSubject", or
 * open an edit page.
 */
using System;

using Xamarin.Forms;
using ZalnoVex.Effects;
using ZalnoVex.Views.Controls;

namespace ZalnoVex
{
    public partial class SubjectListPage : ContentPage
    {
        public SubjectListPage()
        {
            InitializeComponent();

            BindingContext = new SubjectListViewModel();

            CheckIfFullVersionIsPurchased();
            AddLongPressedEffect();
        }

        /// <summary>
        /// Only on notched devices without the full version, this lifts the ad view 20 units off
        /// the bottom; because it is async void, OnAppearing continues without waiting for the
        /// purchase check.
        /// </summary>
        async void AddExtraPaddingForNotch()
        {
            var deviceAndAppInformation = DependencyService.Get<IDeviceAndAppInformation>();
            var hasNotch = deviceAndAppInformation.HasNotch;

            if (hasNotch)
            {
                var purchaseDetectionService = DependencyService.Get<IPurchaseDetectionService>();
                var purchasedFullVersion = await purchaseDetectionService.IsFullVersionPurchased();

                if (!purchasedFullVersion)
                {
                    adView.Margin = new Thickness(0, 0, 0, 20); // "L, T, R, B"
                }
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Paired with the Unsubscribe in OnDisappearing, so deselect messages reach this page
            // only while it is shown.
            MessagingCenter.Subscribe<SubjectListViewModel>(this, "DeselectSubject", DeselectListener);

            AddExtraPaddingForNotch();
            StyleSearchBar();

            AnalyticsHelper.TrackEvent(AnalyticsHelper.CategoryPageView, "SubjectListPage");
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<SubjectListViewModel>(this, "DeselectSubject");
        }

        public async void OnDeleteItemClick(object sender, EventArgs e)
        {
            var selectedItem = (MenuItem)sender;
            var objectToDelete = (Subject)selectedItem.BindingContext;

            var databaseHelper = DatabaseHelper.Instance();
            // The delete is awaited first, so listeners receive "DeleteSubject" only after the
            // database call has finished.
            await databaseHelper.DeleteSubject(objectToDelete);

            MessagingCenter.Send(this, "DeleteSubject", objectToDelete);
        }

        public void OnEditItemClick(object sender, EventArgs e)
        {
            Subject objectToEdit;

            // Cast errors here are swallowed and nothing opens; the push itself runs later on the
            // main thread, outside this try.
            try
            {
                var selectedItem = (MenuItem)sender;
                objectToEdit = (Subject)selectedItem.BindingContext;

                Device.BeginInvokeOnMainThread(async () => await Navigation.PushAsync(new SubjectEditPage(objectToEdit)));
            }
            catch (Exception) 
            { 
            }
        }

        void DeselectListener(SubjectListViewModel obj)
        {
            if (itemListView == null)
            {
                return;
            }

            // The message may arrive off the UI thread, so the selection is cleared through the
            // main thread.
            Device.BeginInvokeOnMainThread(() => { itemListView.SelectedItem = null; });
        }

        void AddLongPressedEffect()
        {
            if(Device.RuntimePlatform == Device.iOS)
            {
                itemListView.Effects.Add(new LongPressedEffect());
            }
        }

        async void CheckIfFullVersionIsPurchased()
        {
            var purchaseDetectionService = DependencyService.Get<IPurchaseDetectionService>();
            var purchasedFullVersion = await purchaseDetectionService.IsFullVersionPurchased();

            if (purchasedFullVersion)
            {
                // Takes the ad out of the layout entirely; the notch margin is set only when this
                // branch does not run.
                rootLayout.Children.Remove(adView);
            }
        }

        void StyleSearchBar()
        {
            if (DeviceTypeHelper.IsAndroid)
            {
                _searchBar.PlaceholderColor = Color.Black;
            }
        }
    }
}
