// Stand-in for Plugin.StoreReview: the app store's review prompt is a host service, so the
// request is written to standard output.
using System;

namespace Plugin.StoreReview
{
    public class CrossStoreReview
    {
        public static CrossStoreReview Current { get; } = new CrossStoreReview();

        public void RequestReview(bool testMode)
        {
            Console.WriteLine($"StoreReview: review requested (test mode {testMode})");
        }
    }
}
