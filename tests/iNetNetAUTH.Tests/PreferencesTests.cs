/*
 * Tests clsPreferences reading and writing a Preferences table keyed by user, group and preference
 * code, first through a reachable server and then through one that does not answer. SetPreference
 * returns 0 on success and -1 on failure. GetPreference returns the value or an empty string, and
 * GetPref returns a table, or null when the server fails. Failures go to the log file named by
 * CONST_STR_INETNETLOG.
 */
using System.IO;
using Xunit;

namespace iNetNetAUTH.Tests
{
    public class PreferencesTests : DatabaseTests
    {
        [Fact]
        public void APreferenceSetIsReadBackAndASecondSetReplacesIt()
        {
            // The table is added with no rows, so every column defaults to string.
            Table("Preferences", "sUserId,sGroupId,sPreferenceCode,sPreferenceValue,sEnteredBy");
            clsPreferences objPreferences = new clsPreferences(ConnectionString);
            new clsPreferences(Unreachable); // another instance's connection leaves this one's alone

            // The value holds an apostrophe, and reading it back unchanged shows it survives the
            // write.
            Assert.Equal(0, objPreferences.SetPreference("u1", "g1", "THEME", "Dealer's blue", "admin"));
            Assert.Equal("Dealer's blue", objPreferences.GetPreference("u1", "g1", "THEME"));
            // A second set for the same user, group and code replaces the value rather than adding
            // a row, since both reads then give only green.
            Assert.Equal(0, objPreferences.SetPreference("u1", "g1", "THEME", "green", "admin"));
            Assert.Equal("green", objPreferences.GetPreference("u1", "g1", "THEME"));
            Assert.Equal("green", objPreferences.GetPref("u1", "g1", "THEME").Rows[0][0]);
            // For a code with no row, GetPreference gives an empty string and GetPref an empty
            // table.
            Assert.Equal("", objPreferences.GetPreference("u1", "g1", "LAYOUT"));
            Assert.Equal(0, objPreferences.GetPref("u1", "g1", "LAYOUT").Rows.Count);
        }

        [Fact]
        public void AnUnreachableServerGivesNothingAndIsLogged()
        {
            string strLog = Path.Combine(TestSupport.NewFolder(), "error.log");
            // UseSettings clears every other appSetting, so only this log path is set.
            TestSupport.UseSettings("CONST_STR_INETNETLOG", strLog);
            clsPreferences objPreferences = new clsPreferences(Unreachable);

            Assert.Equal(-1, objPreferences.SetPreference("u1", "g1", "THEME", "green", "admin"));
            Assert.Equal("", objPreferences.GetPreference("u1", "g1", "THEME"));
            Assert.Null(objPreferences.GetPref("u1", "g1", "THEME"));
            string strEntries = File.ReadAllText(strLog);
            // Each failing method logs one entry naming the file and method, separated by " | ".
            Assert.Contains("clsPreferences.cs | SetPreference", strEntries);
            Assert.Contains("clsPreferences.cs | GetPreference", strEntries);
            Assert.Contains("clsPreferences.cs | GetPref |", strEntries);
        }
    }
}
