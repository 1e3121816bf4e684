/*
 * Shows the permission request and hands its work to PermissionRequestViewModel, which is the
 * page's binding context and is told through OnPageAppearing each time the page appears.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZalnoVex.ViewModels;

namespace ZalnoVex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PermissionRequestPage : ContentPage
    {
        readonly PermissionRequestViewModel _viewModel;

        public PermissionRequestPage()
        {
            InitializeComponent();
            _viewModel = new PermissionRequestViewModel();
            BindingContext = _viewModel;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            _viewModel.OnPageAppearing();
        }
    }
}
