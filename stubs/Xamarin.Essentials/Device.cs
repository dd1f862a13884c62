// Stand-in for the Xamarin.Essentials package's device APIs that the app calls, for the console
// phone (stubs/Host). The phone's storage, its location and its output are set by the host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Xamarin.Essentials
{
    /// <summary>
    /// What the host tells the device stand-in: where the phone keeps its data, where it is, and
    /// where it prints what it does.
    /// </summary>
    public static class StandInDevice
    {
        public static string DataFolder { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".zenlero-phone");

        public static Location Location { get; set; }

        public static TextWriter Output { get; set; } = Console.Out;
    }

    /// <summary>
    /// Key-value pairs kept in a JSON file in the phone's data folder, so they outlive a restart.
    /// </summary>
    public static class Preferences
    {
        static string FilePath => Path.Combine(StandInDevice.DataFolder, "preferences.json");

        static Dictionary<string, string> Load()
        {
            return File.Exists(FilePath)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath))
                : new Dictionary<string, string>();
        }

        static void Save(Dictionary<string, string> values)
        {
            Directory.CreateDirectory(StandInDevice.DataFolder);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(values));
        }

        public static string Get(string key, string defaultValue)
        {
            return Load().TryGetValue(key, out string value) ? value : defaultValue;
        }

        public static void Set(string key, string value)
        {
            var values = Load();
            values[key] = value;
            Save(values);
        }

        public static void Remove(string key)
        {
            var values = Load();
            if (values.Remove(key))
                Save(values);
        }
    }

    public static class PhoneDialer
    {
        public static void Open(string number)
        {
            StandInDevice.Output.WriteLine("DIAL " + number);
        }
    }

    public static class Geolocation
    {
        public static Task<Location> GetLastKnownLocationAsync()
        {
            return Task.FromResult(StandInDevice.Location);
        }
    }

    public class Location
    {
        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }

    public class FeatureNotSupportedException : NotSupportedException
    {
    }

    public class PermissionException : UnauthorizedAccessException
    {
    }
}
