// Stand-in for Xamarin.Essentials, whose desktop build throws: preferences kept in a JSON file
// under the user's local application data folder, network access read from this machine's
// interfaces, the app's version and settings screen, and the launcher (no browser here: it prints).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text.Json;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        static readonly string FilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            "Xamarin.Essentials", AppDomain.CurrentDomain.FriendlyName + ".preferences.json");
        static readonly object Gate = new object();

        public static string Get(string key, string defaultValue) => Read(key) ?? defaultValue;

        public static bool Get(string key, bool defaultValue) => Read(key) is string s ? bool.Parse(s) : defaultValue;

        public static int Get(string key, int defaultValue) => Read(key) is string s ? int.Parse(s, CultureInfo.InvariantCulture) : defaultValue;

        public static DateTime Get(string key, DateTime defaultValue) => Read(key) is string s ? DateTime.FromBinary(long.Parse(s, CultureInfo.InvariantCulture)) : defaultValue;

        public static void Set(string key, string value) => Write(key, value);

        public static void Set(string key, bool value) => Write(key, value.ToString());

        public static void Set(string key, int value) => Write(key, value.ToString(CultureInfo.InvariantCulture));

        public static void Set(string key, DateTime value) => Write(key, value.ToBinary().ToString(CultureInfo.InvariantCulture));

        public static bool ContainsKey(string key) => Read(key) != null;

        public static void Remove(string key) => Write(key, null);

        public static void Clear()
        {
            lock (Gate)
                Save(new Dictionary<string, string>());
        }

        static string Read(string key)
        {
            lock (Gate)
                return Load().TryGetValue(key, out var value) ? value : null;
        }

        static void Write(string key, string value)
        {
            lock (Gate)
            {
                var values = Load();
                if (value == null)
                    values.Remove(key);
                else
                    values[key] = value;
                Save(values);
            }
        }

        static Dictionary<string, string> Load() => File.Exists(FilePath)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
            : new Dictionary<string, string>();

        static void Save(Dictionary<string, string> values)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
        }
    }

    public enum NetworkAccess
    {
        Unknown,
        None,
        Local,
        ConstrainedInternet,
        Internet
    }

    public static class Connectivity
    {
        /// <summary>
        /// Any network interface that is up and not loopback counts as Internet; otherwise the
        /// result is Local. This stub never reports None, ConstrainedInternet or Unknown, which
        /// Xamarin.Essentials can report.
        /// </summary>
        public static NetworkAccess NetworkAccess => NetworkInterface.GetAllNetworkInterfaces()
            .Any(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
            ? NetworkAccess.Internet
            : NetworkAccess.Local;
    }

    public static class AppInfo
    {
        /// <summary>
        /// The version is read from the assembly of the running Application subclass, as three
        /// parts, and is null when there is no current Application. Xamarin.Essentials reads the
        /// installed app's version instead.
        /// </summary>
        public static string VersionString => Xamarin.Forms.Application.Current?.GetType().Assembly.GetName().Version?.ToString(3);

        /// <summary>
        /// This only prints a line, and no settings screen opens.
        /// </summary>
        public static void ShowSettingsUI() => Console.WriteLine("[AppInfo] the app's settings screen opens");
    }

    public static class Launcher
    {
        public static Task OpenAsync(string uri)
        {
            Console.WriteLine($"[Launcher] {uri}");
            return Task.CompletedTask;
        }
    }
}
