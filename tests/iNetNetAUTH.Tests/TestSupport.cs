using System;
using System.Configuration;
using System.IO;
using Xunit;

// The library's settings are static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace iNetNetAUTH.Tests
{
    internal static class TestSupport
    {
        /// <summary>Replaces the test host's appSettings, which ConfigurationManager reads, with the given key/value pairs.</summary>
        internal static void UseSettings(params string[] keysAndValues)
        {
            Configuration objConfig = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            objConfig.AppSettings.Settings.Clear();
            for (int i = 0; i < keysAndValues.Length; i += 2)
                objConfig.AppSettings.Settings.Add(keysAndValues[i], keysAndValues[i + 1]);
            objConfig.Save();
            ConfigurationManager.RefreshSection("appSettings");
        }

        internal static string NewFolder()
        {
            string strFolder = Path.Combine(Path.GetTempPath(), "inetnetauth-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(strFolder);
            return strFolder;
        }

        /// <summary>Writes a connection file as the library's callers do: each line made by UserInfo.Encrypting.</summary>
        internal static void WriteConnectionFile(string strPath, params string[] lines)
        {
            UserInfo objUserInfo = new UserInfo();
            File.WriteAllLines(strPath, Array.ConvertAll(lines, objUserInfo.Encrypting));
        }
    }
}
