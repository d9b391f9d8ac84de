/*
 * Gathers one user's connection strings, server addresses, ports and queue paths into a UserInfo
 * object that the caller reads through its properties. Each instance's constructor first loads an
 * encrypted settings file into the hsConStrings table: every line is base64 text that DecryptData
 * turns into "KEY|value" entries. GetUserDetails then builds a fresh UserInfo and fills it from
 * one of three sources chosen by ConfigParams flags: the GenericBL.UserInfo object when
 * USERINFO_FLAG is "ON", the stp_GetDietOdinConfiguration procedure when SINGLE_INTERFACE_FLAG is
 * "ON", or ConfigParams values plus the settings table otherwise. Almost every property assignment
 * has its own try, so a missing key or column leaves that property empty and the rest still get
 * filled. A failure outside those guards is logged and the method returns null. Encrypting is the
 * inverse of DecryptData and produces lines in the form the reader expects.
 */
using System;
using System.Text;
using System.Collections;
using System.Data;
using System.IO;
using System.Linq;


namespace iNetNetAUTH
{
    /// <summary>
    /// Summary description for UserInfo.
    /// </summary>
    public class UserInfo
    {
        /// <summary>
        /// Data access helper for the single-interface branch. A new one is created for each query
        /// and closed right after its ExecuteDataSet, so two connection strings are in play in
        /// turn: ODINCONNECT, then ODINCONFIG.
        /// </summary>
        GenericDBManipulation.DataFetcher DF;
        /// <summary>
        /// Holds the result of stp_GetDietOdinConfiguration. Each GetUserDetails call resets it,
        /// and only row 0 of table 0 is read.
        /// </summary>
        DataSet dsUserInfo;
        /// <summary>
        /// The object being filled and returned. Each GetUserDetails call replaces it with a new
        /// instance, so a caller keeps only the reference it was returned.
        /// </summary>
        UserInfo objUser;
        /// <summary>
        /// Maps each key found before the first '|' of a decrypted settings entry to the text after
        /// it. ReadConnectionStrings fills it in the constructor, and GetUserDetails reads it on
        /// the instance it is called on, not on the object it returns. If reading stops early, it
        /// holds only the entries read so far; if CONFIG_PATH itself throws, it stays null and
        /// every lookup throws.
        /// </summary>
        private Hashtable hsConStrings;

        /// <summary>
        /// Set from the strUserId argument, or from the sDealerId column when the single-interface
        /// database path finds a row.
        /// </summary>
        public string DealerId
        {
            get { return strDealerId; }
            set { strDealerId = value; }
        }

        /// <summary>
        /// Only the two-argument GetUserDetails assigns this, either from strGroupId or from the
        /// sGroupId column. The one-argument overload leaves it empty.
        /// </summary>
        public string GroupId
        {
            get { return strGroupId; }
            set { strGroupId = value; }
        }

        /// <summary>
        /// In the database path this is the remote host name when that column is non-empty,
        /// otherwise the interactive IP address. In the config paths it is
        /// ConfigParams.ODINMANAGER_ID.
        /// </summary>
        public string OMIP
        {
            get { return strOMIP; }
            set { strOMIP = value; }
        }

        /// <summary>
        /// In the database path this gets the same host value as OMIP; in the config paths it comes
        /// from ConfigParams.PGMANAGER_ID.
        /// </summary>
        public string PGOMIP
        {
            get { return strPGOMIP; }
            set { strPGOMIP = value; }
        }

        /// <summary>
        /// Comes from the sOCOdinDSNString column in the database path and from the "ODIN" key in
        /// the settings-table paths.
        /// </summary>
        public string OMConString
        {
            get { return strOMConString; }
            set { strOMConString = value; }
        }

        /// <summary>
        /// Comes from the sOCInteractiveIPAddress column, from
        /// ConfigParams.INTERACTIVE_ODINCONNECT_IP, or from the GenericBL object, depending on the
        /// branch taken.
        /// </summary>
        public string OCInteractiveIPAddress
        {
            get { return strOCInteractiveIPAddress; }
            set { strOCInteractiveIPAddress = value; }
        }

        /// <summary>
        /// Kept as text rather than a number; no branch parses or range-checks it.
        /// </summary>
        public string OCInteractivePort
        {
            get { return strOCInteractivePort; }
            set { strOCInteractivePort = value; }
        }

        /// <summary>
        /// The one-argument database path never assigns this, so it stays empty there; the
        /// two-argument path reads it from the sOCBroadcastIP column.
        /// </summary>
        public string OCBroadcastIPAddress
        {
            get { return strOCBroadcastIPAddress; }
            set { strOCBroadcastIPAddress = value; }
        }

        /// <summary>
        /// Text port for the broadcast address, copied without validation from whichever source the
        /// branch uses.
        /// </summary>
        public string OCBroadcastPort
        {
            get { return strOCBroadcastPort; }
            set { strOCBroadcastPort = value; }
        }

        /// <summary>
        /// In the GenericBL branch this receives the profile database string rather than a separate
        /// value, so it then matches OCProfileDBConString.
        /// </summary>
        public string OCConString
        {
            get { return strOCConString; }
            set { strOCConString = value; }
        }

        public string OCProfileDBConString
        {
            get { return strOCProfileDBConString; }
            set { strOCProfileDBConString = value; }
        }

        public string OCTransactionDBConString
        {
            get { return strOCTransactionDBConString; }
            set { strOCTransactionDBConString = value; }
        }

        /// <summary>
        /// Backed by strIntAddrFormat, whose name differs from the property. The GenericBL branch
        /// sets it to empty.
        /// </summary>
        public string OCIntAddrFormat
        {
            get { return strIntAddrFormat; }
            set { strIntAddrFormat = value; }
        }

        /// <summary>
        /// Backed by strBcastAddrFormat. It is filled only by the two-argument overload's database
        /// and config paths; other paths leave it empty.
        /// </summary>
        public string OCBcastAddrFormat
        {
            get { return strBcastAddrFormat; }
            set { strBcastAddrFormat = value; }
        }

        /// <summary>
        /// After assignment in the database and config paths, this may be cut down to the first
        /// segment of a semicolon-separated http list; see the parsing blocks in GetUserDetails.
        /// </summary>
        public string OCMsmqpath
        {
            get { return strOCMsmqpath; }
            set { strOCMsmqpath = value; }
        }

        /// <summary>
        /// Set directly from the GenericBL object, or from the second segment of a
        /// semicolon-separated http value first stored in OCMsmqpath.
        /// </summary>
        public string OCTransMsmqpath
        {
            get { return strOCTransMsmqpath; }
            set { strOCTransMsmqpath = value; }
        }

        /// <summary>
        /// Set directly from the GenericBL object, or from the third segment of the
        /// semicolon-separated OCMsmqpath value when there are at least three.
        /// </summary>
        public string OCSessionRedisURL
        {
            get { return strOCSessionRedisURL; }
            set { strOCSessionRedisURL = value; }
        }

        public string GraphMsmqpath
        {
            get { return strGraphMsmqpath; }
            set { strGraphMsmqpath = value; }
        }

        public string RMSMsmqpath
        {
            get { return strRMSMsmqpath; }
            set { strRMSMsmqpath = value; }
        }

        public string PGMsmqpath
        {
            get { return strPGMsmqpath; }
            set { strPGMsmqpath = value; }
        }

        /// <summary>
        /// Taken from the GenericBL object's ODINMsmqpath, from ConfigParams.MGRQUEUEPATH, or from
        /// the sOCOrderRespQueuePath column. The one-argument database and config paths leave it
        /// empty.
        /// </summary>
        public string OrderRespMsmqpath
        {
            get { return strOrderRespMsmqpath; }
            set { strOrderRespMsmqpath = value; }
        }

        public string OFConString
        {
            get { return strOFConString; }
            set { strOFConString = value; }
        }

        public string MFConString
        {
            get { return strMFConString; }
            set { strMFConString = value; }
        }

        public string PMSConString
        {
            get { return strPMSConString; }
            set { strPMSConString = value; }
        }

        public string PMS_ODINConString
        {
            get { return strPMS_ODINConString; }
            set { strPMS_ODINConString = value; }
        }

        public string PMS_TICKERPLANTConString
        {
            get { return strPMS_TICKERPLANTConString; }
            set { strPMS_TICKERPLANTConString = value; }
        }

        public string EIPOConString
        {
            get { return strEIPOConString; }
            set { strEIPOConString = value; }
        }

        public string PGWDBConString
        {
            get { return strPGWDBConString; }
            set { strPGWDBConString = value; }
        }

        public string IPOWEBConString
        {
            get { return strIPOWEBConString; }
            set { strIPOWEBConString = value; }
        }

        /// <summary>
        /// When the settings table has a "CHARTS" key, that one value feeds both this and the
        /// historic string; otherwise the "CHARTS_INTRADAY" key is used.
        /// </summary>
        public string CHARTS_INTRADAY_ConString
        {
            get { return strCHARTS_INTRADAY_ConString; }
            set { strCHARTS_INTRADAY_ConString = value; }
        }

        /// <summary>
        /// Same rule as the intraday string, with "CHARTS_HISTORIC" as the fallback key.
        /// </summary>
        public string CHARTS_HISTORIC_ConString
        {
            get { return strCHARTS_HISTORIC_ConString; }
            set { strCHARTS_HISTORIC_ConString = value; }
        }

        /// <summary>
        /// Backed by strWEBADMINSConString; the property name has no S.
        /// </summary>
        public string WEBADMINConString
        {
            get { return strWEBADMINSConString; }
            set { strWEBADMINSConString = value; }
        }

        /// <summary>
        /// Backed by strOdinConfigConString and filled from the "ODINCONFIG" settings key. The
        /// one-argument database path sets it to empty instead.
        /// </summary>
        public string ODINCONFIGConString
        {
            get { return strOdinConfigConString; }
            set { strOdinConfigConString = value; }
        }

        public string DPGateWayConString
        {
            get { return strDPGateWayConString; }
            set { strDPGateWayConString = value; }
        }

        public string LicensingConString
        {
            get { return strLicensingConString; }
            set { strLicensingConString = value; }
        }

        public string AuthenticateServiceConString
        {
            get { return strAuthenticateServiceConString; }
            set { strAuthenticateServiceConString = value; }
        }

        /// <summary>
        /// All backing fields start as empty strings, so a property that no branch assigns reads as
        /// "" rather than null. Callers can therefore tell "not set" only by an empty value.
        /// </summary>
        string strDealerId = "";
        string strGroupId = "";
        string strOCConString = "";
        string strOCProfileDBConString = ""; // OCProfile
        string strOCTransactionDBConString = ""; // OCTransaction
        string strOMConString = "";
        string strOFConString = "";
        string strOdinConfigConString = "";
        string strOMIP = "";
        string strPGOMIP = "";
        string strOCInteractiveIPAddress = "";
        string strOCBroadcastIPAddress = "";
        string strOCInteractivePort = "";
        string strOCBroadcastPort = "";
        string strOCMsmqpath = "";
        string strOCTransMsmqpath = "";
        string strOCSessionRedisURL = "";
        string strGraphMsmqpath = "";
        string strRMSMsmqpath = "";
        string strPGMsmqpath = "";
        string strOrderRespMsmqpath = "";
        string strIntAddrFormat = "";
        string strBcastAddrFormat = "";
        string strMFConString = "";
        string strPMSConString = "";
        string strPMS_ODINConString = "";
        string strPMS_TICKERPLANTConString = "";
        string strEIPOConString = "";
        string strPGWDBConString = "";
        string strIPOWEBConString = "";
        string strCHARTS_INTRADAY_ConString = "";
        string strCHARTS_HISTORIC_ConString = "";
        string strWEBADMINSConString = "";
        string strDPGateWayConString = "";
        string strLicensingConString = "";
        string strAuthenticateServiceConString = "";
        /// <summary>
        /// Every construction reads and decrypts the settings file again. That includes the
        /// instance GetUserDetails creates internally, so each call costs one extra file read.
        /// </summary>
        public UserInfo()
        {
            ReadConnectionStrings();
        }

        /// <summary>get the user's connection strings and ip and port etc.</summary>
        public UserInfo GetUserDetails(string strUserId)
        {
            try
            {
                // A fresh object per call, so values from an earlier call never leak into this
                // one. Its constructor loads its own settings table, but the lookups below use
                // this instance's table.
                objUser = new UserInfo();
                dsUserInfo = new DataSet();
                // RetVal and sErrorMsg are passed by ref to every ExecuteDataSet call in the
                // single-interface branch.
                int RetVal = 0;
                string sErrorMsg = "";

                // USERINFO_FLAG takes priority: when it equals "ON", SINGLE_INTERFACE_FLAG only
                // matters as an argument to the GenericBL constructor. The comparison is exact and
                // case-sensitive, so a value such as "on" falls through to the other branches.
                if (ConfigParams.USERINFO_FLAG == "ON")
                {

                    if (ConfigParams.USERINFO_FLAG == "ON")
                    {
                        FT.GenericBL.UserInfo objUserinfo;

                        // This overload always passes an empty group. If this constructor throws,
                        // the outer catch logs the error and the method returns null.
                        objUserinfo = new FT.GenericBL.UserInfo(strUserId, "", ConfigParams.SINGLE_INTERFACE_FLAG, null);

                        try
                        {
                            // The dealer id is the argument as given (untrimmed), not a value
                            // looked up from the GenericBL object.
                            objUser.DealerId = strUserId;
                        }
                        catch { }
                        try
                        {
                            objUser.OMIP = objUserinfo.OMIP;
                        }
                        catch { }
                        try
                        {
                            objUser.PGOMIP = objUserinfo.PGOMIP;
                        }
                        catch { }
                        try
                        {
                            objUser.OCInteractiveIPAddress = objUserinfo.OCInteractiveIPAddress;
                        }
                        catch { }
                        try
                        {
                            objUser.OCBroadcastIPAddress = objUserinfo.OCBroadcastIPAddress;
                        }
                        catch { }
                        try
                        {
                            objUser.OCInteractivePort = objUserinfo.OCInteractivePort;
                        }
                        catch { }
                        try
                        {
                            objUser.OCBroadcastPort = objUserinfo.OCBroadcastPort;
                        }
                        catch { }
                        try
                        {
                            // Both address-format properties are forced to empty in this branch,
                            // whatever the GenericBL object holds.
                            objUser.OCIntAddrFormat = "";
                        }
                        catch { }
                        try
                        {
                            objUser.OCBcastAddrFormat = "";
                        }
                        catch { }
                        try
                        {
                            objUser.OMConString = objUserinfo.OMConString;
                        }
                        catch { }
                        try
                        {
                            // OCConString deliberately takes the profile database string here, so
                            // OCConString and OCProfileDBConString end up equal.
                            objUser.OCConString = objUserinfo.OCProfileDBConString;
                        }
                        catch { }
                        try
                        {
                            objUser.OCProfileDBConString = objUserinfo.OCProfileDBConString;
                        }
                        catch { }
                        try
                        {
                            objUser.OCTransactionDBConString = objUserinfo.OCTransactionDBConString;
                        }
                        catch { }
                        try
                        {
                            objUser.OFConString = objUserinfo.OFConString;
                        }
                        catch { }
                        try
                        {
                            // Unlike the other branches, no semicolon splitting happens here: the
                            // queue path, transaction path and session URL are copied as three
                            // separate values.
                            objUser.OCMsmqpath = objUserinfo.OCMsmqpath;
                        }
                        catch { }
                        try
                        {
                            objUser.OCTransMsmqpath = objUserinfo.OCTransMsmqpath;
                        }
                        catch { }
                        try
                        {
                            objUser.OCSessionRedisURL = objUserinfo.OCSessionRedisURL;
                        }
                        catch { }
                        try
                        {
                            objUser.GraphMsmqpath = objUserinfo.GraphMsmqpath;
                        }
                        catch { }
                        try
                        {
                            objUser.RMSMsmqpath = objUserinfo.RMSMsmqpath;
                        }
                        catch { }
                        try
                        {
                            objUser.PGMsmqpath = objUserinfo.PGMsmqpath;
                        }
                        catch { }
                        try
                        {
                            // The order-response path comes from the GenericBL property
                            // ODINMsmqpath; the names differ.
                            objUser.OrderRespMsmqpath = objUserinfo.ODINMsmqpath;
                        }
                        catch { }
                        try
                        {
                            objUser.MFConString = objUserinfo.MFConString;
                        }
                        catch { }
                        try
                        {
                            objUser.PMSConString = objUserinfo.PMSConString;
                        }
                        catch { }
                        try
                        {
                            objUser.PMS_ODINConString = objUserinfo.PMS_ODINConString;
                        }
                        catch { }
                        try
                        {
                            objUser.PMS_TICKERPLANTConString = objUserinfo.PMS_TICKERPLANTConString;
                        }
                        catch { }
                        try
                        {
                            // EIPO is blanked in this branch rather than copied.
                            objUser.EIPOConString = "";
                        }
                        catch { }
                        try
                        {
                            objUser.PGWDBConString = objUserinfo.PGWDBConString;
                        }
                        catch { }
                        try
                        {
                            objUser.IPOWEBConString = objUserinfo.IPOWEBConString;
                        }
                        catch { }
                        try
                        {
                            objUser.CHARTS_INTRADAY_ConString = objUserinfo.CHARTS_INTRADAY_ConString;
                        }
                        catch { }
                        try
                        {
                            objUser.CHARTS_HISTORIC_ConString = objUserinfo.CHARTS_HISTORIC_ConString;
                        }
                        catch { }
                        try
                        {
                            objUser.WEBADMINConString = objUserinfo.WEBADMINConString;
                        }
                        catch { }
                        try
                        {
                            objUser.ODINCONFIGConString = objUserinfo.ODINCONFIGConString;
                        }
                        catch { }
                        try
                        {
                            objUser.DPGateWayConString = objUserinfo.DPGateWayConString;
                        }
                        catch { }
                        try
                        {
                            objUser.LicensingConString = objUserinfo.LicensingConString;
                        }
                        catch { }
                        try
                        {
                            objUser.AuthenticateServiceConString = objUserinfo.AuthenticateServiceConString;
                        }
                        catch { }
                    }

                }
                else if(ConfigParams.SINGLE_INTERFACE_FLAG !=null)
                {
                    // An exact "ON" selects the database lookup. Any other non-null value builds
                    // everything from ConfigParams and the settings table.
                    if (ConfigParams.SINGLE_INTERFACE_FLAG == "ON")
                    {
                        string _activeOdinUser = string.Empty;
                        // Looks up the active user through stp_getActiveOC on the ODINCONNECT
                        // database. A missing key makes ToString throw on null, and a result with
                        // no tables throws on Tables[0]. Both are outside any inner try, so the
                        // method logs the error and returns null.
                        DF = new GenericDBManipulation.DataFetcher(hsConStrings["ODINCONNECT"].ToString());
                        DataSet lds = DF.ExecuteDataSet("stp_getActiveOC", ref RetVal, ref sErrorMsg);
                        // No rows leaves _activeOdinUser empty, and the procedure below is still
                        // called with '' in that position.
                        if (lds.Tables[0].Rows.Count != 0)
                        {
                            _activeOdinUser = lds.Tables[0].Rows[0]["sUserId"].ToString();
                        }
                        // The connection is closed before DF is reassigned, so only one fetcher is
                        // open at a time.
                        DF.CloseConnection();

                        DF = new GenericDBManipulation.DataFetcher(hsConStrings["ODINCONFIG"].ToString());
                        // Builds the call text by hand, doubling single quotes so input stays
                        // inside its quoted literal. For example, user ab'c becomes 'ab''c'. The
                        // user id is trimmed; this overload always passes '' for the group. A null
                        // strUserId throws here and leads to a null result.
                        dsUserInfo = DF.ExecuteDataSet("Exec stp_GetDietOdinConfiguration '" + strUserId.Trim().Replace("'", "''") + "','','" + _activeOdinUser.Replace("'", "''") + "'", ref RetVal, ref sErrorMsg);
                        DF.CloseConnection();
                        // With no rows, every property keeps its initial empty value, including
                        // DealerId, and the object is still returned.
                        if (dsUserInfo.Tables[0].Rows.Count > 0)
                        {
                            try
                            {
                                // DealerId here comes from the row, so it can differ from
                                // strUserId in case or spacing.
                                objUser.DealerId = dsUserInfo.Tables[0].Rows[0]["sDealerId"].ToString();
                            }
                            catch { }
                            string HostName = "";
                            // Convert.ToString turns a DBNull column into "", so a null host name
                            // falls back to the IP address just like an empty one. These reads are
                            // not inside an inner try: a missing column raises an exception that
                            // leads to a null result.
                            if (Convert.ToString(dsUserInfo.Tables[0].Rows[0]["sInteractiveRemoteHostName"]) == "")
                            {
                                HostName = Convert.ToString(dsUserInfo.Tables[0].Rows[0]["sInteractiveIPAddress"]);
                            }
                            else
                            {
                                HostName = Convert.ToString(dsUserInfo.Tables[0].Rows[0]["sInteractiveRemoteHostName"]);
                            }
                            try
                            {
                                objUser.OMIP = HostName;
                            }
                            catch { }
                            try
                            {
                                objUser.PGOMIP = HostName;
                            }
                            catch { }
                            try
                            {
                                // In this path the manager connection string comes from the
                                // sOCOdinDSNString column; the settings table is not used for it.
                                objUser.OMConString = dsUserInfo.Tables[0].Rows[0]["sOCOdinDSNString"].ToString();
                            }
                            catch { }
                            try
                            {
                                // Only the interactive IP, both ports and the three queue columns
                                // are read here. OCBroadcastIPAddress is not assigned in this
                                // overload's database path and stays empty.
                                objUser.OCInteractiveIPAddress = dsUserInfo.Tables[0].Rows[0]["sOCInteractiveIPAddress"].ToString();
                            }
                            catch { }
                            try
                            {
                                objUser.OCInteractivePort = dsUserInfo.Tables[0].Rows[0]["sOCInteractivePort"].ToString();
                            }
                            catch { }                            
                            try
                            {
                                objUser.OCBroadcastPort = dsUserInfo.Tables[0].Rows[0]["sOCBroadcastPort"].ToString();
                            }
                            catch { }
                            try
                            {
                                objUser.OCConString = dsUserInfo.Tables[0].Rows[0]["sOCDSNString"].ToString();
                            }
                            catch { }
                            try
                            {
                                objUser.OCMsmqpath = dsUserInfo.Tables[0].Rows[0]["sOCSendRequestPath"].ToString();
                            }
                            catch { }
                            try
                            {
                                // Runs only for a non-null, non-empty value, and only after the
                                // column was stored in OCMsmqpath, which is why it comes after
                                // that assignment.
                                if (objUser.OCMsmqpath != null && objUser.OCMsmqpath != "")
                                {
                                    string _url = objUser.OCMsmqpath.Trim();
                                    string[] urlList;
                                    // The value is split only when it starts with "http"
                                    // (case-sensitive) and contains ';'. A value such as "queue;x"
                                    // is kept whole. When no split happens, OCMsmqpath keeps its
                                    // untrimmed original text.
                                    if (((_url.StartsWith("http") || _url.StartsWith("https")) && _url.Contains(";")) == true)
                                    {
                                        urlList = _url.Split(';');
                                        if (urlList.Length > 1)
                                        {
                                            objUser.OCMsmqpath = urlList[0];
                                            objUser.OCTransMsmqpath = urlList[1];
                                        }
                                        if (urlList.Length > 2)
                                        {
                                            objUser.OCSessionRedisURL = urlList[2];
                                        }
                                    }
                                }
                            }
                            catch (Exception exc) { ErrorLog.WriteLog("UserInfo.cs", "GetUserDetails: parsing OCMsmqpath", exc.ToString()); }
                            try
                            {
                                objUser.GraphMsmqpath = dsUserInfo.Tables[0].Rows[0]["sOCProfileRequestPath"].ToString();
                            }
                            catch { }
                            try
                            {
                                objUser.RMSMsmqpath = dsUserInfo.Tables[0].Rows[0]["sOCFVRequestPath"].ToString();
                            }
                            catch { }
                            try
                            {
                                // The payment-gateway queue always comes from ConfigParams, even
                                // when the rest comes from the database row.
                                objUser.PGMsmqpath = ConfigParams.PGWQUEUE;
                            }
                            catch { }
                            try
                            {
                                // The feed connection string is the last value this overload reads
                                // from the row. Everything after it in this branch is set to
                                // empty.
                                objUser.OFConString = dsUserInfo.Tables[0].Rows[0]["sOCFeedDSNString"].ToString();
                            }
                            catch { }
                            try
                            {
                                // From here to the end of this block, every remaining connection
                                // string is set to "" explicitly. The settings table is not
                                // consulted, unlike the two-argument overload's database path.
                                objUser.MFConString = "";
                            }
                            catch { }
                            try
                            {
                                objUser.PMSConString = "";
                            }
                            catch { }
                            try
                            {
                                objUser.PMS_ODINConString = "";
                            }
                            catch { }
                            try
                            {
                                objUser.PMS_TICKERPLANTConString = "";
                            }
                            catch { }
                            try
                            {
                                objUser.EIPOConString = "";
                            }
                            catch { }
                            try
                            {
                                objUser.PGWDBConString = "";
                            }
                            catch { }
                            try
                            {
                                objUser.IPOWEBConString = "";
                            }
                            catch { }
                            try
                            {
                                objUser.CHARTS_INTRADAY_ConString = "";
                            }
                            catch { }
                            try
                            {
                                objUser.CHARTS_HISTORIC_ConString = "";
                            }
                            catch { }
                            try
                            {
                                objUser.WEBADMINConString = "";
                            }
                            catch { }
                            try
                            {
                                objUser.ODINCONFIGConString = "";
                            }
                            catch { }
                            try
                            {
                                objUser.DPGateWayConString = "";
                            }
                            catch { }
                            try
                            {
                                objUser.LicensingConString = "";
                            }
                            catch { }
                            try
                            {
                                objUser.AuthenticateServiceConString = "";
                            }
                            catch { }
                        }
                    }
                    else
                    {
                        // Config-only path: no database call is made, and DealerId is the argument
                        // as given.
                        objUser.DealerId = strUserId;
                        try
                        {
                            // These ConfigParams values are the same for every user id; only
                            // DealerId changes from call to call.
                            objUser.OMIP = ConfigParams.ODINMANAGER_ID;
                        }
                        catch { }
                        try
                        {
                            objUser.PGOMIP = ConfigParams.PGMANAGER_ID;
                        }
                        catch { }
                        try
                        {
                            objUser.OCInteractiveIPAddress = ConfigParams.INTERACTIVE_ODINCONNECT_IP;
                        }
                        catch { }
                        try
                        {
                            objUser.OCBroadcastIPAddress = ConfigParams.BCAST_ODINCONNECT_IP;
                        }
                        catch { }
                        try
                        {
                            objUser.OCInteractivePort = ConfigParams.INTERACTIVE_ODINCONNECT_PORT;
                        }
                        catch { }
                        try
                        {
                            objUser.OCBroadcastPort = ConfigParams.BCAST_ODINCONNECT_PORT;
                        }
                        catch { }
                        try
                        {
                            objUser.OCMsmqpath = ConfigParams.SENDREQUESTPATH;
                        }
                        catch { }
                        try
                        {
                            // Same http/semicolon split as the database path, applied to
                            // ConfigParams.SENDREQUESTPATH.
                            if (objUser.OCMsmqpath != null && objUser.OCMsmqpath != "")
                            {
                                string _url = objUser.OCMsmqpath.Trim();
                                string[] urlList;
                                if (((_url.StartsWith("http") || _url.StartsWith("https")) && _url.Contains(";")) == true)
                                {
                                    urlList = _url.Split(';');
                                    if (urlList.Length > 1)
                                    {
                                        objUser.OCMsmqpath = urlList[0];
                                        objUser.OCTransMsmqpath = urlList[1];
                                    }
                                    if (urlList.Length > 2)
                                    {
                                        objUser.OCSessionRedisURL = urlList[2];
                                    }
                                }
                            }
                        }
                        catch (Exception exc) { ErrorLog.WriteLog("UserInfo.cs", "GetUserDetails: parsing OCMsmqpath", exc.ToString()); }
                        try
                        {
                            objUser.GraphMsmqpath = ConfigParams.PROFILEREQUESTPATH;
                        }
                        catch { }
                        try
                        {
                            objUser.RMSMsmqpath = ConfigParams.FVREQUESTPATH;
                        }
                        catch { }
                        try
                        {
                            // OrderRespMsmqpath and both address-format properties are not
                            // assigned in this overload's config path, so they stay empty.
                            objUser.PGMsmqpath = ConfigParams.PGWQUEUE;
                        }
                        catch { }
                        try
                        {
                            // A missing settings key makes hsConStrings[...] null, so ToString
                            // throws. The empty catch then leaves the property "".
                            objUser.OMConString = hsConStrings["ODIN"].ToString();
                        }
                        catch { }
                        try
                        {
                            objUser.OCConString = hsConStrings["ODINCONNECT"].ToString();
                        }
                        catch { }
                        try
                        {
                            objUser.OCProfileDBConString = hsConStrings["OCPROFILE"].ToString();
                        }
                        catch { }
                        try
                        {
                            objUser.OCTransactionDBConString = hsConStrings["OCTRANSACTION"].ToString();
                        }
                        catch { }
                        try
                        {
                            objUser.OFConString = hsConStrings["ODINFEED"].ToString();
                        }
                        catch { }
                        try
                        {
                            objUser.MFConString = hsConStrings["MUTUALFUND"].ToString();
                        }
                        catch { }
                        try
                        {
                            objUser.PMSConString = hsConStrings["PMS"].ToString();
                        }
                        catch { }
                        try
                        {
                            objUser.PMS_ODINConString = hsConStrings["PMS_ODIN"].ToString();
                        }
                        catch { }
                        try
                        {
                            objUser.PMS_TICKERPLANTConString = hsConStrings["PMS_TICKERPLANT"].ToString();
                        }
                        catch { }
                        try
                        {
                            objUser.EIPOConString = hsConStrings["EIPO"].ToString();
                        }
                        catch { }
                        try
                        {
                            objUser.PGWDBConString = hsConStrings["PGWDB"].ToString();
                        }
                        catch { }
                        try
                        {
                            objUser.IPOWEBConString = hsConStrings["IPOWEB"].ToString();
                        }
                        catch { }
                        try
                        {
                            // "CHARTS" wins when present. Example: CHARTS=X and CHARTS_INTRADAY=Y
                            // gives X for both chart properties. With neither key, the null lookup
                            // throws and the property stays empty.
                            objUser.CHARTS_INTRADAY_ConString = hsConStrings.ContainsKey("CHARTS") ? hsConStrings["CHARTS"].ToString() : hsConStrings["CHARTS_INTRADAY"].ToString();
                        }
                        catch { }
                        try
                        {
                            objUser.CHARTS_HISTORIC_ConString = hsConStrings.ContainsKey("CHARTS") ? hsConStrings["CHARTS"].ToString() : hsConStrings["CHARTS_HISTORIC"].ToString();
                        }
                        catch { }
                        try
                        {
                            objUser.WEBADMINConString = hsConStrings["WEBADMIN"].ToString();
                        }
                        catch { }
                        try
                        {
                            objUser.ODINCONFIGConString = hsConStrings["ODINCONFIG"].ToString();
                        }
                        catch { }
                        try
                        {
                            objUser.DPGateWayConString = hsConStrings["DPGWDB"].ToString();
                        }
                        catch { }
                        try
                        {
                            objUser.LicensingConString = hsConStrings["LICENSING"].ToString();
                        }
                        catch { }
                        try
                        {
                            objUser.AuthenticateServiceConString = hsConStrings["AUTHENTICATION"].ToString();
                        }
                        catch { }
                    }
                }
                else
                {
                    // Reached only when SINGLE_INTERFACE_FLAG is null. Only DealerId and a subset
                    // of connection strings are filled. Addresses, ports, queue paths, EIPO,
                    // PMS_TICKERPLANT and the chart strings all stay empty.
                    objUser.DealerId = strUserId;
                    try
                    {
                        objUser.OCConString = hsConStrings["ODINCONNECT"].ToString();
                    }
                    catch { }
                    try
                    {
                        objUser.OCProfileDBConString = hsConStrings["OCPROFILE"].ToString();
                    }
                    catch { }
                    try
                    {
                        objUser.OCTransactionDBConString = hsConStrings["OCTRANSACTION"].ToString();
                    }
                    catch { }
                    try
                    {
                        objUser.OMConString = hsConStrings["ODIN"].ToString();
                    }
                    catch { }
                    try
                    {
                        objUser.OFConString = hsConStrings["ODINFEED"].ToString();
                    }
                    catch { }
                    try
                    {
                        objUser.MFConString = hsConStrings["MUTUALFUND"].ToString();
                    }
                    catch { }
                    try
                    {
                        objUser.WEBADMINConString = hsConStrings["WEBADMIN"].ToString();
                    }
                    catch { }
                    try
                    {
                        objUser.PMSConString = hsConStrings["PMS"].ToString();
                    }
                    catch { }
                    try
                    {
                        objUser.PMS_ODINConString = hsConStrings["PMS_ODIN"].ToString();
                    }
                    catch { }
                    try
                    {
                        objUser.PGWDBConString = hsConStrings["PGWDB"].ToString();
                    }
                    catch { }
                    try
                    {
                        objUser.IPOWEBConString = hsConStrings["IPOWEB"].ToString();
                    }
                    catch { }
                    try
                    {
                        objUser.ODINCONFIGConString = hsConStrings["ODINCONFIG"].ToString();
                    }
                    catch { }
                    try
                    {
                        objUser.DPGateWayConString = hsConStrings["DPGWDB"].ToString();
                    }
                    catch { }
                    try
                    {
                        objUser.LicensingConString = hsConStrings["LICENSING"].ToString();
                    }
                    catch { }
                    try
                    {
                        objUser.AuthenticateServiceConString = hsConStrings["AUTHENTICATION"].ToString();
                    }
                    catch { }
                }
                // Returned even when every inner assignment failed; only an exception outside the
                // inner guards produces null.
                return objUser;
            }
            catch (Exception ex)
            {
                // Logs the full exception text and returns null, so callers must check for null
                // before reading properties.
                ErrorLog.WriteLog("UserInfo.cs", "GetUserDetails", ex.ToString());
                return null;
            }
        }

        /// <summary>Overload Menthod to get user's connection strings and ip and port etc.</summary>
        public UserInfo GetUserDetails(string strUserId, string strGroupId)
        {
            try
            {
                // Same per-call fresh object as the one-argument overload; the settings lookups
                // below also read this instance's table.
                objUser = new UserInfo();
                dsUserInfo = new DataSet();
                int RetVal = 0;
                string sErrorMsg = "";

                if (ConfigParams.USERINFO_FLAG == "ON")
                {

                    if (ConfigParams.USERINFO_FLAG == "ON")
                    {
                        FT.GenericBL.UserInfo objUserinfo;
                        // The group id reaches the GenericBL constructor only when
                        // XPLAZA_ACTIVE_STATUS is exactly "ON"; otherwise an empty group is
                        // passed, as in the one-argument overload.
                        if (FT.GenericBL.ConfigManager.XPLAZA_ACTIVE_STATUS == "ON")
                        {
                            objUserinfo = new FT.GenericBL.UserInfo(strUserId, strGroupId, ConfigParams.SINGLE_INTERFACE_FLAG, null);
                        }
                        else
                        {
                            objUserinfo = new FT.GenericBL.UserInfo(strUserId, "", ConfigParams.SINGLE_INTERFACE_FLAG, null);
                        }

                        try
                        {
                            // The rest of this branch copies the same properties in the same way
                            // as the one-argument overload, including OCConString taking the
                            // profile string and EIPO being blanked.
                            objUser.DealerId = strUserId;
                        }
                        catch { }
                        try
                        {
                            objUser.OMIP = objUserinfo.OMIP;
                        }
                        catch { }
                        try
                        {
                            objUser.PGOMIP = objUserinfo.PGOMIP;
                        }
                        catch { }
                        try
                        {
                            objUser.OCInteractiveIPAddress = objUserinfo.OCInteractiveIPAddress;
                        }
                        catch { }
                        try
                        {
                            objUser.OCBroadcastIPAddress = objUserinfo.OCBroadcastIPAddress;
                        }
                        catch { }
                        try
                        {
                            objUser.OCInteractivePort = objUserinfo.OCInteractivePort;
                        }
                        catch { }
                        try
                        {
                            objUser.OCBroadcastPort = objUserinfo.OCBroadcastPort;
                        }
                        catch { }
                        try
                        {
                            objUser.OCIntAddrFormat = "";
                        }
                        catch { }
                        try
                        {
                            objUser.OCBcastAddrFormat = "";
                        }
                        catch { }
                        try
                        {
                            objUser.OMConString = objUserinfo.OMConString;
                        }
                        catch { }
                        try
                        {
                            // OCConString again takes the profile database string, so both
                            // properties hold the same value.
                            objUser.OCConString = objUserinfo.OCProfileDBConString;
                        }
                        catch { }
                        try
                        {
                            objUser.OCProfileDBConString = objUserinfo.OCProfileDBConString;
                        }
                        catch { }
                        try
                        {
                            objUser.OCTransactionDBConString = objUserinfo.OCTransactionDBConString;
                        }
                        catch { }
                        try
                        {
                            objUser.OFConString = objUserinfo.OFConString;
                        }
                        catch { }
                        try
                        {
                            objUser.OCMsmqpath = objUserinfo.OCMsmqpath;
                        }
                        catch { }
                        try
                        {
                            objUser.OCTransMsmqpath = objUserinfo.OCTransMsmqpath;
                        }
                        catch { }
                        try
                        {
                            objUser.OCSessionRedisURL = objUserinfo.OCSessionRedisURL;
                        }
                        catch { }
                        try
                        {
                            objUser.GraphMsmqpath = objUserinfo.GraphMsmqpath;
                        }
                        catch { }
                        try
                        {
                            objUser.RMSMsmqpath = objUserinfo.RMSMsmqpath;
                        }
                        catch { }
                        try
                        {
                            objUser.PGMsmqpath = objUserinfo.PGMsmqpath;
                        }
                        catch { }
                        try
                        {
                            // The order-response path is copied from the GenericBL property
                            // ODINMsmqpath.
                            objUser.OrderRespMsmqpath = objUserinfo.ODINMsmqpath;
                        }
                        catch { }
                        try
                        {
                            objUser.MFConString = objUserinfo.MFConString;
                        }
                        catch { }
                        try
                        {
                            objUser.PMSConString = objUserinfo.PMSConString;
                        }
                        catch { }
                        try
                        {
                            objUser.PMS_ODINConString = objUserinfo.PMS_ODINConString;
                        }
                        catch { }
                        try
                        {
                            objUser.PMS_TICKERPLANTConString = objUserinfo.PMS_TICKERPLANTConString;
                        }
                        catch { }
                        try
                        {
                            objUser.EIPOConString = "";
                        }
                        catch { }
                        try
                        {
                            objUser.PGWDBConString = objUserinfo.PGWDBConString;
                        }
                        catch { }
                        try
                        {
                            objUser.IPOWEBConString = objUserinfo.IPOWEBConString;
                        }
                        catch { }
                        try
                        {
                            objUser.CHARTS_INTRADAY_ConString = objUserinfo.CHARTS_INTRADAY_ConString;
                        }
                        catch { }
                        try
                        {
                            objUser.CHARTS_HISTORIC_ConString = objUserinfo.CHARTS_HISTORIC_ConString;
                        }
                        catch { }
                        try
                        {
                            objUser.WEBADMINConString = objUserinfo.WEBADMINConString;
                        }
                        catch { }
                        try
                        {
                            objUser.ODINCONFIGConString = objUserinfo.ODINCONFIGConString;
                        }
                        catch { }
                        try
                        {
                            objUser.DPGateWayConString = objUserinfo.DPGateWayConString;
                        }
                        catch { }
                        try
                        {
                            objUser.LicensingConString = objUserinfo.LicensingConString;
                        }
                        catch { }
                        try
                        {
                            objUser.AuthenticateServiceConString = objUserinfo.AuthenticateServiceConString;
                        }
                        catch { }
                    }

                }
                else if (ConfigParams.SINGLE_INTERFACE_FLAG != null)
                {
                    if (ConfigParams.SINGLE_INTERFACE_FLAG == "ON")
                    {
                        // A null strUserId throws on Trim, which leads to a null result instead of
                        // this branch.
                        if (strUserId.Trim() == "")  // here we fill the data from confiparams if userid is empty, how eve we cannot connect odin so it is useless.
                        {

                            objUser.DealerId = strUserId;
                            // Both ids are stored as given, so they are empty or whitespace in
                            // this branch.
                            objUser.GroupId = strGroupId;

                            try
                            {
                                objUser.OMIP = ConfigParams.ODINMANAGER_ID;
                            }
                            catch { }
                            try
                            {
                                objUser.PGOMIP = ConfigParams.PGMANAGER_ID;
                            }
                            catch { }
                            try
                            {
                                objUser.OCInteractiveIPAddress = ConfigParams.INTERACTIVE_ODINCONNECT_IP;
                            }
                            catch { }
                            try
                            {
                                objUser.OCInteractivePort = ConfigParams.INTERACTIVE_ODINCONNECT_PORT;
                            }
                            catch { }
                            try
                            {
                                objUser.OCBroadcastIPAddress = ConfigParams.BCAST_ODINCONNECT_IP;
                            }
                            catch { }
                            try
                            {
                                objUser.OCBroadcastPort = ConfigParams.BCAST_ODINCONNECT_PORT;
                            }
                            catch { }
                            try
                            {
                                // Unlike the one-argument overload, the address-format values are
                                // taken from ConfigParams here.
                                objUser.OCIntAddrFormat = ConfigParams.INTERACTIVE_IPADDR_FORMAT;
                            }
                            catch { }
                            try
                            {
                                objUser.OCBcastAddrFormat = ConfigParams.BCAST_IPADDR_FORMAT;
                            }
                            catch { }
                            try
                            {
                                objUser.OCMsmqpath = ConfigParams.SENDREQUESTPATH;
                            }
                            catch { }
                            try
                            {
                                // Same http/semicolon split rule as in the other branches, applied
                                // to ConfigParams.SENDREQUESTPATH.
                                if (objUser.OCMsmqpath != null && objUser.OCMsmqpath != "")
                                {
                                    string _url = objUser.OCMsmqpath.Trim();
                                    string[] urlList;
                                    if (((_url.StartsWith("http") || _url.StartsWith("https")) && _url.Contains(";")) == true)
                                    {
                                        urlList = _url.Split(';');
                                        if (urlList.Length > 1)
                                        {
                                            objUser.OCMsmqpath = urlList[0];
                                            objUser.OCTransMsmqpath = urlList[1];
                                        }
                                        if (urlList.Length > 2)
                                        {
                                            objUser.OCSessionRedisURL = urlList[2];
                                        }
                                    }
                                }
                            }
                            catch (Exception exc) { ErrorLog.WriteLog("UserInfo.cs", "GetUserDetails: parsing OCMsmqpath", exc.ToString()); }
                            try
                            {
                                objUser.GraphMsmqpath = ConfigParams.PROFILEREQUESTPATH;
                            }
                            catch { }
                            try
                            {
                                objUser.RMSMsmqpath = ConfigParams.FVREQUESTPATH;
                            }
                            catch { }
                            try
                            {
                                objUser.PGMsmqpath = ConfigParams.PGWQUEUE;
                            }
                            catch { }
                            try
                            {
                                // The order-response queue path comes from
                                // ConfigParams.MGRQUEUEPATH in the config-based paths of this
                                // overload.
                                objUser.OrderRespMsmqpath = ConfigParams.MGRQUEUEPATH;
                            }
                            catch { }
                            try
                            {
                                objUser.OMConString = hsConStrings["ODIN"].ToString();
                            }
                            catch { }
                            try
                            {
                                objUser.OCConString = hsConStrings["ODINCONNECT"].ToString();
                            }
                            catch { }
                            try
                            {
                                objUser.OCProfileDBConString = hsConStrings["OCPROFILE"].ToString();
                            }
                            catch { }
                            try
                            {
                                objUser.OCTransactionDBConString = hsConStrings["OCTRANSACTION"].ToString();
                            }
                            catch { }
                            try
                            {
                                objUser.OFConString = hsConStrings["ODINFEED"].ToString();
                            }
                            catch { }
                            try
                            {
                                objUser.MFConString = hsConStrings["MUTUALFUND"].ToString();
                            }
                            catch { }
                            try
                            {
                                objUser.PMSConString = hsConStrings["PMS"].ToString();
                            }
                            catch { }
                            try
                            {
                                objUser.PMS_ODINConString = hsConStrings["PMS_ODIN"].ToString();
                            }
                            catch { }
                            try
                            {
                                objUser.PMS_TICKERPLANTConString = hsConStrings["PMS_TICKERPLANT"].ToString();
                            }
                            catch { }
                            try
                            {
                                objUser.EIPOConString = hsConStrings["EIPO"].ToString();
                            }
                            catch { }
                            try
                            {
                                objUser.PGWDBConString = hsConStrings["PGWDB"].ToString();
                            }
                            catch { }
                            try
                            {
                                objUser.IPOWEBConString = hsConStrings["IPOWEB"].ToString();
                            }
                            catch { }
                            try
                            {
                                objUser.CHARTS_INTRADAY_ConString = hsConStrings.ContainsKey("CHARTS") ? hsConStrings["CHARTS"].ToString() : hsConStrings["CHARTS_INTRADAY"].ToString();
                            }
                            catch { }
                            try
                            {
                                objUser.CHARTS_HISTORIC_ConString = hsConStrings.ContainsKey("CHARTS") ? hsConStrings["CHARTS"].ToString() : hsConStrings["CHARTS_HISTORIC"].ToString();
                            }
                            catch { }
                            try
                            {
                                objUser.WEBADMINConString = hsConStrings["WEBADMIN"].ToString();
                            }
                            catch { }
                            try
                            {
                                objUser.ODINCONFIGConString = hsConStrings["ODINCONFIG"].ToString();
                            }
                            catch { }
                            try
                            {
                                objUser.DPGateWayConString = hsConStrings["DPGWDB"].ToString();
                            }
                            catch { }
                            try
                            {
                                objUser.LicensingConString = hsConStrings["LICENSING"].ToString();
                            }
                            catch { }
                            try
                            {
                                objUser.AuthenticateServiceConString = hsConStrings["AUTHENTICATION"].ToString();
                            }
                            catch { }
                            // The early return skips both stored-procedure calls below, so no
                            // database is contacted for a blank user id.
                            return objUser;
                        }

                        string _activeOdinUser = string.Empty;
                        // Same active-user lookup as the one-argument overload. Missing keys or an
                        // empty result set lead to a logged error and a null result.
                        DF = new GenericDBManipulation.DataFetcher(hsConStrings["ODINCONNECT"].ToString());
                        DataSet lds = DF.ExecuteDataSet("stp_getActiveOC", ref RetVal, ref sErrorMsg);
                        if (lds.Tables[0].Rows.Count != 0)
                        {
                            _activeOdinUser = lds.Tables[0].Rows[0]["sUserId"].ToString();
                        }
                        DF.CloseConnection();


                        DF = new GenericDBManipulation.DataFetcher(hsConStrings["ODINCONFIG"].ToString());
                        // Passes the trimmed user id, the trimmed group id and the active user,
                        // each with single quotes doubled. For example, group g'1 becomes 'g''1'.
                        // A null strGroupId throws and leads to a null result.
                        dsUserInfo = DF.ExecuteDataSet("Exec stp_GetDietOdinConfiguration '" + strUserId.Trim().Replace("'", "''") + "', '" + strGroupId.Trim().Replace("'", "''") + "','" + _activeOdinUser.Replace("'", "''") + "'", ref RetVal, ref sErrorMsg);
                        DF.CloseConnection();
                        // With no rows, the object comes back with every property empty, including
                        // DealerId and GroupId.
                        if (dsUserInfo.Tables[0].Rows.Count > 0)
                        {
                            try
                            {
                                objUser.DealerId = dsUserInfo.Tables[0].Rows[0]["sDealerId"].ToString();
                            }
                            catch { }
                            try
                            {
                                // GroupId is taken from the row, so it reflects what the procedure
                                // resolved rather than the argument.
                                objUser.GroupId = dsUserInfo.Tables[0].Rows[0]["sGroupId"].ToString();
                            }
                            catch { }
                            string HostName = "";
                            // A DBNull or empty remote host name falls back to the interactive IP.
                            // Either column being absent throws outside the inner guards and leads
                            // to a null result.
                            if (Convert.ToString(dsUserInfo.Tables[0].Rows[0]["sInteractiveRemoteHostName"]) == "")
                            {
                                HostName = Convert.ToString(dsUserInfo.Tables[0].Rows[0]["sInteractiveIPAddress"]);
                            }
                            else
                            {
                                HostName = Convert.ToString(dsUserInfo.Tables[0].Rows[0]["sInteractiveRemoteHostName"]);
                            }
                            try
                            {
                                objUser.OMIP = HostName;
                            }
                            catch { }
                            try
                            {
                                objUser.PGOMIP = HostName;
                            }
                            catch { }
                            try
                            {
                                objUser.OCInteractiveIPAddress = dsUserInfo.Tables[0].Rows[0]["sOCInteractiveIPAddress"].ToString();
                            }
                            catch { }
                            try
                            {
                                objUser.OCInteractivePort = dsUserInfo.Tables[0].Rows[0]["sOCInteractivePort"].ToString();
                            }
                            catch { }
                            try
                            {
                                // This overload reads the broadcast IP from the sOCBroadcastIP
                                // column, so OCBroadcastIPAddress is filled here.
                                objUser.OCBroadcastIPAddress = dsUserInfo.Tables[0].Rows[0]["sOCBroadcastIP"].ToString();
                            }
                            catch { }
                            try
                            {
                                objUser.OCBroadcastPort = dsUserInfo.Tables[0].Rows[0]["sOCBroadcastPort"].ToString();
                            }
                            catch { }
                            try
                            {
                                // The address formats come from the row here, not from
                                // ConfigParams.
                                objUser.OCIntAddrFormat = dsUserInfo.Tables[0].Rows[0]["sOCInteractiveAddrFormat"].ToString();
                            }
                            catch { }
                            try
                            {
                                objUser.OCBcastAddrFormat = dsUserInfo.Tables[0].Rows[0]["sOCBcastAddrFormat"].ToString();
                            }
                            catch { }
                            try
                            {
                                objUser.OCMsmqpath = dsUserInfo.Tables[0].Rows[0]["sOCSendRequestPath"].ToString();
                            }
                            catch { }
                            try
                            {
                                // Splits an http value containing ';' into queue path, transaction
                                // path and, when a third part exists, session URL, as in the other
                                // branches.
                                if (objUser.OCMsmqpath != null && objUser.OCMsmqpath != "")
                                {
                                    string _url = objUser.OCMsmqpath.Trim();
                                    string[] urlList;
                                    if (((_url.StartsWith("http") || _url.StartsWith("https")) && _url.Contains(";")) == true)
                                    {
                                        urlList = _url.Split(';');
                                        if (urlList.Length > 1)
                                        {
                                            objUser.OCMsmqpath = urlList[0];
                                            objUser.OCTransMsmqpath = urlList[1];
                                        }
                                        if (urlList.Length > 2)
                                        {
                                            objUser.OCSessionRedisURL = urlList[2];
                                        }
                                    }
                                }
                            }
                            catch (Exception exc) { ErrorLog.WriteLog("UserInfo.cs", "GetUserDetails: parsing OCMsmqpath", exc.ToString()); }
                            try
                            {
                                objUser.GraphMsmqpath = dsUserInfo.Tables[0].Rows[0]["sOCProfileRequestPath"].ToString();
                            }
                            catch { }
                            try
                            {
                                objUser.RMSMsmqpath = dsUserInfo.Tables[0].Rows[0]["sOCFVRequestPath"].ToString();
                            }
                            catch { }
                            try
                            {
                                objUser.PGMsmqpath = ConfigParams.PGWQUEUE;
                            }
                            catch { }
                            try
                            {
                                // The order-response queue comes from the row in this path.
                                objUser.OrderRespMsmqpath = dsUserInfo.Tables[0].Rows[0]["sOCOrderRespQueuePath"].ToString();
                            }
                            catch { }
                            try
                            {
                                objUser.OMConString = dsUserInfo.Tables[0].Rows[0]["sOCOdinDSNString"].ToString();
                            }
                            catch { }
                            try
                            {
                                objUser.OCConString = dsUserInfo.Tables[0].Rows[0]["sOCDSNString"].ToString();
                            }
                            catch { }
                            try
                            {
                                // Profile and transaction strings come from their own columns
                                // here, so OCConString and OCProfileDBConString can differ, unlike
                                // in the GenericBL branch.
                                objUser.OCProfileDBConString = dsUserInfo.Tables[0].Rows[0]["sOCProfileDSNString"].ToString();
                            }
                            catch { }
                            try
                            {
                                objUser.OCTransactionDBConString = dsUserInfo.Tables[0].Rows[0]["sOCTransactionDSNString"].ToString();
                            }
                            catch { }
                            try
                            {
                                objUser.OFConString = dsUserInfo.Tables[0].Rows[0]["sOCFeedDSNString"].ToString();
                            }
                            catch { }
                            // Connection strings with no column in the row fall back to the
                            // settings table instead of being blanked.
                            try
                            {
                                objUser.MFConString = hsConStrings["MUTUALFUND"].ToString();
                            }
                            catch { }
                            try
                            {
                                objUser.PMSConString = hsConStrings["PMS"].ToString();
                            }
                            catch { }
                            try
                            {
                                // Copies the manager string set from sOCOdinDSNString just above,
                                // so this line must stay after that assignment. The "PMS_ODIN"
                                // settings key is not used in this path.
                                objUser.PMS_ODINConString = objUser.OMConString;

                            }
                            catch { }
                            try
                            {
                                objUser.PMS_TICKERPLANTConString = hsConStrings["PMS_TICKERPLANT"].ToString();
                            }
                            catch { }
                            try
                            {
                                objUser.EIPOConString = hsConStrings["EIPO"].ToString();
                            }
                            catch { }
                            try
                            {
                                objUser.PGWDBConString = hsConStrings["PGWDB"].ToString();
                            }
                            catch { }
                            try
                            {
                                objUser.IPOWEBConString = hsConStrings["IPOWEB"].ToString();
                            }
                            catch { }
                            try
                            {
                                // The "CHARTS" key overrides the separate intraday and historic
                                // keys, as elsewhere.
                                objUser.CHARTS_INTRADAY_ConString = hsConStrings.ContainsKey("CHARTS") ? hsConStrings["CHARTS"].ToString() : hsConStrings["CHARTS_INTRADAY"].ToString();
                            }
                            catch { }
                            try
                            {
                                objUser.CHARTS_HISTORIC_ConString = hsConStrings.ContainsKey("CHARTS") ? hsConStrings["CHARTS"].ToString() : hsConStrings["CHARTS_HISTORIC"].ToString();
                            }
                            catch { }
                            try
                            {
                                objUser.WEBADMINConString = hsConStrings["WEBADMIN"].ToString();
                            }
                            catch { }
                            try
                            {
                                objUser.ODINCONFIGConString = hsConStrings["ODINCONFIG"].ToString();
                            }
                            catch { }
                            try
                            {
                                objUser.DPGateWayConString = hsConStrings["DPGWDB"].ToString();
                            }
                            catch { }
                            try
                            {
                                objUser.LicensingConString = hsConStrings["LICENSING"].ToString();
                            }
                            catch { }
                            try
                            {
                                objUser.AuthenticateServiceConString = hsConStrings["AUTHENTICATION"].ToString();
                            }
                            catch { }
                        }
                    }
                    else
                    {
                        // Config-only path for a non-"ON" flag: the ids are stored as given and
                        // nothing is read from a database.
                        objUser.DealerId = strUserId;
                        objUser.GroupId = strGroupId;
                        try
                        {
                            objUser.OMIP = ConfigParams.ODINMANAGER_ID;
                        }
                        catch { }
                        try
                        {
                            objUser.PGOMIP = ConfigParams.PGMANAGER_ID;
                        }
                        catch { }
                        try
                        {
                            objUser.OCInteractiveIPAddress = ConfigParams.INTERACTIVE_ODINCONNECT_IP;
                        }
                        catch { }
                        try
                        {
                            objUser.OCInteractivePort = ConfigParams.INTERACTIVE_ODINCONNECT_PORT;
                        }
                        catch { }
                        try
                        {
                            objUser.OCBroadcastIPAddress = ConfigParams.BCAST_ODINCONNECT_IP;
                        }
                        catch { }
                        try
                        {
                            objUser.OCBroadcastPort = ConfigParams.BCAST_ODINCONNECT_PORT;
                        }
                        catch { }
                        try
                        {
                            // Address formats come from ConfigParams in this path too.
                            objUser.OCIntAddrFormat = ConfigParams.INTERACTIVE_IPADDR_FORMAT;
                        }
                        catch { }
                        try
                        {
                            objUser.OCBcastAddrFormat = ConfigParams.BCAST_IPADDR_FORMAT;
                        }
                        catch { }
                        try
                        {
                            objUser.OCMsmqpath = ConfigParams.SENDREQUESTPATH;
                        }
                        catch { }
                        try
                        {
                            // Same http/semicolon split as above, applied to the configured
                            // send-request path.
                            if (objUser.OCMsmqpath != null && objUser.OCMsmqpath != "")
                            {
                                string _url = objUser.OCMsmqpath.Trim();
                                string[] urlList;
                                if (((_url.StartsWith("http") || _url.StartsWith("https")) && _url.Contains(";")) == true)
                                {
                                    urlList = _url.Split(';');
                                    if (urlList.Length > 1)
                                    {
                                        objUser.OCMsmqpath = urlList[0];
                                        objUser.OCTransMsmqpath = urlList[1];
                                    }
                                    if (urlList.Length > 2)
                                    {
                                        objUser.OCSessionRedisURL = urlList[2];
                                    }
                                }
                            }
                        }
                        catch (Exception exc) { ErrorLog.WriteLog("UserInfo.cs", "GetUserDetails: parsing OCMsmqpath", exc.ToString()); }
                        try
                        {
                            objUser.GraphMsmqpath = ConfigParams.PROFILEREQUESTPATH;
                        }
                        catch { }
                        try
                        {
                            objUser.RMSMsmqpath = ConfigParams.FVREQUESTPATH;
                        }
                        catch { }
                        try
                        {
                            objUser.PGMsmqpath = ConfigParams.PGWQUEUE;
                        }
                        catch { }
                        try
                        {
                            // Unlike the one-argument overload's config path, this one does fill
                            // OrderRespMsmqpath.
                            objUser.OrderRespMsmqpath = ConfigParams.MGRQUEUEPATH;
                        }
                        catch { }
                        try
                        {
                            objUser.OMConString = hsConStrings["ODIN"].ToString();
                        }
                        catch { }
                        try
                        {
                            objUser.OCConString = hsConStrings["ODINCONNECT"].ToString();
                        }
                        catch { }
                        try
                        {
                            objUser.OCProfileDBConString = hsConStrings["OCPROFILE"].ToString();
                        }
                        catch { }
                        try
                        {
                            objUser.OCTransactionDBConString = hsConStrings["OCTRANSACTION"].ToString();
                        }
                        catch { }
                        try
                        {
                            objUser.OFConString = hsConStrings["ODINFEED"].ToString();
                        }
                        catch { }
                        try
                        {
                            objUser.MFConString = hsConStrings["MUTUALFUND"].ToString();
                        }
                        catch { }
                        try
                        {
                            objUser.PMSConString = hsConStrings["PMS"].ToString();
                        }
                        catch { }
                        try
                        {
                            objUser.PMS_ODINConString = hsConStrings["PMS_ODIN"].ToString();
                        }
                        catch { }
                        try
                        {
                            objUser.PMS_TICKERPLANTConString = hsConStrings["PMS_TICKERPLANT"].ToString();
                        }
                        catch { }
                        try
                        {
                            objUser.EIPOConString = hsConStrings["EIPO"].ToString();
                        }
                        catch { }
                        try
                        {
                            objUser.PGWDBConString = hsConStrings["PGWDB"].ToString();
                        }
                        catch { }
                        try
                        {
                            objUser.IPOWEBConString = hsConStrings["IPOWEB"].ToString();
                        }
                        catch { }
                        try
                        {
                            // A "CHARTS" key supplies both chart strings; otherwise the separate
                            // keys are used.
                            objUser.CHARTS_INTRADAY_ConString = hsConStrings.ContainsKey("CHARTS") ? hsConStrings["CHARTS"].ToString() : hsConStrings["CHARTS_INTRADAY"].ToString();
                        }
                        catch { }
                        try
                        {
                            objUser.CHARTS_HISTORIC_ConString = hsConStrings.ContainsKey("CHARTS") ? hsConStrings["CHARTS"].ToString() : hsConStrings["CHARTS_HISTORIC"].ToString();
                        }
                        catch { }
                        try
                        {
                            objUser.WEBADMINConString = hsConStrings["WEBADMIN"].ToString();
                        }
                        catch { }
                        try
                        {
                            objUser.ODINCONFIGConString = hsConStrings["ODINCONFIG"].ToString();
                        }
                        catch { }
                        try
                        {
                            objUser.DPGateWayConString = hsConStrings["DPGWDB"].ToString();
                        }
                        catch { }
                        try
                        {
                            objUser.LicensingConString = hsConStrings["LICENSING"].ToString();
                        }
                        catch { }
                        try
                        {
                            objUser.AuthenticateServiceConString = hsConStrings["AUTHENTICATION"].ToString();
                        }
                        catch { }
                    }
                }
                else
                {

                    // Reached only when SINGLE_INTERFACE_FLAG is null. GroupId is not assigned
                    // here, and addresses, ports, queue paths, EIPO, PMS_TICKERPLANT and the chart
                    // strings stay empty.
                    objUser.DealerId = strUserId;
                    try
                    {
                        objUser.OCConString = hsConStrings["ODINCONNECT"].ToString();
                    }
                    catch { }
                    try
                    {
                        objUser.OCProfileDBConString = hsConStrings["OCPROFILE"].ToString();
                    }
                    catch { }
                    try
                    {
                        objUser.OCTransactionDBConString = hsConStrings["OCTRANSACTION"].ToString();
                    }
                    catch { }
                    try
                    {
                        objUser.OMConString = hsConStrings["ODIN"].ToString();
                    }
                    catch { }
                    try
                    {
                        objUser.OFConString = hsConStrings["ODINFEED"].ToString();
                    }
                    catch { }
                    try
                    {
                        objUser.MFConString = hsConStrings["MUTUALFUND"].ToString();
                    }
                    catch { }
                    try
                    {
                        objUser.WEBADMINConString = hsConStrings["WEBADMIN"].ToString();
                    }
                    catch { }
                    try
                    {
                        objUser.PMSConString = hsConStrings["PMS"].ToString();
                    }
                    catch { }
                    try
                    {
                        objUser.PMS_ODINConString = hsConStrings["PMS_ODIN"].ToString();
                    }
                    catch { }
                    try
                    {
                        objUser.PGWDBConString = hsConStrings["PGWDB"].ToString();
                    }
                    catch { }
                    try
                    {
                        objUser.IPOWEBConString = hsConStrings["IPOWEB"].ToString();
                    }
                    catch { }
                    try
                    {
                        objUser.ODINCONFIGConString = hsConStrings["ODINCONFIG"].ToString();
                    }
                    catch { }
                    try
                    {
                        objUser.DPGateWayConString = hsConStrings["DPGWDB"].ToString();
                    }
                    catch { }
                    try
                    {
                        objUser.LicensingConString = hsConStrings["LICENSING"].ToString();
                    }
                    catch { }
                    try
                    {
                        objUser.AuthenticateServiceConString = hsConStrings["AUTHENTICATION"].ToString();
                    }
                    catch { }
                }
            
                // Returned even if every guarded assignment failed; callers get empty strings
                // rather than an error for missing keys or columns.
                return objUser;
            }
            catch (Exception ex)
            {
                // Logged under the same label as the one-argument overload, so the log text alone
                // does not show which overload failed.
                ErrorLog.WriteLog("UserInfo.cs", "GetUserDetails", ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Called only from the constructor. It loads every key/value pair of the encrypted
        /// settings file into hsConStrings and returns nothing; failures are logged, not thrown.
        /// </summary>
        private void ReadConnectionStrings()
        {
            // Declared outside the try so the finally block can close the reader even when opening
            // or reading fails.
            StreamReader objStreamReader = null;
            try
            {
                string configFile = ConfigParams.CONFIG_PATH;
                string strLine = "";
                // The table is created before the file is opened. A missing or unreadable file
                // leaves it empty, not null, and the lookups in GetUserDetails then just find no
                // key.
                hsConStrings = new Hashtable();
                objStreamReader = new StreamReader(configFile);
                while (!objStreamReader.EndOfStream)
                {
                    // Each physical line is decrypted on its own, so every line of the file must
                    // be a complete base64 DES block sequence. A line that fails to decode or
                    // decrypt ends the whole read, and later lines are not loaded.
                    strLine = objStreamReader.ReadLine();
                    strLine = DecryptData(strLine);
                    // Lines that decrypt to whitespace only are skipped.
                    if (strLine.Trim() != "")
                    {
                        // One decrypted line can hold several entries separated by '\n'. Any '\r'
                        // stays at the end of the preceding value because only '\n' is split on.
                        string[] strConfigLines = strLine.Split('\n');
                        for (int i = 0; i < strConfigLines.Length; i++)
                        {
                            // Example: "ODIN|x;y" stores key "ODIN" with value "x;y". A repeated
                            // key overwrites the earlier value. An entry with no '|' throws on
                            // index 1, which stops loading. Only the text between the first and
                            // second '|' is kept as the value.
                            hsConStrings[Getvalues(strConfigLines[i])[0]] = Getvalues(strConfigLines[i])[1].ToString();
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // The exception is logged and swallowed, so the constructor still succeeds with
                // whatever entries were loaded before the failure.
                ErrorLog.WriteLog("UserInfo.cs", "ReadConnectionStrings", exc.ToString());
            }
            finally
            {
                if (objStreamReader != null)
                {
                    // Close and Dispose release the file handle whether the loop finished or
                    // threw.
                    objStreamReader.Close();
                    objStreamReader.Dispose();
                }
            }
        }

        /// <summary>
        /// Reverses Encrypting: base64 text goes in and a UTF-8 string comes out, using DES with
        /// the fixed key and IV below. Invalid base64 throws a FormatException, and ciphertext that
        /// does not match the key or padding throws a CryptographicException. Both propagate to the
        /// caller.
        /// </summary>
        public string DecryptData(string strData)
        {
            // The key and IV must stay byte-for-byte identical to those in Encrypting, or existing
            // settings lines no longer decrypt.
            byte[] keyArray = { 0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0x77, 0x88 };
            byte[] initVectorArray = { 0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0x77, 0x88 };
            byte[] inputByteArray = Convert.FromBase64String(strData);

            System.Security.Cryptography.DESCryptoServiceProvider des = new System.Security.Cryptography.DESCryptoServiceProvider();
            System.Security.Cryptography.ICryptoTransform decrytor = des.CreateDecryptor(keyArray, initVectorArray);
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            // In write mode the ciphertext is pushed through the decryptor, and the plaintext
            // accumulates in ms.
            System.Security.Cryptography.CryptoStream cs = new System.Security.Cryptography.CryptoStream(ms, decrytor, System.Security.Cryptography.CryptoStreamMode.Write);
            cs.Write(inputByteArray, 0, inputByteArray.Length);
            // FlushFinalBlock processes the last block and strips the padding; without it the end
            // of the plaintext would be missing from ms.
            cs.FlushFinalBlock();
            cs.Close();
            // MemoryStream.ToArray still returns the buffer after the CryptoStream has closed it,
            // so reading ms here is valid.
            return System.Text.Encoding.UTF8.GetString(ms.ToArray());
        }

        /// <summary>
        /// Produces text DecryptData can read back: UTF-8 bytes are DES-encrypted with the same key
        /// and IV, then base64-encoded. A settings line for ReadConnectionStrings is
        /// Encrypting("KEY|value") written as a single line.
        /// </summary>
        public string Encrypting(string sDatatoEncrypt)
        {
            byte[] keyArray = { 0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0x77, 0x88 };
            byte[] initVectorArray = { 0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0x77, 0x88 };
            System.Security.Cryptography.DESCryptoServiceProvider des = new System.Security.Cryptography.DESCryptoServiceProvider();
            System.Security.Cryptography.ICryptoTransform encrytor = des.CreateEncryptor(keyArray, initVectorArray);
            // UTF-8 here must match the UTF-8 decoding in DecryptData, so non-ASCII characters
            // survive the round trip.
            byte[] inputByteArray = System.Text.Encoding.UTF8.GetBytes(sDatatoEncrypt);
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            System.Security.Cryptography.CryptoStream cs = new System.Security.Cryptography.CryptoStream(ms, encrytor, System.Security.Cryptography.CryptoStreamMode.Write);
            cs.Write(inputByteArray, 0, inputByteArray.Length);
            // Flushing writes the final padded block. Without it the output would be shorter and
            // DecryptData would fail on it.
            cs.FlushFinalBlock();
            cs.Close();
            // Base64 output contains no newline characters, so each encrypted value fits on one
            // line of the settings file.
            return Convert.ToBase64String(ms.ToArray());
        }

        /// <summary>
        /// Splits an entry on every '|'. For example, "A|B|C" gives three parts;
        /// ReadConnectionStrings uses only parts 0 and 1.
        /// </summary>
        private string[] Getvalues(string strLine)
        {
            return strLine.Split('|');
        }
    }
}
