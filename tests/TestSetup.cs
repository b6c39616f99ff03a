using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace Tanks_Classic.Tests
{
    static class TestSetup
    {
        /// <summary>
        /// Saved games go to a folder of the test run's own, not the user's.
        /// </summary>
        [ModuleInitializer]
        internal static void Init()
        {
            string data = Path.Combine(Path.GetTempPath(), "tanks-tests-" + Environment.ProcessId);
            Directory.CreateDirectory(data);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", data);
        }
    }
}
