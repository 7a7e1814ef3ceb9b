// Stand-in for the device's storage behind Xamarin.Essentials' Preferences and SecureStorage (the
// served package throws off a phone): values are kept in memory for the life of the process.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public static string Get(string key, string defaultValue) => values.TryGetValue(key, out var value) ? value : defaultValue;

        public static void Set(string key, string value) => values[key] = value;

        public static void Remove(string key) => values.Remove(key);
    }

    public static class SecureStorage
    {
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public static Task<string> GetAsync(string key) => Task.FromResult(values.TryGetValue(key, out var value) ? value : null);

        public static Task SetAsync(string key, string value)
        {
            values[key] = value;
            return Task.CompletedTask;
        }
    }
}
