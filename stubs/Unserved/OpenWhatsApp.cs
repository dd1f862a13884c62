// Stand-in for the Xamarin.Forms.OpenWhatsApp package, which no registry serves: opens a WhatsApp
// chat link through the platform's OpenUri.
using System;
using System.Linq;

namespace Xamarin.Forms.OpenWhatsApp
{
    public static class Chat
    {
        public static void Open(string number, string message)
        {
            string digits = new string(number.Where(char.IsDigit).ToArray());
            Device.OpenUri(new Uri("https://wa.me/" + digits + "?text=" + Uri.EscapeDataString(message)));
        }
    }
}
