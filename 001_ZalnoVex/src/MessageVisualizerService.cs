using System.Threading.Tasks;
using Xamarin.Forms;

namespace ZalnoVex
{
    public class MessageVisualizerService
    {
        /// <summary>
        /// Shows an alert on the main page. Without a cancel text it has one button and answers true.
        /// </summary>
        public async Task<bool> ShowMessage(string title, string message, string accept, string cancel)
        {
            var page = Application.Current.MainPage;

            if (cancel == null)
            {
                await page.DisplayAlert(title, message, accept);
                return true;
            }

            return await page.DisplayAlert(title, message, accept, cancel);
        }
    }
}
