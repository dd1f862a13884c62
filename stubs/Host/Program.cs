// The phone stand-in's start: runs the app on a text screen, one typed command a line.
// Options: --api URL (the backend), --data DIR (the phone's storage), --location LAT,LON.
using System;
using System.Globalization;
using Xamarin.Essentials;

namespace ZenleRo.Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string api = null, data = null;
            Location location = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--api": api = args[i + 1]; break;
                    case "--data": data = args[i + 1]; break;
                    case "--location":
                        string[] parts = args[i + 1].Split(',');
                        location = new Location(double.Parse(parts[0], CultureInfo.InvariantCulture), double.Parse(parts[1], CultureInfo.InvariantCulture));
                        break;
                    default:
                        Console.Error.WriteLine("unknown option " + args[i]);
                        return 2;
                }
            }
            var phone = new Phone(Console.Out, api, data, location);
            phone.Start();
            string line;
            while (!phone.Closed && (line = Console.ReadLine()) != null)
            {
                if (line.Trim() == "quit")
                    break;
                phone.Run(line);
            }
            return phone.Crashed ? 1 : 0;
        }
    }
}
