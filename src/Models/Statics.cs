/*
 * Keeps app-wide settings in public static fields that can be reassigned at runtime. They hold the
 * Facebook app id, the base addresses for API, media and payment requests, and a channel handler
 * name.
 */
using Xamarin.Forms;

namespace ZaldaTia.Models
{
    public static class Statics
    {
        public static string FacebookAppId = "YOUR_FACEBOOK_APP_ID";

        public static string apiLink = "https://shop.example/api/";
        public static string MediaLink = "https://shop.example/Media/";
        public static string payLink = "https://shop.example/MobilePay";

        public static string ChannelHandler = "GLOBAL_HANDLER";
    }


}
