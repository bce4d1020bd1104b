// Stand-in for Xamarin.Forms.OpenWhatsApp, which no registry serves here: a chat is handed on to the
// platform as a WhatsApp address.
using System;

namespace Xamarin.Forms.OpenWhatsApp
{
    public static class Chat
    {
        public static void Open(string number, string message)
        {
            Device.OpenUri(new Uri("whatsapp://send?phone=" + Uri.EscapeDataString(number ?? "")
                + (string.IsNullOrEmpty(message) ? "" : "&text=" + Uri.EscapeDataString(message))));
        }
    }
}
