// Part of the SQL Server stand-in (see TdsServer.cs): the stored procedures that iNetNetAUTH calls, worked out from
// their callers, each looking up, comparing, counting or storing for real in the tables of the stand-in's DataSet:
//   OCUsers       sUserId, sPassword (DES Base64 as the library sends it), then the logon columns Category ... RegistrationKey
//   Users         sUserId, sGroupId, Col169 (zlib-compressed password), nDealerCategory, then the 29 detail columns
//                 DealerCode ... DeleteStatus
//   Sessions      sUserId, sSessionId, sGroupId
//   LogonSessions the queued logon row of a session: nLogonStatus, sSessionId, nLogonStatusCode, sGroupId, nExpiryDays,
//                 sLogonMessage, nLastLogonTime, nLoginAllowed, nStatus
//   LogonAnswers  sTransactionId, then the same columns: the answer to a queued logon
//   Preferences   sUserId, sGroupId, sPreferenceCode, sPreferenceValue, sEnteredBy
//   ActiveOC      sUserId
//   OdinConfiguration sDealerId, sGroupId and the configuration columns that UserInfo reads
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace SqlServerStandIn
{
    internal class StoredProcedures
    {
        private const int FirstLogonColumn = 2;
        private const int FirstDetailColumn = 4;

        private readonly DataSet dsData;
        private readonly Dictionary<string, Func<string[], DataTable[]>> dicProcedures;

        internal StoredProcedures(DataSet dsData)
        {
            this.dsData = dsData;
            dicProcedures = new Dictionary<string, Func<string[], DataTable[]>>(StringComparer.OrdinalIgnoreCase)
            {
                { "stp_AuthenticateUser", AuthenticateUser },
                { "stp_GetUserPasswordNetNet", a => Select("Users", r => Is(r, "sUserId", a[0]) && (a.Length < 2 || Is(r, "sGroupId", a[1])), "Col169", "nDealerCategory") },
                { "stp_ValidateUserLogonInfo", a => ValidateLogon(a, r => a.Length < 5 || Is(r, "sGroupId", a[4])) },
                { "stp_ValidateWebInstUserLogonInfo", a => ValidateLogon(a, r => Is(r, "nDealerCategory", a[4])) },
                { "stp_GetSingleUserDetails", a => From("Users", r => Is(r, "sUserId", a[0]), FirstDetailColumn) },
                { "stp_ODINXPlazaSelect", a => Scalar(Count("Sessions", r => IsSession(r, a) && (a.Length < 3 || Is(r, "sGroupId", a[2])))) },
                { "stp_CheckAndUpdateSessionId", a => Scalar(Count("Sessions", r => Is(r, "sSessionId", a[0])) > 0 ? 0 : 1) },
                { "stp_BackOfficeSelect", SessionExists },
                { "stp_GetRetailClientSession", SessionExists },
                { "stp_GetSession", SessionExists },
                { "stp_NetNetLiteUserAuthentication", a => a[a.Length - 1] == "0"
                    ? From("LogonSessions", r => Is(r, "sSessionId", a[1]), 0)
                    : From("LogonAnswers", r => Is(r, "sTransactionId", a[0]), 1) },
                { "stp_GetTransactionTypeId", a => Scalar(Count("LogonAnswers", r => Is(r, "sTransactionId", a[0])) > 0 ? 1 : 0) },
                { "stp_SetPreferenceValue", SetPreferenceValue },
                { "stp_GetPreferenceValue", a => Select("Preferences", r => IsPreference(r, a), "sPreferenceValue") },
                { "stp_getActiveOC", a => Select("ActiveOC", r => true, "sUserId") },
                { "stp_GetDietOdinConfiguration", a => From("OdinConfiguration", r => Is(r, "sDealerId", a[0]) && (a[1] == "" || Is(r, "sGroupId", a[1])), 0) },
            };
        }

        /// <summary>Runs a procedure with its arguments and gives its result sets; an unknown one is an SQL error.</summary>
        internal DataTable[] Run(string strName, List<object> lstArgs)
        {
            Func<string[], DataTable[]> fnProcedure;
            if (!dicProcedures.TryGetValue(strName, out fnProcedure))
                throw new SqlError(2812, "Could not find stored procedure '" + strName + "'.");
            lock (dsData)
                return fnProcedure(lstArgs.Select(objArg => objArg == null ? null : Convert.ToString(objArg)).ToArray());
        }

        /// <summary>
        /// OC logon: the user's row behind a code, 10000 on a match, 10006 on a match with a new password (which is
        /// stored), 10001 on a wrong password; an unknown user gives no row.
        /// </summary>
        private DataTable[] AuthenticateUser(string[] a)
        {
            DataTable dtUsers = Table("OCUsers");
            DataTable dtResult = Columns(dtUsers, FirstLogonColumn);
            dtResult.Columns.Add("Code", typeof(int)).SetOrdinal(0);
            foreach (DataRow objUser in Rows(dtUsers, r => Is(r, "sUserId", a[0])))
            {
                int nCode = 10001;
                if (Is(objUser, "sPassword", a[1]))
                {
                    nCode = a[2] == "" ? 10000 : 10006;
                    if (a[2] != "")
                        objUser["sPassword"] = a[2];
                }
                dtResult.Rows.Add(new object[] { nCode }.Concat(objUser.ItemArray.Skip(FirstLogonColumn)).ToArray());
            }
            return new[] { dtResult };
        }

        /// <summary>
        /// ODIN logon (user, password, new password, password from the database, group or category): when the
        /// password equals the one from the database, a message and the user's detail columns, and a new password is
        /// stored; else one column holding the failure message.
        /// </summary>
        private DataTable[] ValidateLogon(string[] a, Func<DataRow, bool> fnMatches)
        {
            DataTable dtUsers = Table("Users");
            DataRow objUser = Rows(dtUsers, r => Is(r, "sUserId", a[0]) && fnMatches(r)).FirstOrDefault();
            DataTable dtResult = new DataTable();
            if (objUser == null || a[1] != a[3])
            {
                dtResult.Columns.Add("Message");
                dtResult.Rows.Add("Incorrect Login ID/Password");
                return new[] { dtResult };
            }
            if (a[2] != "")
            {
                MemoryStream msPassword = new MemoryStream();
                using (ZLibStream objZip = new ZLibStream(msPassword, CompressionMode.Compress))
                    objZip.Write(Encoding.ASCII.GetBytes(a[2]));
                objUser["Col169"] = msPassword.ToArray();
            }
            dtResult = Columns(dtUsers, FirstDetailColumn);
            dtResult.Columns.Add("Message").SetOrdinal(0);
            dtResult.Rows.Add(new object[] { a[2] == "" ? "Logon success" : "New Password Changed Successfully" }.Concat(objUser.ItemArray.Skip(FirstDetailColumn)).ToArray());
            return new[] { dtResult };
        }

        private DataTable[] SessionExists(string[] a)
        {
            return Scalar(Count("Sessions", r => IsSession(r, a)) > 0 ? 1 : 0);
        }

        /// <summary>Stores a preference value, replacing the earlier one of the same user, group and code.</summary>
        private DataTable[] SetPreferenceValue(string[] a)
        {
            DataTable dtPreferences = Table("Preferences");
            DataRow objPreference = Rows(dtPreferences, r => IsPreference(r, a)).FirstOrDefault();
            if (objPreference == null)
                dtPreferences.Rows.Add(a[0], a[1], a[2], a[3], a[4]);
            else
            {
                objPreference["sPreferenceValue"] = a[3];
                objPreference["sEnteredBy"] = a[4];
            }
            return new DataTable[0];
        }

        private DataTable Table(string strTable)
        {
            DataTable dtTable = dsData.Tables[strTable];
            if (dtTable == null)
                throw new SqlError(208, "Invalid object name '" + strTable + "'.");
            return dtTable;
        }

        private static bool Is(DataRow objRow, string strColumn, string strValue)
        {
            return Convert.ToString(objRow[strColumn]) == strValue;
        }

        private static bool IsSession(DataRow objRow, string[] a)
        {
            return Is(objRow, "sUserId", a[0]) && Is(objRow, "sSessionId", a[1]);
        }

        private static bool IsPreference(DataRow objRow, string[] a)
        {
            return Is(objRow, "sUserId", a[0]) && Is(objRow, "sGroupId", a[1]) && Is(objRow, "sPreferenceCode", a[2]);
        }

        private IEnumerable<DataRow> Rows(DataTable dtTable, Func<DataRow, bool> fnWhere)
        {
            return dtTable.Rows.Cast<DataRow>().Where(fnWhere).ToList();
        }

        private int Count(string strTable, Func<DataRow, bool> fnWhere)
        {
            return Rows(Table(strTable), fnWhere).Count();
        }

        /// <summary>The matching rows of a table, from its column nFirstColumn on.</summary>
        private DataTable[] From(string strTable, Func<DataRow, bool> fnWhere, int nFirstColumn)
        {
            DataTable dtTable = Table(strTable);
            DataTable dtResult = Columns(dtTable, nFirstColumn);
            foreach (DataRow objRow in Rows(dtTable, fnWhere))
                dtResult.Rows.Add(objRow.ItemArray.Skip(nFirstColumn).ToArray());
            return new[] { dtResult };
        }

        /// <summary>The named columns of the matching rows of a table.</summary>
        private DataTable[] Select(string strTable, Func<DataRow, bool> fnWhere, params string[] columns)
        {
            DataTable dtTable = Table(strTable);
            DataTable dtResult = new DataTable();
            foreach (string strColumn in columns)
                dtResult.Columns.Add(strColumn, dtTable.Columns[strColumn].DataType);
            foreach (DataRow objRow in Rows(dtTable, fnWhere))
                dtResult.Rows.Add(columns.Select(strColumn => objRow[strColumn]).ToArray());
            return new[] { dtResult };
        }

        private static DataTable Columns(DataTable dtTable, int nFirstColumn)
        {
            DataTable dtResult = new DataTable();
            foreach (DataColumn objColumn in dtTable.Columns.Cast<DataColumn>().Skip(nFirstColumn))
                dtResult.Columns.Add(objColumn.ColumnName, objColumn.DataType);
            return dtResult;
        }

        private static DataTable[] Scalar(int nValue)
        {
            DataTable dtResult = new DataTable();
            dtResult.Columns.Add("Result", typeof(int));
            dtResult.Rows.Add(nValue);
            return new[] { dtResult };
        }
    }
}
