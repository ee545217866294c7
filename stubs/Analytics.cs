// Stand-in for Microsoft.AppCenter.Analytics: the analytics service is not rebuilt, so each event
// and its properties are written to standard output.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        /// <summary>
        /// Analytics is on from the start, as it is once the service has been started.
        /// </summary>
        public static Task<bool> IsEnabledAsync()
        {
            return Task.FromResult(true);
        }

        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            var details = properties == null ? "" : " " + string.Join(", ", properties.Select(p => p.Key + "=" + p.Value));
            Console.WriteLine($"Analytics: {name}{details}");
        }
    }
}
