/*
 * Decides when to ask the user for a rating, using values stored in device preferences. Each read
 * of ShouldShowRatingDialog counts one more game. When the count reaches 15, the dialog is allowed
 * once and the feature then switches itself off.
 */
using Xamarin.Essentials;

namespace ZalnoVex.Helpers
{
    public static class RatingHelper
    {
        private const string _userWantsToRateKey = "UserWantsToRate";
        private const string _numberOfGamesKey = "NumberOfGames";

        /// <summary>
        /// Reading this property has side effects. The counter starts at 1, so reads one to
        /// fourteen store 2 through 15 and return false, and the fifteenth read returns true.
        /// </summary>
        public static bool ShouldShowRatingDialog
        {
            get
            {
                if (!Preferences.Get(_userWantsToRateKey, true))
                {
                    return false;
                }

                int numberOfGames = Preferences.Get(_numberOfGamesKey, 1);
                AnalyticsHelper.TrackEvent(AnalyticsHelper.CategoryRatingHelper, $"NumberOfGames-{numberOfGames}");

                if (numberOfGames >= 15)
                {
                    // Clearing the flag makes every later read stop at the first check and return
                    // false.
                    UserDoesNotWantToRateForNow();
                    return true;
                }
                else
                {
                    Preferences.Set(_numberOfGamesKey, numberOfGames + 1);
                }

                return false;
            }
        }

        public static void UserDoesNotWantToRateForNow()
        {
            Preferences.Set(_userWantsToRateKey, false);
            AnalyticsHelper.TrackEvent(AnalyticsHelper.CategoryRatingHelper, "UserDoesNotWantToRateForNow");
        }
    }
}
