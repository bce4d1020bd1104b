// Stand-in for Syncfusion.Licensing, which no registry serves here. It cannot check a key, so it refuses
// every key, and SfCalendar shows that its licence is not valid.
namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        internal static bool IsValid { get; private set; }

        public static void RegisterLicense(string licenseKey)
        {
            IsValid = false;
        }
    }
}
