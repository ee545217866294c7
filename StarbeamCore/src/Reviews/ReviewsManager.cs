/*
 * Tracks a play count in secure storage and asks the store for a review once, after more than two
 * recorded plays. IncrementPlaysCount writes the count and GetCount reads it back, giving 0 for
 * missing or unparsable values. ShowReview stores a marker so that later calls skip the request.
 */
using System;
using Plugin.StoreReview;
using Xamarin.Essentials;

namespace StarbeamCore.Reviews
{
    public class ReviewsManager
    {
        public int GetCount
        {
            get
            {
                var val = SecureStorage.GetAsync("PlayerPlayCount").Result;
                int result = 0;
                try
                {
                    // int.Parse throws on null or non-numeric text, so a missing key resets
                    // storage to "0" and returns 0.
                    result = int.Parse(val);
                }
                catch(Exception)
                {
                    SecureStorage.SetAsync("PlayerPlayCount", "0");
                }
                return result;
            }
        }

        public void IncrementPlaysCount()
        {
            var val = SecureStorage.GetAsync("PlayerPlayCount").Result;
            if (string.IsNullOrEmpty(val))
            {
                SecureStorage.SetAsync("PlayerPlayCount", "1");
                return;
            }
            
            var playercount = 0;
            try
            {
                playercount = int.Parse(val);

            }
            finally
            {
                playercount++;
                SecureStorage.SetAsync("PlayerPlayCount", playercount.ToString());
            }
        }

        public void ShowReview()
        {
            // Needs at least three plays; for example, a count of 2 does nothing.
            if (GetCount > 2)
            {
                //Check if we've already asked for a review
                var reviewrequesteddate = SecureStorage.GetAsync("ReviewRequested").Result;
                // Any stored value counts as already asked, and the value itself is not otherwise
                // read.
                if (string.IsNullOrEmpty(reviewrequesteddate))
                {
                    CrossStoreReview.Current.RequestReview(false);
                    SecureStorage.SetAsync("ReviewRequested", DateTime.Now.ToString()); 
                }
            }
        }

    }
}
