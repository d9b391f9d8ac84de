/*
 * Reads and writes preference values for a user, group and preference code through stored
 * procedures run by DataFetcher, building each call as a quoted SQL string. Each method creates
 * its own DataFetcher, closes it in a finally block when it reports a connection, logs failures
 * through ErrorLog and returns a neutral value instead of throwing: an empty string, a status code
 * or null.
 */
using System;
using System.Data;
using GenericDBManipulation;
using FT.GenericBL;
 
namespace iNetNetAUTH
{ 
	public class clsPreferences
	{
		private string strConnection="";

		public clsPreferences(string sConnection)
		{
			strConnection =sConnection;
		}

		/// <summary>
		/// Doubles every single quote so the value can sit inside a quoted SQL literal and turns
		/// null into an empty string; for example it's becomes it''s.
		/// </summary>
		private static string SqlLiteral(string strValue)
		{
			return strValue == null ? "" : strValue.Replace("'", "''");
		}
		/// <summary>
		/// Returns the scalar as a string; a null scalar, a non-zero error status or an exception
		/// all yield an empty string.
		/// </summary>
		public string GetPreference(string strUserId, string strGroupId, string strPreferenceCode)
		{
			string strValue="";
				 
			try
			{
				int nErrorStatus = 0;
				string strStoreProcedure = "";
				string sErrorMsg="";
 
				DataFetcher objDataFetcher = new DataFetcher(strConnection);
 
				strStoreProcedure = "Exec stp_GetPreferenceValue '"+SqlLiteral(strUserId)+"', '"+SqlLiteral(strGroupId)+"', '"+SqlLiteral(strPreferenceCode)+"'";
    			 
				object objValue=null;
				try
				{
					objValue = objDataFetcher.ExecuteScalar(strStoreProcedure, ref nErrorStatus, ref sErrorMsg);
				}
				finally
				{
					if (objDataFetcher!= null && objDataFetcher.IsConnected)
					{
						objDataFetcher.CloseConnection();
					}
				}
				// The status, not the value, decides success; any value returned alongside a
				// non-zero status is discarded.
				if(nErrorStatus == 0)
				{
					if(objValue != null)
					{
						strValue = Convert.ToString (objValue);
					}
				}
				else
				{
					strValue="";
					iNetNetAUTH.ErrorLog.WriteLog("clsPreferences.cs","GetPreference",sErrorMsg);
				}
			}
			catch (Exception ex)
			{
				strValue="";
				iNetNetAUTH.ErrorLog.WriteLog("clsPreferences.cs","GetPreference",ex.ToString());
			}

			return strValue;
		}

		/// <summary>
		/// Returns the status DataFetcher reports, 0 on success, or -1 when an exception is thrown;
		/// a non-zero status is also logged.
		/// </summary>
		public int SetPreference(string strUserId, string strGroupId, string strPreferenceCode
									 , string strPreferenceValue, string strEnteredBy)
		{
			int nErrorStatus = 0;

			try
			{
				string strStoreProcedure = "";
				string sErrorMsg="";

				DataFetcher objDataFetcher = new DataFetcher(strConnection);

				strStoreProcedure = "Exec stp_SetPreferenceValue '"+SqlLiteral(strUserId)+"', '"+SqlLiteral(strGroupId)+"', '"+SqlLiteral(strPreferenceCode)+"', ";
                strStoreProcedure = strStoreProcedure + "'"+SqlLiteral(strPreferenceValue)+"', '"+SqlLiteral(strEnteredBy)+"'";
				
				try
				{
					objDataFetcher.ExecuteQuery(strStoreProcedure, ref nErrorStatus, ref sErrorMsg);
				}
				finally
				{
					if (objDataFetcher!= null && objDataFetcher.IsConnected)
					{
						objDataFetcher.CloseConnection();
					}
				}
				if (nErrorStatus != 0)
				{
					iNetNetAUTH.ErrorLog.WriteLog("clsPreferences.cs","SetPreference",sErrorMsg);
				}
			}
			catch (Exception ex)
			{
				nErrorStatus = -1;
				iNetNetAUTH.ErrorLog.WriteLog("clsPreferences.cs","SetPreference",ex.ToString());
			}

			return nErrorStatus;
		}
		/// <summary>
		/// Returns the whole result table of the procedure GetPreference uses, or null on any
		/// error, so callers must check for null.
		/// </summary>
		public DataTable GetPref(string strUserId, string strGroupId, string strPreferenceCode)
		{
			#region GetPref
				 
			try
			{
				int nErrorStatus = 0;
				string strStoreProcedure = "";
				string sErrorMsg="";
				DataTable dt=new DataTable();
 
				DataFetcher objDataFetcher = new DataFetcher(strConnection);
 
				strStoreProcedure = "Exec stp_GetPreferenceValue '"+SqlLiteral(strUserId)+"', '"+SqlLiteral(strGroupId)+"', '"+SqlLiteral(strPreferenceCode)+"'";
    			 
				try
				{
					dt = objDataFetcher.ExecuteTable(strStoreProcedure, ref nErrorStatus, ref sErrorMsg, 0);
				}
				finally
				{
					if (objDataFetcher!= null && objDataFetcher.IsConnected)
					{
						objDataFetcher.CloseConnection();
					}
				}
				if (nErrorStatus != 0)
				{
					iNetNetAUTH.ErrorLog.WriteLog("clsPreferences.cs","GetPref",sErrorMsg);
					return null;
				}
				return dt;				
			}
			catch (Exception ex)
			{
				iNetNetAUTH.ErrorLog.WriteLog("clsPreferences.cs","GetPreference",ex.ToString());
				return null;
			}
 
			#endregion	
		}
	}
}
