/*
 * Checks ConfigParams, which reads appSettings through ConfigurationManager, and
 * ErrorLog.WriteLog. When a GenericBL.-prefixed key is present its value wins over the local key
 * and LEGACY_LOGGING turns false. WriteLog appends one line per call, ending in file, method and
 * message, and does not throw when the log path cannot be written.
 */
using System.IO;
using Xunit;

namespace iNetNetAUTH.Tests
{
    public class SettingsAndLogTests
    {
        [Fact]
        public void SharedValuesWinOverLocalKeysAndLegacyLoggingSaysWhichWasTaken()
        {
            // Only local keys are set, so the local values come back and LEGACY_LOGGING is true.
            TestSupport.UseSettings("CONST_SINGLE_USER_INTERFACE_FLAG", "OFF", "CONST_STR_INETNETLOG", "local.log");
            Assert.Equal("OFF", ConfigParams.SINGLE_INTERFACE_FLAG);
            Assert.Equal("local.log", ConfigParams.ERRORLOG_PATH);
            Assert.True(ConfigParams.LEGACY_LOGGING);

            // Both the local and the GenericBL. keys are set, and the shared ones win.
            TestSupport.UseSettings("CONST_SINGLE_USER_INTERFACE_FLAG", "OFF", "CONST_STR_INETNETLOG", "local.log",
                "GenericBL.SINGLEINTERFACE_ACTIVE_STATUS", "ON", "GenericBL.CONST_STR_LOG", "shared.log");
            Assert.Equal("ON", ConfigParams.SINGLE_INTERFACE_FLAG);
            Assert.Equal("shared.log", ConfigParams.ERRORLOG_PATH);
            Assert.False(ConfigParams.LEGACY_LOGGING);
        }

        [Fact]
        public void WriteLogAppendsTheEntryAndAnUnwritableLogDoesNotThrow()
        {
            string strLog = Path.Combine(TestSupport.NewFolder(), "error.log");
            TestSupport.UseSettings("CONST_STR_INETNETLOG", strLog);
            ErrorLog.WriteLog("Caller.cs", "Method", "first");
            ErrorLog.WriteLog("Caller.cs", "Method", "second");
            string[] entries = File.ReadAllLines(strLog);
            Assert.Equal(2, entries.Length);
            Assert.EndsWith("Caller.cs | Method | second", entries[1]);

            // This path puts a file under the earlier log file, which cannot serve as a folder, so
            // the write fails. The test passes as long as nothing is thrown.
            TestSupport.UseSettings("CONST_STR_INETNETLOG", Path.Combine(strLog, "under-a-file.log"));
            ErrorLog.WriteLog("Caller.cs", "Method", "lost");
        }
    }
}
