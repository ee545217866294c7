// Stand-in for Xamarin.Essentials.SecureStorage, whose net10.0 build only throws: values are kept
// in a JSON file under the user's local application data folder, so they survive a restart.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class SecureStorage
    {
        private static readonly object _lock = new object();

        private static string StorePath => Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
            "Starbeam", "securestorage.json");

        /// <summary>
        /// A key never set gives null.
        /// </summary>
        public static Task<string> GetAsync(string key)
        {
            lock (_lock)
            {
                Read().TryGetValue(key, out var value);
                return Task.FromResult(value);
            }
        }

        public static Task SetAsync(string key, string value)
        {
            lock (_lock)
            {
                var values = Read();
                values[key] = value;
                Directory.CreateDirectory(Path.GetDirectoryName(StorePath));
                File.WriteAllText(StorePath, JsonSerializer.Serialize(values));
            }
            return Task.CompletedTask;
        }

        private static Dictionary<string, string> Read()
        {
            if (!File.Exists(StorePath))
            {
                return new Dictionary<string, string>();
            }
            return JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(StorePath));
        }
    }
}
