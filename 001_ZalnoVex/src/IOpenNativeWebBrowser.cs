/*
 * Contract for opening a URL in the platform browser and requesting an app rating.
 */
namespace ZalnoVex
{
    public interface IOpenNativeWebBrowser
    {
        void OpenUrl(string url);
        void RequestAppRating();
    }
}
