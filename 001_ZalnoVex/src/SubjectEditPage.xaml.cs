/*
 * Builds a subject editing page bound to a view model of the given subject, focuses the name cell
 * and tracks a page view on each appearance, and removes the ad view once the full version is
 * found purchased.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;

namespace ZalnoVex
{
    public partial class SubjectEditPage : ContentPage
    {
        public SubjectEditPage (Subject existingLearnSubject)
		{
			InitializeComponent ();

            BindingContext = new SubjectEditViewModel(existingLearnSubject);
            // The check is async void and is not awaited, so the constructor finishes first and
            // the ad stays until the purchase query completes.
            CheckIfFullVersionIsPurchased();

            // This page should be very compact on tablets, so the button is shrunk as well
            if (Device.Idiom == TargetIdiom.Tablet)
            {
                buttonSave.FontSize = 14;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            viewCellSubjectName.Focus();

            AnalyticsHelper.TrackEvent(AnalyticsHelper.CategoryPageView, nameof(SubjectEditPage));
        }

        async void CheckIfFullVersionIsPurchased()
        {
            if (await DependencyService.Get<IPurchaseDetectionService>().IsFullVersionPurchased())
            {
                rootLayout.Children.Remove(adView);
            }
        }
    }
}
