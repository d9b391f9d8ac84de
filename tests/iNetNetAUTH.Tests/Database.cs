using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.IO.Compression;
using System.Text;
using SqlServerStandIn;

namespace iNetNetAUTH.Tests
{
    /// <summary>The SQL Server stand-in on a free port, serving the tables that a test adds.</summary>
    public abstract class DatabaseTests : IDisposable
    {
        internal static readonly string[] DetailColumns =
        {
            "DealerCode", "GroupCode", "EMail", "DealerName", "DealerStatus", "Address1", "Address2", "City", "StatePin",
            "TelephoneNo", "FaxNo", "DealerId", "LogonStatus", "ExchangeSegmentId", "NSECTCLId", "NSECTCLBranchId",
            "BranchName", "LoginSegmentId", "LoginId", "LoginType", "DefaultProductType", "Category", "DOB", "PAN",
            "BankAC", "BankName", "Occupation", "Nationality", "DeleteStatus"
        };

        /// <summary>A connection string that no server answers.</summary>
        internal const string Unreachable = "Data Source=127.0.0.1,1;User ID=sa;Password=sa;Connect Timeout=1";

        private readonly Lazy<TdsServer> objServer;
        protected readonly DataSet dsData = new DataSet();

        protected DatabaseTests()
        {
            objServer = new Lazy<TdsServer>(() => new TdsServer(dsData, 0));
        }

        protected string ConnectionString
        {
            get { return objServer.Value.ConnectionString; }
        }

        public void Dispose()
        {
            if (objServer.IsValueCreated)
                objServer.Value.Dispose();
            SqlConnection.ClearAllPools(); // a later server may get the same port
        }

        /// <summary>Adds a table: its columns, comma-separated, typed after the first row's values.</summary>
        protected void Table(string strName, string strColumns, params object[][] rows)
        {
            DataTable dtTable = dsData.Tables.Add(strName);
            string[] columns = strColumns.Split(',');
            for (int i = 0; i < columns.Length; i++)
                dtTable.Columns.Add(columns[i], rows.Length > 0 ? rows[0][i].GetType() : typeof(string));
            foreach (object[] row in rows)
                dtTable.Rows.Add(row);
        }

        /// <summary>An ODIN user row: id, group, the password stored compressed, the category and its details.</summary>
        protected static object[] OdinUser(string strUserId, string strGroupId, string strPassword, int nCategory)
        {
            MemoryStream msPassword = new MemoryStream();
            using (ZLibStream objZip = new ZLibStream(msPassword, CompressionLevel.Optimal))
                objZip.Write(Encoding.ASCII.GetBytes(strPassword));
            object[] row = new object[4 + DetailColumns.Length];
            row[0] = strUserId;
            row[1] = strGroupId;
            row[2] = msPassword.ToArray();
            row[3] = nCategory;
            for (int i = 0; i < DetailColumns.Length; i++)
                row[4 + i] = DetailColumns[i] + "-" + strUserId;
            return row;
        }

        protected void OdinUsers(params object[][] rows)
        {
            Table("Users", "sUserId,sGroupId,Col169,nDealerCategory," + string.Join(",", DetailColumns), rows);
        }

        /// <summary>The detail XML that AuthenticateUser gives for an ODIN user.</summary>
        protected static string DetailXml(string strUserId)
        {
            StringBuilder sbXml = new StringBuilder();
            foreach (string strColumn in DetailColumns)
                sbXml.Append("<" + strColumn + ">" + strColumn + "-" + strUserId + "</" + strColumn + ">");
            return sbXml.ToString();
        }
    }
}
