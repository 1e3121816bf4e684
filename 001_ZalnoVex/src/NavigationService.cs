using System.Threading.Tasks;
using Xamarin.Forms;

namespace ZalnoVex
{
    /// <summary>
    /// Navigates on the main page's navigation stack and opens and closes modal pages.
    /// </summary>
    public class NavigationService
    {
        INavigation Navigation => Application.Current.MainPage.Navigation;

        public Task GoToPage(Page page, bool animated = true)
        {
            return Navigation.PushAsync(page, animated);
        }

        public Task GoToModalPage(Page page)
        {
            return Navigation.PushModalAsync(page);
        }

        public Task PopCurrentPage(bool animated = true)
        {
            return Navigation.PopAsync(animated);
        }

        public Task CloseModalPage()
        {
            return Navigation.PopModalAsync();
        }
    }
}
