/*
 * Creates a new Snackbar or SnackbarWithAction on each call using the application context from
 * CrossCurrentActivity; the public methods forward to private creators and return the ISnackbar
 * that SnackbarService drives.
 */
using Plugin.CurrentActivity;

namespace Plugin.Snackbar.Service
{
    public static class ViewCreationService
    {
        private static ISnackbar CreateSnackbar()
        {
            return new Snackbar(CrossCurrentActivity.Current.AppContext);
        }

        private static ISnackbar CreateSnackbarWithAction()
        {
            return new SnackbarWithAction(CrossCurrentActivity.Current.AppContext);
         }

        public static ISnackbar Snackbar()
        {
            return CreateSnackbar();
        }

        public static ISnackbar SnackbarWithAction()
        {
            return CreateSnackbarWithAction();
        }
    }
}
