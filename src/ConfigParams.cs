using System;
using System.IO;
using System.Collections;
using System.Configuration;
using FT.GenericBL;

namespace iNetNetAUTH
{
    /// <summary>
    /// Provides access to the configuration settings.
    /// </summary>
    public static class ConfigParams
    {
        #region USERINFO ACTIVE Status Constant
        /// <summary>
        /// Constant to get the userinfo active status value from the App.Config 
        /// </summary>
        public static string USERINFO_FLAG
        {
            // Returns null when the key is absent. Callers compare this string themselves.
            get { return ConfigurationManager.AppSettings["CONST_USERINFO_FLAG"]; }
        }
        #endregion

        #region Single UserInterface Constant Variable
        /// <summary>
        /// The backing field is overwritten on every read, so the result always reflects the
        /// current settings and never a cached value.
        /// </summary>
        private static string _SINGLE_INTERFACE_FLAG = String.Empty;
        /// <summary>
        /// Constant to get the single userinterface.
        /// </summary>
        public static string SINGLE_INTERFACE_FLAG
        {
            get
            {
                // A non-empty shared setting overrides the local
                // "CONST_SINGLE_USER_INTERFACE_FLAG" key. Equals is called on the shared value, so
                // that value must not be null.
                if (!GenericConfigManager.SINGLEINTERFACE_ACTIVE_STATUS.Equals(string.Empty))
                    _SINGLE_INTERFACE_FLAG = GenericConfigManager.SINGLEINTERFACE_ACTIVE_STATUS;
                else
                    _SINGLE_INTERFACE_FLAG = ConfigurationManager.AppSettings["CONST_SINGLE_USER_INTERFACE_FLAG"];

                return _SINGLE_INTERFACE_FLAG;
            }
        }
        #endregion

        #region Config Path Varaible

        /// <summary>
        /// To Get the Config Path
        /// </summary>
        public static string CONFIG_PATH
        {
            get { return ConfigurationManager.AppSettings["Configpath"]; }
        }
        #endregion

        #region Error Log Path variable
        /// <summary>
        /// The backing fields are refreshed on each ERRORLOG_PATH read and keep their last values
        /// between reads.
        /// </summary>
        private static string _ERRORLOG_PATH = string.Empty;
        private static bool _LEGACY_LOGGING = false;
        /// <summary>
        /// Constant to hold the error log path.
        /// </summary>
        public static string ERRORLOG_PATH
        {
            get
            {
                // A non-empty shared log path wins over the local settings, and LEGACY_LOGGING is
                // cleared to record that choice.
                if (!ConfigManager.CONST_STR_LOG.Equals(string.Empty))
                {
                    ConfigParams._LEGACY_LOGGING = false;
                    ConfigParams._ERRORLOG_PATH = ConfigManager.CONST_STR_LOG;
                }
                else
                {
                    // LEGACY_LOGGING is set only as a side effect of this getter, so
                    // LEGACY_LOGGING reports false until ERRORLOG_PATH has been read at least
                    // once.
                    ConfigParams._LEGACY_LOGGING = true;
                    try
                    {
                        ConfigParams._ERRORLOG_PATH = ConfigurationManager.AppSettings["CONST_STR_INETNETLOG"];
                    }
                    catch
                    {
                        // This key is read only if the read above throws. A missing
                        // "CONST_STR_INETNETLOG" key gives null without an exception and does not
                        // reach this fallback.
                        ConfigParams._ERRORLOG_PATH = ConfigurationManager.AppSettings["CONST_STR_LOG"];
                    }
                }

                return ConfigParams._ERRORLOG_PATH;
            }
        }

        /// <summary>
        /// This value is meaningful only after ERRORLOG_PATH has been read, since that getter is
        /// what sets it.
        /// </summary>
        public static bool LEGACY_LOGGING
        {
            get { return ConfigParams._LEGACY_LOGGING; }
        }
        #endregion

        #region Exceptionstack Status variable

        /// <summary>
        /// To Get the Exception Status
        /// </summary>
        public static bool EXCEPTION_STACKTRACE_STATUS
        {
            // Taken only from the shared settings, with no local fallback.
            get { return GenericConfigManager.EXCEPTION_STACKTRACE_STATUS; }
        }

        #endregion
        #region Odin Manager_id variables

        /// <summary>
        /// To Get the odin Manager Id
        /// </summary>
        public static string ODINMANAGER_ID
        {
            get { return ConfigurationManager.AppSettings["CONST_STR_ODINMANAGER_ID"]; }
        }

        /// <summary>
        /// To Get the PG Manager Id
        /// </summary>
        public static string PGMANAGER_ID
        {
            get { return ConfigurationManager.AppSettings["PGManagerId"]; }
        }

        /// <summary>
        /// To Get the INTERACTIVE ODINCONNECT IP
        /// </summary>
        public static string INTERACTIVE_ODINCONNECT_IP
        {
            get { return ConfigurationManager.AppSettings["ODINCONNECTIP"]; }
        }

        /// <summary>
        /// To Get the BCAST_ODINCONNECT_IP
        /// </summary>
        public static string BCAST_ODINCONNECT_IP
        {
            get { return ConfigurationManager.AppSettings["CONST_BCASTODINCONNECTIP"]; }
        }

        /// <summary>
        /// To Get the INTERACTIVE_ODINCONNECT_PORT
        /// </summary>
        public static string INTERACTIVE_ODINCONNECT_PORT
        {
            // Ports are returned as raw strings. Any parsing and range checks are left to the
            // caller.
            get { return ConfigurationManager.AppSettings["CONST_VAL_ODINCONNECT_INTERACTIVE_PORT"]; }
        }

        /// <summary>
        /// To Get the BCAST_ODINCONNECT_PORT
        /// </summary>
        public static string BCAST_ODINCONNECT_PORT
        {
            get { return ConfigurationManager.AppSettings["CONST_VAL_ODINCONNECT_BROADCAST_PORT"]; }
        }

        /// <summary>
        /// To Get the SendRequest Path
        /// </summary>
        public static string SENDREQUESTPATH
        {
            get { return ConfigurationManager.AppSettings["SendRequestPath"]; }
        }

        /// <summary>
        /// To Get the ProfileRequest Path
        /// </summary>
        public static string PROFILEREQUESTPATH
        {
            get { return ConfigurationManager.AppSettings["ProfileRequestPath"]; }
        }

        /// <summary>
        /// To Get the FVRequest Path
        /// </summary>
        public static string FVREQUESTPATH
        {
            get { return ConfigurationManager.AppSettings["FVRequestPath"]; }
        }

        /// <summary>
        /// To Get the INTERACTIVE_IPADDR_FORMAT
        /// </summary>
        public static string INTERACTIVE_IPADDR_FORMAT
        {
            get { return ConfigurationManager.AppSettings["CONST_VAL_IPADDR_FORMAT"]; }
        }
        /// <summary>
        /// To Get the BCAST_IPADDR_FORMAT
        /// </summary>
        public static string BCAST_IPADDR_FORMAT
        {
            get { return ConfigurationManager.AppSettings["CONST_VAL_BCASTIPADDR_FORMAT"]; }
        }
        /// <summary>
        /// To Get the PGW Queue
        /// </summary>
        public static string PGWQUEUE
        {
            get { return ConfigurationManager.AppSettings["PGWQueue"]; }
        }

        /// <summary>
        /// Returns null when "MgrQueuePath" is absent.
        /// </summary>
        public static string MGRQUEUEPATH
        {
            get { return ConfigurationManager.AppSettings["MgrQueuePath"]; }
        }
        #endregion
    }
}
