using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace MobileBanking.Tests
{
    /// <summary>The user's documents folder, made once for the whole test run before any test touches DataAccess.</summary>
    static class Documents
    {
        /// <summary>
        /// DataAccess's logger writes under the documents folder, which .NET reports only once it exists; the phone makes
        /// it in its own home for the app, the test run makes it in the machine user's home, whatever the class order.
        /// </summary>
        [ModuleInitializer]
        internal static void Create() => Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Documents"));
    }
}
