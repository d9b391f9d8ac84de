// Example: iNetNetAUTH used as its callers use it, against the SQL Server stand-in, which it starts in-process with
// example-data.xml on the port of the connection strings in App.config, and stops at the end.
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using iNetNetAUTH;
using SqlServerStandIn;

// Reads the ODIN and ODINCONNECT connection strings and the test tables, serves those tables over
// TDS on the port named in the ODIN data source, writes the library's encrypted connection file,
// and then makes iNetNetAUTH calls one after another, printing each result. The connection file is
// written before any other library call. The server runs only inside the using block, and leaving
// that block stops the listener and closes every client connection.
Directory.SetCurrentDirectory(AppContext.BaseDirectory); // the files that App.config names go beside the program
string strOdin = ConfigurationManager.ConnectionStrings["ODIN"].ConnectionString;
string strOc = ConfigurationManager.ConnectionStrings["ODINCONNECT"].ConnectionString;
DataSet dsData = new DataSet();
dsData.ReadXml("example-data.xml");

using (new TdsServer(dsData, int.Parse(new SqlConnectionStringBuilder(strOdin).DataSource.Split(',')[1])))
{
    UserInfo objCipher = new UserInfo();
    // Each line of the file is a name, a bar and a connection string, passed through Encrypting.
    File.WriteAllLines(ConfigParams.CONFIG_PATH, new[] { objCipher.Encrypting("ODIN|" + strOdin), objCipher.Encrypting("ODINCONNECT|" + strOc) });

    UserInfo objUser = new UserInfo().GetUserDetails("DEALER1", "GRP1");
    Console.WriteLine("UserInfo.GetUserDetails: DealerId " + objUser.DealerId + ", GroupId " + objUser.GroupId + ", OMIP " + objUser.OMIP
        + ", OC interactive " + objUser.OCInteractiveIPAddress + ":" + objUser.OCInteractivePort + ", send queue " + objUser.OCMsmqpath);

    Console.WriteLine("AuthenticateUser OC:   " + new ClsNetNetUtility(objUser.OCConString).AuthenticateUser("ocadmin", "oc#2026", "", "OC"));

    ClsNetNetUtility objOdin = new ClsNetNetUtility(objUser.OMConString);
    Console.WriteLine("AuthenticateUser ODIN: " + objOdin.AuthenticateUser("DEALER1", "Odin@123", "", "ODIN"));
    Console.WriteLine("SessionValidate:       " + objOdin.SessionValidate("DEALER1", "S-1001"));
    Console.WriteLine("IsValidSession:        " + objOdin.IsValidSession("DEALER1", "S-1001"));

    clsPreferences objPreferences = new clsPreferences(objUser.OMConString);
    objPreferences.SetPreference("DEALER1", "GRP1", "THEME", "dark", "DEALER1");
    Console.WriteLine("GetPreference THEME:   " + objPreferences.GetPreference("DEALER1", "GRP1", "THEME"));

    DataTable dtAnswer = objOdin.NetNetLiteAuthentication("LOGON|DEALER1|TXN-5001", objUser.OCMsmqpath, "TXN-5001", "S-1001", 5, "N");
    Console.WriteLine("NetNetLiteAuthentication: " + dtAnswer.Rows[0]["sLogonMessage"] + " (code " + dtAnswer.Rows[0]["nLogonStatusCode"]
        + "); the request is in " + Path.GetFullPath(objUser.OCMsmqpath));
}
