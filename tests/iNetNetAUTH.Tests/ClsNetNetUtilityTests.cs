/*
 * Exercises ClsNetNetUtility against tables the test adds to the shared DataSet of the
 * DatabaseTests base, and against the Unreachable connection string for the failure paths. Each
 * test builds its rows first and only then creates a utility on ConnectionString, because the base
 * starts its server on the first read of that property. The tests cover the session checks, the
 * user detail lookup, the OC and ODIN logon paths of AuthenticateUser with their exact XML
 * answers, and the queued logon. That queued logon drops a request file into a folder and reads
 * the answer back from a table.
 */
using System;
using System.Data;
using System.IO;
using System.Xml.Linq;
using Xunit;

namespace iNetNetAUTH.Tests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so the constructor's Sessions row and the base's
    /// DataSet start fresh every time.
    /// </summary>
    public class ClsNetNetUtilityTests : DatabaseTests
    {
        /// <summary>
        /// These are the exact answers SessionValidate gives, and the tests compare whole strings,
        /// so any change in element order or spacing in the answer breaks them.
        /// </summary>
        private const string Success = "<Response><Code>10000</Code><Message>AUTHENTICATION SUCCESS</Message></Response>";
        private const string Failure = "<Response><Code>10104</Code><Message>AUTHENTICATION FAILED</Message></Response>";

        public ClsNetNetUtilityTests()
        {
            // There is one session row: user u1 with session s1 in group g1. Every session check
            // below passes for u1/s1 and fails for s2, which has no row.
            Table("Sessions", "sUserId,sSessionId,sGroupId", new object[] { "u1", "s1", "g1" });
        }

        [Fact]
        public void SessionValidateAnswersInXml()
        {
            ClsNetNetUtility objUtility = new ClsNetNetUtility(ConnectionString);
            Assert.Equal(Success, objUtility.SessionValidate("u1", "s1"));
            Assert.Equal(Failure, objUtility.SessionValidate("u1", "s2"));
            // The three-argument overload also matches the group, so g2 fails even though the
            // u1/s1 pair exists.
            Assert.Equal(Success, objUtility.SessionValidate("u1", "s1", "g1"));
            Assert.Equal(Failure, objUtility.SessionValidate("u1", "s1", "g2"));

            // A server that does not answer yields code 10001 followed by a message whose text is
            // not fixed, hence StartsWith rather than Equal.
            Assert.StartsWith("<Response><Code>10001</Code><Message>", new ClsNetNetUtility(Unreachable).SessionValidate("u1", "s1"));
            Assert.Equal(Success, objUtility.SessionValidate("u1", "s1")); // another instance's connection leaves this one's alone
        }

        [Fact]
        public void SessionChecksKnowAKnownSessionOnly()
        {
            ClsNetNetUtility objUtility = new ClsNetNetUtility(ConnectionString);
            // Every session-check overload is wrapped to the same (user, session) shape so that
            // one loop asserts the same pass and fail pair for all seven. The extra arguments are
            // held fixed at "Y" and group g1.
            Func<string, string, bool>[] checks =
            {
                objUtility.IsValidSession,
                (u, s) => objUtility.IsValidSession(u, s, "Y"),
                (u, s) => objUtility.IsValidXPlazaSession(u, s, "g1"),
                (u, s) => objUtility.IsValidXPlazaSession(u, s, "Y", "g1"),
                objUtility.IsValidRetailSession,
                objUtility.IsValidWebAdminSession,
                objUtility.IsValidIPOSession
            };
            foreach (Func<string, string, bool> fnCheck in checks)
            {
                Assert.True(fnCheck("u1", "s1"));
                Assert.False(fnCheck("u1", "s2"));
            }
            // The four-argument XPlaza check compares the group as well, so a wrong group fails
            // for a session that otherwise matches.
            Assert.False(objUtility.IsValidXPlazaSession("u1", "s1", "Y", "g2"));
        }

        [Fact]
        public void GetUserDetailsGivesTheUsersRowOrAnErrorColumn()
        {
            // OdinUser fills each detail column with "<column>-<user>", so the DealerName of u4
            // reads DealerName-u4.
            OdinUsers(OdinUser("u4", "g1", "pw4", 4));

            DataTable dtUser = new ClsNetNetUtility(ConnectionString).GetUserDetails("u4");
            Assert.Single(dtUser.Rows);
            Assert.Equal("DealerName-u4", dtUser.Rows[0]["DealerName"]);

            // On a connection failure GetUserDetails does not throw. It returns a table whose
            // first column is Error, holding a non-empty text.
            dtUser = new ClsNetNetUtility(Unreachable).GetUserDetails("u4");
            Assert.Equal("Error", dtUser.Columns[0].ColumnName);
            Assert.NotEqual("", dtUser.Rows[0]["Error"]);
        }

        [Fact]
        public void OcLogonSendsTheDesPasswordAndAnswersWithTheCodesMessage()
        {
            // The stored OC password is the Encrypting output of the plain text, so a logon with
            // "secret" matches the row.
            UserInfo objCipher = new UserInfo();
            Table("OCUsers", "sUserId,sPassword,Category,UserType,TermId,MarketAllowed,SessionType,OMSPassword,PasswordExpiryDays,BcastTimeInterval,UserLastLogonTime,AccountExpiryDays,LoginAllowed,GroupId,RegistrationKey",
                new object[] { "oc1", objCipher.Encrypting("secret"), 4, "1", "T1", "NSE", "2", new byte[] { 0x0A, 0xFF }, 30, "5", "20261201", 90, "1", "g1", "KEY1" });
            ClsNetNetUtility objUtility = new ClsNetNetUtility(ConnectionString);
            // Every OC answer, whether success, wrong password or change, carries the same user
            // columns in table order. OMSPassword is a byte array and appears as dash-separated
            // hex pairs, so 0x0A, 0xFF gives 0A-FF.
            string strColumns = "<Category>4</Category><UserType>1</UserType><TermId>T1</TermId><MarketAllowed>NSE</MarketAllowed><SessionType>2</SessionType>"
                + "<OMSPassword>0A-FF</OMSPassword><PasswordExpiryDays>30</PasswordExpiryDays><BcastTimeInterval>5</BcastTimeInterval>"
                + "<UserLastLogonTime>20261201</UserLastLogonTime><AccountExpiryDays>90</AccountExpiryDays><LoginAllowed>1</LoginAllowed><GroupId>g1</GroupId><RegistrationKey>KEY1</RegistrationKey>";

            Assert.Equal("<Response><Code>10000</Code>" + strColumns + "<Message>Logon success</Message></Response>", objUtility.AuthenticateUser("oc1", "secret", "", "OC"));
            // The product name is compared without regard to case: "oc" reaches the same OC path
            // as "OC".
            Assert.Equal("<Response><Code>10001</Code>" + strColumns + "<Message>Incorrect Login ID/Password</Message></Response>", objUtility.AuthenticateUser("oc1", "wrong", "", "oc"));
            // A non-empty new password replaces the stored one and changes both code and message.
            // The next call proves the write by logging on with "changed".
            Assert.Equal("<Response><Code>10006</Code>" + strColumns + "<Message>New Password Changed Successfully</Message></Response>", objUtility.AuthenticateUser("oc1", "secret", "changed", "OC"));
            Assert.Contains("<Code>10000</Code>", objUtility.AuthenticateUser("oc1", "changed", "", "OC"));
            // An unknown user gets an empty Code element and no user columns at all.
            Assert.Equal("<Response><Code></Code><Message>No records found</Message></Response>", objUtility.AuthenticateUser("nobody", "secret", "", "OC"));
        }

        [Fact]
        public void OdinLogonUnpacksTheStoredPasswordAndValidatesItByCategory()
        {
            object[] objMarkupUser = OdinUser("u6", "g2", "pw6", 5);
            // Detail values start at row index 4, after the user id, group, compressed password
            // and category. This dealer name holds an ampersand and angle brackets.
            objMarkupUser[4 + Array.IndexOf(DetailColumns, "DealerName")] = "Shah & Sons <Retail>";
            OdinUsers(OdinUser("u4", "g1", "pw4", 4), OdinUser("u5", "g2", "pw5", 5), objMarkupUser);
            ClsNetNetUtility objUtility = new ClsNetNetUtility(ConnectionString);
            // A failed ODIN logon gives only the message, with no Code element and no detail
            // columns.
            const string Wrong = "<Response><Message>Incorrect Login ID/Password</Message></Response>";

            // u4 is category 4 and u5 category 5. Each logs on with its own password and fails
            // with the other's, so both category branches check the unpacked password.
            Assert.Equal("<Response><Message>Logon success</Message>" + DetailXml("u4") + "</Response>", objUtility.AuthenticateUser("u4", "pw4", "", "ODIN"));
            Assert.Equal(Wrong, objUtility.AuthenticateUser("u4", "pw5", "", "ODIN"));
            Assert.Equal("<Response><Message>Logon success</Message>" + DetailXml("u5") + "</Response>", objUtility.AuthenticateUser("u5", "pw5", "", "ODIN"));
            Assert.Equal(Wrong, objUtility.AuthenticateUser("u5", "pw4", "", "ODIN"));

            int nPasswordWrites = 0;
            // From here on this counts writes to the stored password column Col169 through the
            // DataSet's ColumnChanged event.
            dsData.Tables["Users"].ColumnChanged += (objSender, e) => nPasswordWrites += e.Column.ColumnName == "Col169" ? 1 : 0;
            Assert.StartsWith("<Response><Message>New Password Changed Successfully</Message>", objUtility.AuthenticateUser("u4", "pw4", "new4", "ODIN"));
            // XElement.Parse fails on unescaped markup and turns entities back into raw text. So
            // the DealerName equality below shows the name was escaped on output, not dropped.
            XElement objAnswer = XElement.Parse(objUtility.AuthenticateUser("u6", "pw6", "new6", "ODIN"));
            Assert.Equal("New Password Changed Successfully", objAnswer.Element("Message").Value);
            Assert.Equal("Shah & Sons <Retail>", objAnswer.Element("DealerName").Value);
            Assert.Equal(2, nPasswordWrites); // each validate procedure runs once a logon
        }

        [Fact]
        public void OdinPlazaLogonLooksTheUserUpInItsGroupAndStoresANewPassword()
        {
            OdinUsers(OdinUser("u4", "g1", "pw4", 4));
            ClsNetNetUtility objUtility = new ClsNetNetUtility(ConnectionString);

            // The six-argument overload looks the user up in the given group. u4 is in g1, so g2
            // finds no row.
            Assert.Equal("<Response><Message>No records found</Message></Response>", objUtility.AuthenticateUser("u4", "pw4", "", "ODIN", "g2", "ON"));
            // With the right group and a new password, the answer is the change message followed
            // by the user's details, starting at DealerCode.
            Assert.StartsWith("<Response><Message>New Password Changed Successfully</Message><DealerCode>", objUtility.AuthenticateUser("u4", "pw4", "new4", "ODIN", "g1", "ON"));
            // The plain four-argument logon then succeeds with new4, which shows that the group
            // overload wrote the new password back to Users.
            Assert.StartsWith("<Response><Message>Logon success</Message>", objUtility.AuthenticateUser("u4", "new4", "", "ODIN"));
        }

        [Fact]
        public void QueuedLogonWritesTheRequestAndWaitsForTheAnswer()
        {
            DateTime dtLogon = new DateTime(2026, 12, 1, 9, 30, 0);
            const string Columns = "nLogonStatus,sSessionId,nLogonStatusCode,sGroupId,nExpiryDays,sLogonMessage,nLastLogonTime,nLoginAllowed,nStatus";
            Table("LogonSessions", Columns, new object[] { 0, "s1", 0, "g1", 0, "", dtLogon, 0, 0 });
            // LogonAnswers is keyed by transaction id and only t1 has a row, while LogonSessions
            // holds the session's row with empty values.
            Table("LogonAnswers", "sTransactionId," + Columns, new object[] { "t1", 1, "s1", 10000, "g1", 30, "Logon success", dtLogon, 1, 1 });
            string strQueue = TestSupport.NewFolder();
            ClsNetNetUtility objUtility = new ClsNetNetUtility(ConnectionString);

            // The request text is written as one file into the queue folder, and the answer row
            // for t1 comes back with the LogonAnswers values, including the logon time.
            DataTable dtAnswer = objUtility.NetNetLiteAuthentication("LOGON|u1|t1", strQueue, "t1", "s1", 3, "N");
            Assert.Equal("Logon success", dtAnswer.Rows[0]["sLogonMessage"]);
            Assert.Equal(dtLogon, dtAnswer.Rows[0]["nLastLogonTime"]);
            Assert.Equal("LOGON|u1|t1", File.ReadAllText(Assert.Single(Directory.GetFiles(strQueue))));

            // t2 has no answer row, so the call ends with "No response from the server". Its
            // request file is still written, leaving two files in the folder.
            dtAnswer = objUtility.NetNetLiteAuthentication("LOGON|u1|t2", strQueue, "t2", "s1", 3, "N", "m1");
            Assert.Equal("No response from the server", dtAnswer.Rows[0]["sLogonMessage"]);
            Assert.Equal(2, Directory.GetFiles(strQueue).Length);

            ClsNetNetUtility objDown = new ClsNetNetUtility(Unreachable);
            // With no server, both overloads return the exception text in sLogonMessage instead of
            // throwing, and that text begins with the SqlException type name.
            foreach (DataTable dtFailed in new[] { objDown.NetNetLiteAuthentication("LOGON", strQueue, "t1", "s1", 1, "N"), objDown.NetNetLiteAuthentication("LOGON", strQueue, "t1", "s1", 1, "N", "m1") })
                Assert.StartsWith("System.Data.SqlClient.SqlException", dtFailed.Rows[0]["sLogonMessage"].ToString());
        }
    }
}
