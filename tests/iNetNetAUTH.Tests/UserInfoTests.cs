/*
 * Tests UserInfo.GetUserDetails in each mode chosen by appSettings. CONST_USERINFO_FLAG ON takes
 * values from GenericBL. keys, while OFF takes addresses from local settings.
 * CONST_SINGLE_USER_INTERFACE_FLAG ON reads an OdinConfiguration row through the ODINCONNECT
 * database, and with neither flag only connection strings are filled. Connection strings come from
 * the file named by Configpath, whose lines are Encrypting output that decrypts to NAME|value
 * entries separated by newlines. Each test writes that file into its own temp folder and sets the
 * settings before calling GetUserDetails.
 */
using System.IO;
using Xunit;

namespace iNetNetAUTH.Tests
{
    public class UserInfoTests : DatabaseTests
    {
        /// <summary>
        /// Each test gets a fresh temp folder, since xUnit builds a new class instance for every
        /// test.
        /// </summary>
        private readonly string strFolder = TestSupport.NewFolder();

        /// <summary>
        /// Every line is encrypted as a whole, so one line can carry several NAME|value entries
        /// joined by a newline.
        /// </summary>
        private string ConnectionFile(params string[] lines)
        {
            string strPath = Path.Combine(strFolder, "connections.cfg");
            TestSupport.WriteConnectionFile(strPath, lines);
            return strPath;
        }

        [Fact]
        public void ConnectionFileLinesAreReadBackUntilABadLineStopsTheRead()
        {
            string strConfig = ConnectionFile("ODINCONNECT|oc-db\nODIN|om-db", "PMS|pms-db");
            // After two good lines comes "%%%%", which is not Encrypting output, and then a valid
            // WEBADMIN line. Reading stops at the bad line, so WEBADMIN stays empty and the
            // failure is logged under ReadConnectionStrings.
            File.AppendAllLines(strConfig, new[] { "%%%%", new UserInfo().Encrypting("WEBADMIN|admin-db") });
            string strLog = Path.Combine(strFolder, "error.log");
            TestSupport.UseSettings("Configpath", strConfig, "CONST_STR_INETNETLOG", strLog);

            UserInfo objUser = new UserInfo().GetUserDetails("dealer1");

            Assert.Equal("dealer1", objUser.DealerId);
            Assert.Equal("oc-db", objUser.OCConString);
            Assert.Equal("om-db", objUser.OMConString);
            Assert.Equal("pms-db", objUser.PMSConString);
            Assert.Equal("", objUser.WEBADMINConString);
            Assert.Contains("UserInfo.cs | ReadConnectionStrings", File.ReadAllText(strLog));
        }

        [Fact]
        public void BusinessLibraryModeTakesTheLibrarysValuesInBothOverloads()
        {
            TestSupport.UseSettings("CONST_USERINFO_FLAG", "ON", "GenericBL.OMIP", "om-host",
                "GenericBL.OCProfileDBConString", "profile-db", "GenericBL.ODINMsmqpath", "odin-queue",
                "GenericBL.AuthenticateServiceConString", "auth-db");

            // Both overloads are checked in one loop. In this mode OCConString takes the same
            // GenericBL value as OCProfileDBConString, and the response queue comes from
            // ODINMsmqpath.
            foreach (UserInfo objUser in new[] { new UserInfo().GetUserDetails("dealer1"), new UserInfo().GetUserDetails("dealer1", "g1") })
            {
                Assert.Equal("dealer1", objUser.DealerId);
                Assert.Equal("om-host", objUser.OMIP);
                Assert.Equal("profile-db", objUser.OCConString);
                Assert.Equal("profile-db", objUser.OCProfileDBConString);
                Assert.Equal("odin-queue", objUser.OrderRespMsmqpath);
                Assert.Equal("auth-db", objUser.AuthenticateServiceConString);
            }
        }

        [Fact]
        public void LocalSettingsModeTakesAddressesFromSettingsAndStringsFromTheFile()
        {
            // Configpath is the last pair, so its value at settings[^1] can be swapped for a new
            // file between the two runs.
            string[] settings = { "CONST_USERINFO_FLAG", "OFF", "CONST_SINGLE_USER_INTERFACE_FLAG", "OFF", "CONST_STR_ODINMANAGER_ID", "om-host",
                "CONST_VAL_IPADDR_FORMAT", "ipv4", "MgrQueuePath", "mgr-queue",
                "SendRequestPath", "http://send;http://trans;redis://session", "Configpath", null };

            settings[^1] = ConnectionFile("CHARTS|charts-db\nODIN|om-db\nEIPO|eipo-db");
            TestSupport.UseSettings(settings);
            UserInfo objUser = new UserInfo().GetUserDetails("dealer1");
            Assert.Equal("om-host", objUser.OMIP);
            // SendRequestPath is split on ';' into the send queue, the transaction queue and the
            // session Redis URL, in that order.
            Assert.Equal("http://send", objUser.OCMsmqpath);
            Assert.Equal("http://trans", objUser.OCTransMsmqpath);
            Assert.Equal("redis://session", objUser.OCSessionRedisURL);
            Assert.Equal("om-db", objUser.OMConString);
            Assert.Equal("eipo-db", objUser.EIPOConString);
            // A plain CHARTS entry fills both the intraday and the historic strings.
            Assert.Equal("charts-db", objUser.CHARTS_INTRADAY_ConString);
            Assert.Equal("charts-db", objUser.CHARTS_HISTORIC_ConString);
            // The one-argument overload leaves the address format empty, while the group overload
            // below fills it from CONST_VAL_IPADDR_FORMAT.
            Assert.Equal("", objUser.OCIntAddrFormat);

            settings[^1] = ConnectionFile("CHARTS_INTRADAY|intraday-db\nCHARTS_HISTORIC|historic-db");
            TestSupport.UseSettings(settings);
            objUser = new UserInfo().GetUserDetails("dealer1", "g1");
            Assert.Equal("g1", objUser.GroupId);
            Assert.Equal("ipv4", objUser.OCIntAddrFormat);
            Assert.Equal("mgr-queue", objUser.OrderRespMsmqpath);
            Assert.Equal("redis://session", objUser.OCSessionRedisURL);
            // Separate CHARTS_INTRADAY and CHARTS_HISTORIC entries each fill their own string.
            Assert.Equal("intraday-db", objUser.CHARTS_INTRADAY_ConString);
            Assert.Equal("historic-db", objUser.CHARTS_HISTORIC_ConString);
        }

        [Fact]
        public void WithNeitherFlagOnlyConnectionStringsAreFilled()
        {
            // No mode flag is set, so CONST_STR_ODINMANAGER_ID is ignored and only the file's
            // strings reach the user. GroupId stays empty even from the group overload.
            TestSupport.UseSettings("CONST_STR_ODINMANAGER_ID", "om-host", "Configpath", ConnectionFile("ODINCONNECT|oc-db\nLICENSING|licence-db"));

            UserInfo objUser = new UserInfo().GetUserDetails("dealer1", "g1");

            Assert.Equal("dealer1", objUser.DealerId);
            Assert.Equal("", objUser.GroupId);
            Assert.Equal("", objUser.OMIP);
            Assert.Equal("oc-db", objUser.OCConString);
            Assert.Equal("licence-db", objUser.LicensingConString);
        }

        /// <summary>
        /// These are the OdinConfiguration column names, in the order Configuration fills them.
        /// </summary>
        private const string ConfigurationColumns = "sDealerId,sGroupId,sInteractiveRemoteHostName,sInteractiveIPAddress,sOCOdinDSNString,"
            + "sOCInteractiveIPAddress,sOCInteractivePort,sOCBroadcastIP,sOCBroadcastPort,sOCInteractiveAddrFormat,sOCBcastAddrFormat,"
            + "sOCSendRequestPath,sOCProfileRequestPath,sOCFVRequestPath,sOCOrderRespQueuePath,sOCDSNString,sOCProfileDSNString,"
            + "sOCTransactionDSNString,sOCFeedDSNString";

        /// <summary>
        /// The dealer-specific values end in the dealer id, so an assertion can tell which row was
        /// picked.
        /// </summary>
        private static object[] Configuration(string strDealerId, string strGroupId, string strHostName)
        {
            return new object[] { strDealerId, strGroupId, strHostName, "ip-" + strDealerId, "om-" + strDealerId, "oc-ip", "9001", "bcast-ip", "9002",
                "ipv4", "ipv6", "http://send;http://trans;redis://session", "profile-queue", "fv-queue", "resp-queue", "oc-db", "profile-db", "trans-db", "feed-db" };
        }

        [Fact]
        public void ConfigurationDatabaseModeFillsTheUserFromTheActiveConfigurationRow()
        {
            Table("ActiveOC", "sUserId", new object[] { "oc1" });
            // There are two rows: a dealer id with an apostrophe and a set host name, and d2 with
            // an empty host name.
            Table("OdinConfiguration", ConfigurationColumns, Configuration("O'Neil", "g1", "om-host"), Configuration("d2", "g2", ""));
            TestSupport.UseSettings("CONST_SINGLE_USER_INTERFACE_FLAG", "ON", "PGWQueue", "pg-queue",
                "Configpath", ConnectionFile("ODINCONNECT|" + ConnectionString, "ODINCONFIG|" + ConnectionString + "\nMUTUALFUND|mf-db"));

            // The trailing space is trimmed, as DealerId comes back without it, and the apostrophe
            // has to survive in the lookup. This row has a host name, so OMIP is that host name.
            UserInfo objUser = new UserInfo().GetUserDetails("O'Neil ");
            Assert.Equal("O'Neil", objUser.DealerId);
            Assert.Equal("om-host", objUser.OMIP);
            Assert.Equal("om-O'Neil", objUser.OMConString);
            Assert.Equal("http://send", objUser.OCMsmqpath);
            Assert.Equal("http://trans", objUser.OCTransMsmqpath);
            Assert.Equal("redis://session", objUser.OCSessionRedisURL);
            Assert.Equal("pg-queue", objUser.PGMsmqpath);
            // MUTUALFUND shares a line with ODINCONFIG. This one-argument call leaves MFConString
            // empty, while the group call below fills it.
            Assert.Equal("", objUser.MFConString);

            objUser = new UserInfo().GetUserDetails("d2", "g2");
            Assert.Equal("g2", objUser.GroupId);
            // d2's row has an empty host name, so OMIP falls back to its IP address column.
            Assert.Equal("ip-d2", objUser.OMIP);
            Assert.Equal("bcast-ip", objUser.OCBroadcastIPAddress);
            Assert.Equal("resp-queue", objUser.OrderRespMsmqpath);
            Assert.Equal("profile-db", objUser.OCProfileDBConString);
            // PMS_ODINConString takes the row's OdinDSN column, as OMConString does.
            Assert.Equal("om-d2", objUser.PMS_ODINConString);
            Assert.Equal("mf-db", objUser.MFConString);
            Assert.Equal("redis://session", objUser.OCSessionRedisURL);
            // No row matches d2 with group g1, so the user comes back with an empty DealerId
            // rather than null.
            Assert.Equal("", new UserInfo().GetUserDetails("d2", "g1").DealerId);
        }

        [Fact]
        public void ConfigurationDatabaseModeNeedsAUserIdAndAnOdinConnectEntry()
        {
            string[] settings = { "CONST_SINGLE_USER_INTERFACE_FLAG", "ON", "CONST_STR_ODINMANAGER_ID", "om-host", "Configpath", null };
            settings[^1] = ConnectionFile("ODINCONNECT|" + Unreachable + "\nODIN|om-db");
            TestSupport.UseSettings(settings);
            // With a blank user id the result still carries the group, OMIP from
            // CONST_STR_ODINMANAGER_ID and ODIN from the file, even though ODINCONNECT names a
            // server that does not answer.
            UserInfo objUser = new UserInfo().GetUserDetails(" ", "g1");
            Assert.Equal("g1", objUser.GroupId);
            Assert.Equal("om-host", objUser.OMIP);
            Assert.Equal("om-db", objUser.OMConString);

            settings[^1] = ConnectionFile("ODIN|om-db");
            TestSupport.UseSettings(settings);
            // Without an ODINCONNECT entry, this mode returns null from both overloads.
            Assert.Null(new UserInfo().GetUserDetails("d1"));
            Assert.Null(new UserInfo().GetUserDetails("d1", "g1"));
        }
    }
}
