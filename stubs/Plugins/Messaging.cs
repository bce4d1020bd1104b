// Stand-in for Xam.Plugins.Messaging, which no registry serves here: the phone dialer hands the number
// on to the platform as a tel: address.
using System;
using Xamarin.Forms;

namespace Plugin.Messaging
{
    public interface IPhoneCallTask
    {
        bool CanMakePhoneCall { get; }
        void MakePhoneCall(string number, string name = null);
    }

    public interface IMessaging
    {
        IPhoneCallTask PhoneDialer { get; }
    }

    public static class CrossMessaging
    {
        public static IMessaging Current { get; } = new Messaging();

        class Messaging : IMessaging, IPhoneCallTask
        {
            public IPhoneCallTask PhoneDialer => this;

            public bool CanMakePhoneCall => true;

            public void MakePhoneCall(string number, string name = null)
            {
                Device.OpenUri(new Uri("tel:" + number));
            }
        }
    }
}
