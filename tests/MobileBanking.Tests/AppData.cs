using System.Reflection;
using BankServer;

namespace MobileBanking.Tests
{
    /// <summary>The app's data on the phone, which every test class's phone shares in one test process.</summary>
    static class AppData
    {
        /// <summary>A value of the app's own settings store on the phone (read, or written when a value is given).</summary>
        public static string Setting(string name, string value = null)
        {
            var settings = typeof(AndroidMobileBanking.LoadingSplashActivity).Assembly.GetType("AndroidMobileBanking.Settings");
            var instance = settings.GetProperty("Instance").GetValue(null);
            var property = settings.GetProperty(name, BindingFlags.Instance | BindingFlags.NonPublic);
            if (value != null)
                property.SetValue(instance, value);
            return (string)property.GetValue(instance);
        }

        /// <summary>A phone registered with another bank server (an earlier test class) is made known to this one.</summary>
        public static void PhoneKnownTo(UserData user)
        {
            var id = Setting("DeviceID");
            if (id != "" && !user.Devices.Contains(id))
                user.Devices.Add(id);
        }
    }
}
