// Stand-in for the maker's business library FT.GenericBL, which no registry serves. A plain stand-in:
// every member is read from the appSettings key "GenericBL.<member name>", "" (false for the bool) when absent.
using System;
using System.Configuration;

namespace FT.GenericBL
{
    internal static class SharedSettings
    {
        internal static string Read(string strMember)
        {
            return ConfigurationManager.AppSettings["GenericBL." + strMember] ?? "";
        }
    }

    public static class ConfigManager
    {
        public static string CONST_STR_LOG { get { return SharedSettings.Read("CONST_STR_LOG"); } }
        public static string XPLAZA_ACTIVE_STATUS { get { return SharedSettings.Read("XPLAZA_ACTIVE_STATUS"); } }
    }

    public static class GenericConfigManager
    {
        public static string SINGLEINTERFACE_ACTIVE_STATUS { get { return SharedSettings.Read("SINGLEINTERFACE_ACTIVE_STATUS"); } }
        public static bool EXCEPTION_STACKTRACE_STATUS
        {
            get { return string.Equals(SharedSettings.Read("EXCEPTION_STACKTRACE_STATUS"), "true", StringComparison.OrdinalIgnoreCase); }
        }
    }

    /// <summary>The user's addresses, queues and connection strings as the business library gives them.</summary>
    public class UserInfo
    {
        public UserInfo(string strUserId, string strGroupId, string strSingleInterfaceFlag, object objReserved)
        {
        }

        public string OMIP { get { return SharedSettings.Read("OMIP"); } }
        public string PGOMIP { get { return SharedSettings.Read("PGOMIP"); } }
        public string OCInteractiveIPAddress { get { return SharedSettings.Read("OCInteractiveIPAddress"); } }
        public string OCBroadcastIPAddress { get { return SharedSettings.Read("OCBroadcastIPAddress"); } }
        public string OCInteractivePort { get { return SharedSettings.Read("OCInteractivePort"); } }
        public string OCBroadcastPort { get { return SharedSettings.Read("OCBroadcastPort"); } }
        public string OMConString { get { return SharedSettings.Read("OMConString"); } }
        public string OCProfileDBConString { get { return SharedSettings.Read("OCProfileDBConString"); } }
        public string OCTransactionDBConString { get { return SharedSettings.Read("OCTransactionDBConString"); } }
        public string OFConString { get { return SharedSettings.Read("OFConString"); } }
        public string OCMsmqpath { get { return SharedSettings.Read("OCMsmqpath"); } }
        public string OCTransMsmqpath { get { return SharedSettings.Read("OCTransMsmqpath"); } }
        public string OCSessionRedisURL { get { return SharedSettings.Read("OCSessionRedisURL"); } }
        public string GraphMsmqpath { get { return SharedSettings.Read("GraphMsmqpath"); } }
        public string RMSMsmqpath { get { return SharedSettings.Read("RMSMsmqpath"); } }
        public string PGMsmqpath { get { return SharedSettings.Read("PGMsmqpath"); } }
        public string ODINMsmqpath { get { return SharedSettings.Read("ODINMsmqpath"); } }
        public string MFConString { get { return SharedSettings.Read("MFConString"); } }
        public string PMSConString { get { return SharedSettings.Read("PMSConString"); } }
        public string PMS_ODINConString { get { return SharedSettings.Read("PMS_ODINConString"); } }
        public string PMS_TICKERPLANTConString { get { return SharedSettings.Read("PMS_TICKERPLANTConString"); } }
        public string PGWDBConString { get { return SharedSettings.Read("PGWDBConString"); } }
        public string IPOWEBConString { get { return SharedSettings.Read("IPOWEBConString"); } }
        public string CHARTS_INTRADAY_ConString { get { return SharedSettings.Read("CHARTS_INTRADAY_ConString"); } }
        public string CHARTS_HISTORIC_ConString { get { return SharedSettings.Read("CHARTS_HISTORIC_ConString"); } }
        public string WEBADMINConString { get { return SharedSettings.Read("WEBADMINConString"); } }
        public string ODINCONFIGConString { get { return SharedSettings.Read("ODINCONFIGConString"); } }
        public string DPGateWayConString { get { return SharedSettings.Read("DPGateWayConString"); } }
        public string LicensingConString { get { return SharedSettings.Read("LicensingConString"); } }
        public string AuthenticateServiceConString { get { return SharedSettings.Read("AuthenticateServiceConString"); } }
    }
}
