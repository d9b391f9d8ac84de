/*
 * Validates logons and sessions against SQL Server stored procedures and reports the outcome as
 * XML-like response strings, booleans or DataTables. Every method opens its own SqlConnection from
 * the string given to the constructor and releases it in a finally block, so calls share nothing
 * else and need no particular order. AuthenticateUser picks a back end by name: one branch
 * encrypts passwords with Encrypting before calling the procedure, the other reads a stored
 * password, uncompresses it and passes it to a validation procedure. NetNetLiteAuthentication
 * writes a login request to a message queue and then polls the database until a reply is recorded
 * or its attempts run out. Exceptions inside the public methods are caught and turned into an
 * error result.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.IO;
using System.Security.Cryptography;
using MSMQHandler; 
namespace iNetNetAUTH
{
	public class ClsNetNetUtility
	{
		/// <summary>
		/// Connection string for every query; some methods trim it before use and others use it
		/// exactly as given.
		/// </summary>
		private string sConnection="";
		/// <summary>
		/// Only stores the string; nothing connects until a method runs, so a bad string shows up
		/// as an error result from the first call.
		/// </summary>
		public ClsNetNetUtility( string sConnectString )
		{
			sConnection = sConnectString;
		}
		/// <summary>
		/// Encrypts text with DES in the provider's default CBC mode and PKCS7 padding, using the
		/// same fixed key and IV on every call, and returns the ciphertext as Base64, so equal
		/// inputs always give equal output. Example: a 5-character ASCII password is 5 UTF-8 bytes,
		/// padded to one 8-byte block, giving 12 Base64 characters; an 8-byte input gains a whole
		/// padding block, so 16 bytes and 24 characters.
		/// </summary>
		private static string Encrypting(string sDatatoEncrypt)
		{
			byte[] key = {0x11,0x22,0x33,0x44,0x55,0x66,0x77,0x88}; 
			byte[] iv ={0x11,0x22,0x33,0x44,0x55,0x66,0x77,0x88};
			ICryptoTransform encryptor = new DESCryptoServiceProvider().CreateEncryptor(key,iv); 
			// UTF-8 encodes non-ASCII characters as several bytes, which can change the block
			// count and so the output length.
			byte[] Passwd = System.Text.Encoding.UTF8.GetBytes(sDatatoEncrypt);

			MemoryStream memoryStream = new MemoryStream();
			CryptoStream cryptoStream = new CryptoStream(memoryStream,encryptor,CryptoStreamMode.Write);
			cryptoStream.Write(Passwd,0,Passwd.Length);
			// Writes the final padded block; without it the last block never reaches the
			// MemoryStream and the Base64 text comes out short.
			cryptoStream.FlushFinalBlock();
			cryptoStream.Close();
			// MemoryStream.ToArray still returns the bytes after the CryptoStream has closed the
			// underlying stream.
			return Convert.ToBase64String(memoryStream.ToArray());
		}
		/// <summary>
		/// Checks a user and session pair with stp_ODINXPlazaSelect and maps the scalar to a fixed
		/// response: 0 gives code 10104, any other number gives 10000, and an exception gives 10001
		/// carrying the exception message.
		/// </summary>
		public string SessionValidate(string sUserID,string		sSessionID)
		{ 
			// Created outside the try so the finally block can always reach them, even when Open
			// throws.
			SqlConnection myConnection=new SqlConnection(); 
			SqlCommand myCommand=new SqlCommand();
			string sSessionValidate="";  
			try
			{ 
				myConnection.ConnectionString =(sConnection.Trim());
				myConnection.Open(); 
				myCommand.Connection = myConnection; 
				myCommand.CommandText =(" Exec stp_ODINXPlazaSelect @sUserID, @sSessionID "); 
				myCommand.Parameters.Add("@sUserID", SqlDbType.VarChar).Value = sUserID.Trim();
				myCommand.Parameters.Add("@sSessionID", SqlDbType.VarChar).Value = sSessionID.Trim();
				// Convert.ToInt32 turns a null scalar (no rows) into 0, so an empty result counts
				// as failed; a DBNull value throws instead and ends up as code 10001.
				if(Convert.ToInt32(myCommand.ExecuteScalar()) ==0 )
				{
					sSessionValidate="<Response><Code>10104</Code><Message>AUTHENTICATION FAILED</Message></Response>";
				}
				else
				{
					sSessionValidate="<Response><Code>10000</Code><Message>AUTHENTICATION SUCCESS</Message></Response>";
				} 
			}
			catch(Exception ex)
			{
				sSessionValidate="<Response><Code>10001</Code><Message>"+ex.Message.Trim()+"</Message></Response>";
			}
			finally
			{
				myCommand.Dispose(); 
				// Closes only when Open succeeded; dispose then runs in every case.
				if(myConnection.State !=ConnectionState.Closed)
				{
					myConnection.Close();
				}
				myConnection.Dispose(); 
			}
			return sSessionValidate;
		}
		/// <summary>
		/// Same mapping as the two-argument overload, with the group id sent as a third procedure
		/// argument.
		/// </summary>
		public string SessionValidate(string sUserID,string		sSessionID,string strGroupID)
		{ 
			SqlConnection myConnection=new SqlConnection(); 
			SqlCommand myCommand=new SqlCommand();
			string sSessionValidate="";  
			try
			{ 
				myConnection.ConnectionString =(sConnection.Trim());
				myConnection.Open(); 
				myCommand.Connection = myConnection; 
				myCommand.CommandText =(" Exec stp_ODINXPlazaSelect @sUserID, @sSessionID,@strGroupID"); 
				myCommand.Parameters.Add("@sUserID", SqlDbType.VarChar).Value = sUserID.Trim();
				myCommand.Parameters.Add("@sSessionID", SqlDbType.VarChar).Value = sSessionID.Trim();
				myCommand.Parameters.Add("@strGroupID", SqlDbType.VarChar).Value = strGroupID.Trim();
				if(Convert.ToInt32(myCommand.ExecuteScalar()) ==0 )
				{
					sSessionValidate="<Response><Code>10104</Code><Message>AUTHENTICATION FAILED</Message></Response>";
				}
				else
				{
					sSessionValidate="<Response><Code>10000</Code><Message>AUTHENTICATION SUCCESS</Message></Response>";
				} 
			}
			catch(Exception ex)
			{
				sSessionValidate="<Response><Code>10001</Code><Message>"+ex.Message.Trim()+"</Message></Response>";
			}
			finally
			{
				myCommand.Dispose(); 
				if(myConnection.State !=ConnectionState.Closed)
				{
					myConnection.Close();
				}
				myConnection.Dispose(); 
			}
			return sSessionValidate;
		}

		/// <summary>
		/// Shortcut that passes an empty group id and plaza mode "OFF", which selects the
		/// one-parameter lookup in the ODIN branch.
		/// </summary>
		public string AuthenticateUser(string sUserID,string sPassword,string sNewPassword,string sDatabase)
		{
			return AuthenticateUser(sUserID, sPassword, sNewPassword, sDatabase, "", "OFF");
		}

		/// <summary>
		/// Authenticates against one of two back ends chosen by sDatabase after trimming and
		/// upper-casing, so " oc " selects the OC branch. A value other than OC or ODIN matches
		/// neither branch and the method returns an empty string. Both branches build a Response
		/// string; exceptions, including a null argument being trimmed, become a Response with an
		/// empty Code and the exception text as Message.
		/// </summary>
		public string AuthenticateUser(string sUserID,string sPassword,string sNewPassword,string sDatabase, string sGroupId,string sPlazaMode)
		{

			SqlConnection myConnection=new SqlConnection(); 
			SqlCommand myCommand=new SqlCommand();
			string sAuthenticateUser=""; 
			try
			{
				if(sDatabase.ToUpper().Trim()=="OC")
				{
					// The procedure receives the Base64 DES form rather than the typed text; a
					// blank new password is sent as an empty string instead of being encrypted.
					string sTmpPass=Encrypting(sPassword);
					string sTmpNewPass="";
					if(sNewPassword.Trim()!="")
					{
						sTmpNewPass=Encrypting(sNewPassword);
					}
					string strQuery = "Exec stp_AuthenticateUser @sUserID,@sPassword,@sNewPassword,'4','','','',0 ";
					myConnection.ConnectionString =(sConnection.Trim());
					DataTable myDataTable=new DataTable ();
					// The adapter opens and closes the connection itself during Fill, which is why
					// this branch never calls Open.
					SqlDataAdapter sqlDA=new SqlDataAdapter (strQuery,myConnection);
					sqlDA.SelectCommand.Parameters.Add("@sUserID", SqlDbType.VarChar).Value = sUserID.Trim();
					sqlDA.SelectCommand.Parameters.Add("@sPassword", SqlDbType.VarChar).Value = sTmpPass;
					sqlDA.SelectCommand.Parameters.Add("@sNewPassword", SqlDbType.VarChar).Value = sTmpNewPass;
					sqlDA.Fill(myDataTable);
					sqlDA.Dispose();
					if(myDataTable.Rows.Count>0)
					{
						// Column 0 is read as the return code and column 7 as the expiry days; a
						// result with fewer than eight columns throws here and yields the error
						// response.
						int nReturnCode=Convert.ToInt32(myDataTable.Rows[0][0].ToString());
						string sExpiryDays=myDataTable.Rows[0][7].ToString().Trim();
						string sMessage="";
						// Codes not listed, such as 10014, leave the message empty, so the
						// response carries the code with an empty Message element. Example: code
						// 10004 with column 7 holding "5" gives "Password expires in 5 days".
						switch (nReturnCode)
						{
							case 10000:
								sMessage="Logon success";
								break;
							case 10001:
								sMessage="Incorrect Login ID/Password";
								break;
							case 10002:
								sMessage="Incorrect Login ID/Password";
								break;
							case 10003:
								sMessage="Account is disabled. Contact Admin";
								break;
							case 10004:
								sMessage="Password expires in "+sExpiryDays+" days";
								break;
							case 10005:
								sMessage="Invalid password. Account is disabled. Contact Admin";
								break;
							case 10006:
								sMessage="New Password Changed Successfully";
								break;
							case 10007:
								sMessage="Password expired. Change password";
								break;
							case 10008:
								sMessage="User Already Logged In";
								break;
							case 10009:
								sMessage="Password validation Failed";
								break;
							case 10010:
								sMessage="Invalid Licence";
								break;
							case 10011:
								sMessage="Invalid Connection Type";
								break;
							case 10012:
								sMessage="Invalid Mobile Number";
								break;
							case 10013:
								sMessage="New Password cannot be same as previous passwords";
								break;
							case 10015:
								sMessage="Invalid Purge value in Logon Request";
								break;
							case 10016:
								sMessage="User suspended";
								break;
							case 10017:
								sMessage="User deleted";
								break;
							case 10018:
								sMessage="Account disabled due to lapse of account expiry date";
								break;
							case 10019:
								sMessage="Password as well as account expires in "+sExpiryDays+" days";
								break;
							case 10020:
								sMessage="Account expires in "+sExpiryDays+" days";
								break;
						}
						// Each result column becomes an element named by its position, not by the
						// column's own name, so reordering the procedure's columns changes what
						// each tag holds.
						string columns="";
						for(int nIndex=0;nIndex<myDataTable.Columns.Count;nIndex++)
						{
							string colname="";
							switch(nIndex)
							{
								case 0:
									colname="Code";
									break;
								case 1:
									colname="Category";
									break;
								case 2:
									colname="UserType";
									break;
								case 3:
									colname="TermId";
									break;
								case 4:
									colname="MarketAllowed";
									break;
								case 5:
									colname="SessionType";
									break;
								case 6:
									colname="OMSPassword";
									break;
								case 7:
									colname="PasswordExpiryDays";
									break;
								case 8:
									colname="BcastTimeInterval";
									break;
								case 9:
									colname="UserLastLogonTime";
									break;
								case 10:
									colname="AccountExpiryDays";
									break;
								case 11:
									colname="LoginAllowed";
									break;
								case 12:
									colname="GroupId";
									break;
								case 13:
									colname="RegistrationKey";
									break;
							}
							// Column 6 must hold binary data; BitConverter renders it as
							// hyphen-separated hex, so bytes 0x0A and 0xFF become "0A-FF". A
							// non-binary value there throws an InvalidCastException.
							if(nIndex==6)
							{
								columns=columns+"<"+colname.Trim()+">"+BitConverter.ToString((byte[])myDataTable.Rows[0][nIndex])+"</"+colname.Trim()+">";
							}
							else
							{
								columns=columns+"<"+colname.Trim()+">"+myDataTable.Rows[0][nIndex].ToString().Trim()+"</"+colname.Trim()+">";
							}
						}
						// The Message element is appended after all data columns, inside the same
						// Response root.
						columns="<Response>"+columns.Trim()+"<Message>"+sMessage.Trim()+"</Message></Response>";
						sAuthenticateUser=columns.Trim();
					}
					else
					{
						// An empty result still produces an empty Code element, the same shape as
						// the exception path.
						sAuthenticateUser="<Response><Code></Code><Message>No records found</Message></Response>";
					}
					myDataTable.Dispose();
				}
				else if(sDatabase.ToUpper().Trim()=="ODIN")
				{
					// Starts as "4" but is overwritten from the looked-up row before it is used.
					string nDealerCategory="4";

					myConnection.ConnectionString =(sConnection.Trim());
					myConnection.Open();
					string sSqlCmd="";
					// Plaza mode is compared case-sensitively, so "off" counts as plaza mode on
					// and sends the group and mode parameters too.
					if(sPlazaMode=="OFF")
					{
						sSqlCmd = "Exec stp_GetUserPasswordNetNet @sUserID";
					}
					else
					{
						sSqlCmd="Exec stp_GetUserPasswordNetNet @sUserID,@sGroupId,@sPlazaMode";
					}
                   
					string sDBPass="";					

					DataTable dtGetUserDetails=new DataTable ();
					SqlDataAdapter sqlDA=new SqlDataAdapter (sSqlCmd,myConnection);
					sqlDA.SelectCommand.Parameters.Add("@sUserID", SqlDbType.VarChar).Value = sUserID.Trim();
					if(sPlazaMode!="OFF")
					{
						// A null group or mode is sent as an empty string.
						sqlDA.SelectCommand.Parameters.Add("@sGroupId", SqlDbType.VarChar).Value = sGroupId ?? "";
						sqlDA.SelectCommand.Parameters.Add("@sPlazaMode", SqlDbType.VarChar).Value = sPlazaMode ?? "";
					}
					sqlDA.Fill(dtGetUserDetails);
					sqlDA.Dispose();
					if(dtGetUserDetails.Rows.Count >0)
					{
						// The binary value in Col169 is uncompressed through ClsXceedZip and read
						// as ASCII; the result is what later goes to the validation procedure as
						// @sPasswordFromDB, next to the password the caller supplied.
						Byte[] bPW = (byte[])dtGetUserDetails.Rows[0]["Col169"];
						// Decides which validation procedure runs; the test below compares
						// strings, so only exactly "4" picks the first procedure.
						nDealerCategory = Convert.ToString (dtGetUserDetails.Rows[0]["nDealerCategory"]);

						ClsXceedZip objxceedZip = new ClsXceedZip();
						Byte[] bPW1= objxceedZip.UnCompressData(bPW);
						sDBPass = System.Text.Encoding.ASCII.GetString(bPW1);

						DataTable ds=new DataTable ();
                        // Category 4 uses stp_ValidateUserLogonInfo and adds the group id only in
                        // plaza mode; every other category goes to
                        // stp_ValidateWebInstUserLogonInfo with the category as an int parameter.
                        if (nDealerCategory == "4")
                        {
                            using (SqlCommand cmd = new SqlCommand("stp_ValidateUserLogonInfo", myConnection))
                            {
                                cmd.CommandType = CommandType.StoredProcedure;
                                cmd.Parameters.Add("@sUserId", SqlDbType.VarChar).Value = sUserID.Trim();
                                cmd.Parameters.Add("@sPassword", SqlDbType.VarChar).Value = sPassword.Trim();
                                cmd.Parameters.Add("@sNewPassword", SqlDbType.VarChar).Value = sNewPassword.Trim();
                                cmd.Parameters.Add("@sPasswordFromDB", SqlDbType.VarChar).Value = sDBPass.Trim();
                                if (sPlazaMode != "OFF")
                                {
                                    cmd.Parameters.Add("@sGroupId", SqlDbType.VarChar).Value = sGroupId.Trim();
                                }
                                // Both commands reuse the connection opened above, which stays
                                // open until the finally block.
                                SqlDataAdapter da = new SqlDataAdapter(cmd);
                                da.Fill(ds);
                                da.Dispose();
                            }
                        }
                        else
                        {
                            using (SqlCommand cmd = new SqlCommand("stp_ValidateWebInstUserLogonInfo", myConnection))
                            {
                                cmd.CommandType = CommandType.StoredProcedure;
                                cmd.Parameters.Add("@sUserId", SqlDbType.VarChar).Value = sUserID.Trim();
                                cmd.Parameters.Add("@sPassword", SqlDbType.VarChar).Value = sPassword.Trim();
                                cmd.Parameters.Add("@sNewPassword", SqlDbType.VarChar).Value = sNewPassword.Trim();
                                cmd.Parameters.Add("@sPasswordFromDB", SqlDbType.VarChar).Value = sDBPass.Trim();
                                // The string is converted to int when the command executes; a
                                // non-numeric category fails there and lands in the catch.
                                cmd.Parameters.Add("@nCategory", SqlDbType.Int).Value = nDealerCategory;
                                SqlDataAdapter da = new SqlDataAdapter(cmd);
                                da.Fill(ds);
                                da.Dispose();
                            }
                        }
						if(ds.Rows.Count >0)
						{
							// A single-column result is treated as a plain message; two or more
							// columns are mapped to the dealer tags by position.
							if(ds.Columns.Count >1)
							{
								string columns="";
								for(int nIndex=0;nIndex<ds.Columns.Count;nIndex++)
								{
									string colname="";
									switch(nIndex)
									{
										case 0:
											colname="Message";
											break;
										case 1:
											colname="DealerCode";
											break;
										case 2:
											colname="GroupCode";
											break;
										case 3:
											colname="EMail";
											break;
										case 4:
											colname="DealerName";
											break;
										case 5:
											colname="DealerStatus";
											break;
										case 6:
											colname="Address1";
											break;
										case 7:
											colname="Address2";
											break;
										case 8:
											colname="City";
											break;
										case 9:
											colname="StatePin";
											break;
										case 10:
											colname="TelephoneNo";
											break;
										case 11:
											colname="FaxNo";
											break;
										case 12:
											colname="DealerId";
											break;
										case 13:
											colname="LogonStatus";
											break;
										case 14:
											colname="ExchangeSegmentId";
											break;
										case 15:
											colname="NSECTCLId";
											break;
										case 16:
											colname="NSECTCLBranchId";
											break;
										case 17:
											colname="BranchName";
											break;
										case 18:
											colname="LoginSegmentId";
											break;
										case 19:
											colname="LoginId";
											break;
										case 20:
											colname="LoginType";
											break;
										case 21:
											colname="DefaultProductType";
											break;
										case 22:
											colname="Category";
											break;
										case 23:
											colname="DOB";
											break;
										case 24:
											colname="PAN";
											break;
										case 25:
											colname="BankAC";
											break;
										case 26:
											colname="BankName";
											break;
										case 27:
											colname="Occupation";
											break;
										case 28:
											colname="Nationality";
											break;
										case 29:
											colname="DeleteStatus";
											break;
									}
									// SecurityElement.Escape replaces XML-special characters, so
									// "A&B" is written as "A&amp;B".
									columns=columns+"<"+colname.Trim()+">"+System.Security.SecurityElement.Escape(ds.Rows[0][nIndex].ToString().Trim())+"</"+colname.Trim()+">";
								}
								sAuthenticateUser="<Response>"+columns.Trim()+"</Response>";
							}
							else
							{
								sAuthenticateUser="<Response><Message>"+ds.Rows[0][0].ToString().Trim()+"</Message></Response>";
							}
						}
						else
						{
							// The validation procedure returned no rows; unlike the OC branch,
							// responses here carry no Code element.
							sAuthenticateUser="<Response><Message>No records found</Message></Response>";
						}
						ds.Dispose();
					}
					else 
					{
						// The user lookup returned no rows, so no validation procedure ran.
						sAuthenticateUser="<Response><Message>No records found</Message></Response>";
					}
					dtGetUserDetails.Dispose();
				}
			}
			catch (Exception ex)
			{
				string sMsg = ex.Message.Trim();
				sAuthenticateUser = "<Response><Code></Code><Message>"+sMsg.Trim()+"</Message></Response>";
			}
			finally
			{
				myCommand.Dispose(); 
				if(myConnection.State !=ConnectionState.Closed)
				{
					myConnection.Close();
				}
				myConnection.Dispose(); 
			}
			return sAuthenticateUser;
		}

		/// <summary>
		/// Runs stp_GetSingleUserDetails for one user and returns whatever columns the procedure
		/// yields. On an exception the table instead holds a single string column named Error with
		/// one row carrying the message, so callers tell failure from data by looking for that
		/// column.
		/// </summary>
		public DataTable GetUserDetails(string sUserID)
		{
			SqlConnection objDBConn=new SqlConnection(); 
			DataTable dtUser = new DataTable();
			try
			{
				string sSqlCmd="Exec stp_GetSingleUserDetails @sUserID";
				objDBConn.ConnectionString=sConnection.Trim();
				SqlDataAdapter dtAdapFinRestrict=new SqlDataAdapter (sSqlCmd,objDBConn);
				dtAdapFinRestrict.SelectCommand.Parameters.Add("@sUserID", SqlDbType.VarChar).Value = sUserID.Trim();
				dtAdapFinRestrict.Fill(dtUser);
				dtAdapFinRestrict.Dispose();
			}
			catch (Exception ex)
			{
				DataColumn Col = new DataColumn(); 
				Col.DataType = System.Type.GetType("System.String"); 
				Col.Caption ="Error";
				Col.ColumnName ="Error"; 
				dtUser.Columns.Add(Col); 
				DataRow dtRw = dtUser.NewRow();
				dtRw["Error"] = ex.Message.Trim(); 
				dtUser.Rows.Add(dtRw);   
			}
			finally
			{
				if(objDBConn.State!=ConnectionState.Closed)
				{
					objDBConn.Close();
				}
				objDBConn.Dispose();
			}
			return dtUser;

		}

		/// <summary>
		/// Runs stp_CheckAndUpdateSessionId with the session id and flag 'N' and treats a scalar of
		/// 0 as valid, the reverse of the other IsValid methods, which need 1. Any exception sets
		/// 1, so errors report an invalid session; a null scalar converts to 0 and counts as valid.
		/// </summary>
		public bool IsValidSession(string sUserId,string sSessionId)
		{
			SqlConnection myConnection=new SqlConnection(); 
			SqlCommand myCommand=new SqlCommand();
			int nIsValid = 1;
			try
			{ 
				myConnection.ConnectionString = sConnection;
				myConnection.Open(); 
				string sSPQuery = "Exec stp_CheckAndUpdateSessionId @sSessionId, 'N' "; 
				myCommand.Connection = myConnection; 
				myCommand.CommandText = sSPQuery; 
				myCommand.Parameters.Add("@sSessionId", SqlDbType.VarChar).Value = sSessionId.Trim();
				nIsValid = Convert.ToInt32(myCommand.ExecuteScalar()); 
				
			}
			catch
			{
				nIsValid = 1;
			}
			finally
			{
				myCommand.Dispose(); 
				if(myConnection.State !=ConnectionState.Closed)
				{
					myConnection.Close();
				}
				myConnection.Dispose(); 
			}
			if(nIsValid == 0)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Same procedure and test as the two-argument IsValidSession: 0 means valid, errors mean
		/// invalid.
		/// </summary>
		public bool IsValidXPlazaSession(string sUserId,string sSessionId,string sGroupID)
		{
			SqlConnection myConnection=new SqlConnection(); 
			SqlCommand myCommand=new SqlCommand();
			int nIsValid = 1;
			try
			{ 
				myConnection.ConnectionString = sConnection;
				myConnection.Open(); 
				string sSPQuery = "Exec stp_CheckAndUpdateSessionId @sSessionId, 'N' "; 
				myCommand.Connection = myConnection; 
				myCommand.CommandText = sSPQuery; 
				myCommand.Parameters.Add("@sSessionId", SqlDbType.VarChar).Value = sSessionId.Trim();
				nIsValid = Convert.ToInt32(myCommand.ExecuteScalar()); 
			}
			catch
			{
				nIsValid = 1;
			}
			finally
			{
				myCommand.Dispose(); 
				if(myConnection.State !=ConnectionState.Closed)
				{
					myConnection.Close();
				}
				myConnection.Dispose(); 
			}
			if(nIsValid == 0)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Runs stp_BackOfficeSelect with user and session and needs a scalar of exactly 1; 0,
		/// other numbers, null and exceptions all give false.
		/// </summary>
		public bool IsValidSession(string sUserId,string sSessionId,string strBackOfficeCheck)
		{
			SqlConnection myConnection=new SqlConnection(); 
			SqlCommand myCommand=new SqlCommand();
			// Starts at 0, the invalid value here, the opposite of the starting value in the
			// two-argument IsValidSession.
			int nIsValid = 0;
			try
			{ 
				myConnection.ConnectionString = sConnection;
				myConnection.Open(); 
				string sSPQuery = "Exec stp_BackOfficeSelect @sUserId, @sSessionId "; 
				myCommand.Connection = myConnection; 
				myCommand.CommandText = sSPQuery; 
				myCommand.Parameters.Add("@sUserId", SqlDbType.VarChar).Value = sUserId.Trim();
				myCommand.Parameters.Add("@sSessionId", SqlDbType.VarChar).Value = sSessionId.Trim();
				nIsValid = Convert.ToInt32(myCommand.ExecuteScalar()); 
				
			}
			catch
			{
				nIsValid = 0;
			}
			finally
			{
				myCommand.Dispose(); 
				if(myConnection.State !=ConnectionState.Closed)
				{
					myConnection.Close();
				}
				myConnection.Dispose(); 
			}
			if(nIsValid == 1)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Makes the same stp_ODINXPlazaSelect call as the three-argument SessionValidate but
		/// returns a bool: true only for a scalar of exactly 1, whereas SessionValidate accepts any
		/// non-zero value.
		/// </summary>
		public bool IsValidXPlazaSession(string sUserId,string sSessionId,string strBackOfficeCheck,string strGroupID)
		{
			SqlConnection myConnection=new SqlConnection(); 
			SqlCommand myCommand=new SqlCommand();
			int nIsValid = 0;
			try
			{ 
				myConnection.ConnectionString = sConnection;
				myConnection.Open(); 
				string sSPQuery = "Exec stp_ODINXPlazaSelect @sUserId, @sSessionId, @strGroupID"; 
				myCommand.Connection = myConnection; 
				myCommand.CommandText = sSPQuery; 
				myCommand.Parameters.Add("@sUserId", SqlDbType.VarChar).Value = sUserId.Trim();
				myCommand.Parameters.Add("@sSessionId", SqlDbType.VarChar).Value = sSessionId.Trim();
				myCommand.Parameters.Add("@strGroupID", SqlDbType.VarChar).Value = strGroupID.Trim();
				nIsValid = Convert.ToInt32(myCommand.ExecuteScalar()); 
			}
			catch
			{
				nIsValid = 0;
			}
			finally
			{
				myCommand.Dispose(); 
				if(myConnection.State !=ConnectionState.Closed)
				{
					myConnection.Close();
				}
				myConnection.Dispose(); 
			}
			if(nIsValid == 1)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Runs stp_GetRetailClientSession; true only for a scalar of 1. A null session id is sent
		/// as an empty string, while a null user id throws on Trim and gives false through the
		/// catch.
		/// </summary>
		public bool IsValidRetailSession(string sUserId,string sSessionId)
		{
			SqlConnection myConnection=new SqlConnection(); 
			SqlCommand myCommand=new SqlCommand();
			int nIsValid = 0;
			try
			{ 
				myConnection.ConnectionString =sConnection;
				myConnection.Open(); 
				string sSPQuery = "Exec stp_GetRetailClientSession @sUserId, @sSessionId "; 
				myCommand.Connection = myConnection; 
				myCommand.CommandText = sSPQuery; 
				myCommand.Parameters.Add("@sUserId", SqlDbType.VarChar).Value = sUserId.Trim();
				myCommand.Parameters.Add("@sSessionId", SqlDbType.VarChar).Value = sSessionId ?? "";
				nIsValid = Convert.ToInt32(myCommand.ExecuteScalar()); 
			}
			catch
			{
				nIsValid = 0;
			}
			finally
			{
				myCommand.Dispose(); 
				if(myConnection.State !=ConnectionState.Closed)
				{
					myConnection.Close();
				}
				myConnection.Dispose(); 
			}
			if(nIsValid == 1)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Runs stp_GetSession with user and session; true only for a scalar of 1, false for
		/// anything else or an exception.
		/// </summary>
		public bool IsValidWebAdminSession(string sUserId,string sSessionId)
		{
			SqlConnection myConnection=new SqlConnection(); 
			SqlCommand myCommand=new SqlCommand();
			int nIsValid = 0;
			try
			{ 
				myConnection.ConnectionString = sConnection;
				myConnection.Open(); 
				string sSPQuery = "Exec stp_GetSession @sUserId, @sSessionId "; 
				myCommand.Connection = myConnection; 
				myCommand.CommandText = sSPQuery; 
				myCommand.Parameters.Add("@sUserId", SqlDbType.VarChar).Value = sUserId.Trim();
				myCommand.Parameters.Add("@sSessionId", SqlDbType.VarChar).Value = sSessionId.Trim();
				nIsValid = Convert.ToInt32(myCommand.ExecuteScalar()); 
			}
			catch
			{
				nIsValid = 0;
			}
			finally
			{
				myCommand.Dispose(); 
				if(myConnection.State !=ConnectionState.Closed)
				{
					myConnection.Close();
				}
				myConnection.Dispose(); 
			}
			if(nIsValid == 1)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
	
		/// <summary>
		/// Same procedure and rule as IsValidWebAdminSession.
		/// </summary>
		public bool IsValidIPOSession(string sUserId,string sSessionId)
		{
			SqlConnection myConnection=new SqlConnection(); 
			SqlCommand myCommand=new SqlCommand();
			int nIsValid = 0;
			try
			{ 
				myConnection.ConnectionString =sConnection;
				myConnection.Open(); 
				string sSPQuery = "Exec stp_GetSession @sUserId, @sSessionId "; 
				myCommand.Connection = myConnection; 
				myCommand.CommandText = sSPQuery; 
				myCommand.Parameters.Add("@sUserId", SqlDbType.VarChar).Value = sUserId.Trim();
				myCommand.Parameters.Add("@sSessionId", SqlDbType.VarChar).Value = sSessionId.Trim();
				nIsValid = Convert.ToInt32(myCommand.ExecuteScalar()); 
			}
			catch
			{
				nIsValid = 0;
			}
			finally
			{
				myCommand.Dispose(); 
				if(myConnection.State !=ConnectionState.Closed)
				{
					myConnection.Close();
				}
				myConnection.Dispose(); 
			}
			if(nIsValid == 1)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Returns a logon-status table for a transaction and session, sending the raw login
		/// request to a queue first when the current status is 0 and then waiting for the reply to
		/// be recorded. The result is either the procedure's own rows, a synthetic no-response row
		/// or a synthetic error row, all with the same column names.
		/// </summary>
		public DataTable NetNetLiteAuthentication(string strLoginRequest,string strMSMQPath,string strTransactionID,string strSessionId,int intNoOfLoops,string strNeedThread)
		{
			SqlConnection sqlDBConn =new SqlConnection(); 
			SqlCommand sqlDBCmd=new SqlCommand();
			DataTable sqlDataTable = new DataTable(); 
			try
			{
				string sSqlCmd ="";
				
				sqlDBConn.ConnectionString =sConnection;
				sqlDBConn.Open(); 

				// Flag 0 reads the current logon record; its columns define the table shape that
				// the synthetic no-response row reuses later.
				sSqlCmd="Exec stp_NetNetLiteUserAuthentication @strTransactionID, @strSessionId, 0 ";
				SqlDataAdapter dtAdapFinRestrict=new SqlDataAdapter (sSqlCmd,sqlDBConn);
				dtAdapFinRestrict.SelectCommand.Parameters.Add("@strTransactionID", SqlDbType.VarChar).Value = strTransactionID.Trim();
				dtAdapFinRestrict.SelectCommand.Parameters.Add("@strSessionId", SqlDbType.VarChar).Value = strSessionId.Trim();
				dtAdapFinRestrict.Fill(sqlDataTable);
				dtAdapFinRestrict.Dispose();
				if(sqlDataTable .Rows.Count >0)
				{
					// Only a status of 0 triggers sending; any other status, or no row at all,
					// returns the first query's result unchanged.
					if(Convert.ToInt32(sqlDataTable.Rows[0]["nLogonStatus"])==0)
					{
						// ASCII gives one byte per character, so the copy covers the whole
						// request; non-ASCII characters become '?'.
						int length=strLoginRequest.Length;
						Byte[] PacketValue=System.Text.Encoding.ASCII.GetBytes(strLoginRequest);
						Byte[] WriteToOrdrQ= new byte[length];
 
						System.Buffer.BlockCopy(PacketValue,0,WriteToOrdrQ,0,length);
						// The bytes go to OrdrEQueuewriter for the queue at strMSMQPath as a
						// byte-array message.
						OrdrEQueuewriter ordW=new OrdrEQueuewriter(strMSMQPath,MessageFormat.ByteArray);
						ordW.WriteMessage(WriteToOrdrQ);
 
						sSqlCmd ="Exec stp_GetTransactionTypeId @strTransactionID "; 
						sqlDBCmd.Connection = sqlDBConn; 
						sqlDBCmd.CommandText = sSqlCmd; 
						// The parameter is added once here and reused by every poll in the loop.
						sqlDBCmd.Parameters.Add("@strTransactionID", SqlDbType.VarChar).Value = strTransactionID;

						string sNotFound = "N";
						int nIndex=1;
						// Polls up to intNoOfLoops times for a scalar of 1. Example: 5 loops with
						// strNeedThread "Y" waits at most about five seconds, since a one-second
						// sleep follows every miss including the last; any other value polls back
						// to back. Zero or a negative count skips polling and goes straight to the
						// no-response row.
						for(nIndex=1;nIndex<=intNoOfLoops;nIndex++)
						{
							if(Convert.ToInt32(sqlDBCmd.ExecuteScalar()) ==1)
							{
								sqlDataTable .Clear();

								// Flag 1 re-reads the logon record once the reply is marked,
								// refilling the table cleared just above.
								sSqlCmd="Exec stp_NetNetLiteUserAuthentication @strTransactionID, @strSessionId, 1 ";
								SqlDataAdapter dtAdapter =new SqlDataAdapter (sSqlCmd,sqlDBConn);
								dtAdapter.SelectCommand.Parameters.Add("@strTransactionID", SqlDbType.VarChar).Value = strTransactionID.Trim();
								dtAdapter.SelectCommand.Parameters.Add("@strSessionId", SqlDbType.VarChar).Value = strSessionId.Trim();
								dtAdapter.Fill(sqlDataTable);
								dtAdapter.Dispose();

								sNotFound = "Y";
								break;
							}
							else
							{
								if(strNeedThread=="Y")
								{
									System.Threading.Thread.Sleep(1000);
								}
								sNotFound = "N";
							}
						} 
						// Builds one row with nLogonStatusCode 1 and a "No response from the
						// server" message, relying on the column names created by the first query.
						if(sNotFound =="N")
						{
							sqlDataTable.Clear();
							DataRow dtRw = sqlDataTable.NewRow(); 
							dtRw["nLogonStatus"] = 0; 
							dtRw["sSessionId"] = ""; 
							dtRw["nLogonStatusCode"] = 1; 
							dtRw["sGroupId"] = ""; 
							dtRw["nExpiryDays"] = 0; 
							dtRw["sLogonMessage"] = "No response from the server"; 
							dtRw["nLastLogonTime"] = System.DateTime .Now;
							dtRw["nLoginAllowed"] = 0; 
							dtRw["nStatus"] = 0; 
							sqlDataTable.Rows.Add(dtRw);
						}
					}
				}
			}
			catch (Exception ee) 
			{
				// Clear keeps existing columns, so the schema is added only when the failure came
				// before the first Fill created any. Code 0 here, against 1 for no response, marks
				// an exception, and the full exception text including the stack trace goes into
				// sLogonMessage.
				sqlDataTable.Clear();
				if(sqlDataTable.Columns.Count ==0)
				{
					sqlDataTable.Columns.Add("nLogonStatus", typeof(int));
					sqlDataTable.Columns.Add("sSessionId", typeof(string));
					sqlDataTable.Columns.Add("nLogonStatusCode", typeof(int));
					sqlDataTable.Columns.Add("sGroupId", typeof(string));
					sqlDataTable.Columns.Add("nExpiryDays", typeof(int));
					sqlDataTable.Columns.Add("sLogonMessage", typeof(string));
					sqlDataTable.Columns.Add("nLastLogonTime", typeof(DateTime));
					sqlDataTable.Columns.Add("nLoginAllowed", typeof(int));
					sqlDataTable.Columns.Add("nStatus", typeof(int));
				}
				DataRow dtRw = sqlDataTable.NewRow(); 
				dtRw["nLogonStatus"] = 0; 
				dtRw["sSessionId"] = ""; 
				dtRw["nLogonStatusCode"] = 0; 
				dtRw["sGroupId"] = ""; 
				dtRw["nExpiryDays"] = 0; 
				dtRw["sLogonMessage"] = ee.ToString ().Trim(); 
				dtRw["nLastLogonTime"] = System.DateTime .Now;
				dtRw["nLoginAllowed"] = 0; 
				dtRw["nStatus"] = 0; 
				sqlDataTable.Rows.Add(dtRw);   
			}
			finally
			{
				// The returned table stays usable after the connection closes because it holds its
				// own rows.
				sqlDBCmd.Dispose(); 
				if(sqlDBConn.State !=ConnectionState.Closed)
				{
					sqlDBConn.Close();
				}
			}
			return sqlDataTable;
		}

		/// <summary>
		/// Same flow as the six-argument overload, with the member id as an extra procedure
		/// argument in both the flag-0 and flag-1 reads; a null member id is sent as an empty
		/// string.
		/// </summary>
		public DataTable NetNetLiteAuthentication(string strLoginRequest,string strMSMQPath,string strTransactionID,string strSessionId,int intNoOfLoops,string strNeedThread,string strMemberID)
		{
			SqlConnection sqlDBConn =new SqlConnection(); 
			SqlCommand sqlDBCmd=new SqlCommand();
			DataTable sqlDataTable = new DataTable(); 
			try
			{
				string sSqlCmd ="";
				
				sqlDBConn.ConnectionString =sConnection;
				sqlDBConn.Open(); 

				sSqlCmd="Exec stp_NetNetLiteUserAuthentication @strTransactionID, @strSessionId,@strMemberID, 0 ";
				SqlDataAdapter dtAdapFinRestrict=new SqlDataAdapter (sSqlCmd,sqlDBConn);
				dtAdapFinRestrict.SelectCommand.Parameters.Add("@strTransactionID", SqlDbType.VarChar).Value = strTransactionID.Trim();
				dtAdapFinRestrict.SelectCommand.Parameters.Add("@strSessionId", SqlDbType.VarChar).Value = strSessionId.Trim();
				dtAdapFinRestrict.SelectCommand.Parameters.Add("@strMemberID", SqlDbType.VarChar).Value = strMemberID ?? "";
				dtAdapFinRestrict.Fill(sqlDataTable);
				dtAdapFinRestrict.Dispose();
				if(sqlDataTable .Rows.Count >0)
				{
					if(Convert.ToInt32(sqlDataTable.Rows[0]["nLogonStatus"])==0)
					{
						int length=strLoginRequest.Length;
						Byte[] PacketValue=System.Text.Encoding.ASCII.GetBytes(strLoginRequest);
						Byte[] WriteToOrdrQ= new byte[length];
 
						System.Buffer.BlockCopy(PacketValue,0,WriteToOrdrQ,0,length);
						OrdrEQueuewriter ordW=new OrdrEQueuewriter(strMSMQPath,MessageFormat.ByteArray);
						ordW.WriteMessage(WriteToOrdrQ);
 
						sSqlCmd ="Exec stp_GetTransactionTypeId @strTransactionID "; 
						sqlDBCmd.Connection = sqlDBConn; 
						sqlDBCmd.CommandText = sSqlCmd; 
						sqlDBCmd.Parameters.Add("@strTransactionID", SqlDbType.VarChar).Value = strTransactionID;

						string sNotFound = "N";
						int nIndex=1;
						for(nIndex=1;nIndex<=intNoOfLoops;nIndex++)
						{
							if(Convert.ToInt32(sqlDBCmd.ExecuteScalar()) ==1)
							{
								sqlDataTable .Clear();

								sSqlCmd="Exec stp_NetNetLiteUserAuthentication @strTransactionID, @strSessionId,@strMemberID, 1 ";
								SqlDataAdapter dtAdapter =new SqlDataAdapter (sSqlCmd,sqlDBConn);
								dtAdapter.SelectCommand.Parameters.Add("@strTransactionID", SqlDbType.VarChar).Value = strTransactionID.Trim();
								dtAdapter.SelectCommand.Parameters.Add("@strSessionId", SqlDbType.VarChar).Value = strSessionId.Trim();
								dtAdapter.SelectCommand.Parameters.Add("@strMemberID", SqlDbType.VarChar).Value = strMemberID ?? "";
								dtAdapter.Fill(sqlDataTable);
								dtAdapter.Dispose();

								sNotFound = "Y";
								break;
							}
							else
							{
								if(strNeedThread=="Y")
								{
									System.Threading.Thread.Sleep(1000);
								}
								sNotFound = "N";
							}
						} 
						if(sNotFound =="N")
						{
							sqlDataTable.Clear();
							DataRow dtRw = sqlDataTable.NewRow(); 
							dtRw["nLogonStatus"] = 0; 
							dtRw["sSessionId"] = ""; 
							dtRw["nLogonStatusCode"] = 1; 
							dtRw["sGroupId"] = ""; 
							dtRw["nExpiryDays"] = 0; 
							dtRw["sLogonMessage"] = "No response from the server"; 
							dtRw["nLastLogonTime"] = System.DateTime .Now;
							dtRw["nLoginAllowed"] = 0; 
							dtRw["nStatus"] = 0; 
							sqlDataTable.Rows.Add(dtRw);
						}
					}
				}
			}
			catch (Exception ee) 
			{
				sqlDataTable.Clear();
				if(sqlDataTable.Columns.Count ==0)
				{
					sqlDataTable.Columns.Add("nLogonStatus", typeof(int));
					sqlDataTable.Columns.Add("sSessionId", typeof(string));
					sqlDataTable.Columns.Add("nLogonStatusCode", typeof(int));
					sqlDataTable.Columns.Add("sGroupId", typeof(string));
					sqlDataTable.Columns.Add("nExpiryDays", typeof(int));
					sqlDataTable.Columns.Add("sLogonMessage", typeof(string));
					sqlDataTable.Columns.Add("nLastLogonTime", typeof(DateTime));
					sqlDataTable.Columns.Add("nLoginAllowed", typeof(int));
					sqlDataTable.Columns.Add("nStatus", typeof(int));
				}
				DataRow dtRw = sqlDataTable.NewRow(); 
				dtRw["nLogonStatus"] = 0; 
				dtRw["sSessionId"] = ""; 
				dtRw["nLogonStatusCode"] = 0; 
				dtRw["sGroupId"] = ""; 
				dtRw["nExpiryDays"] = 0; 
				dtRw["sLogonMessage"] = ee.ToString ().Trim(); 
				dtRw["nLastLogonTime"] = System.DateTime .Now;
				dtRw["nLoginAllowed"] = 0; 
				dtRw["nStatus"] = 0; 
				sqlDataTable.Rows.Add(dtRw);   
			}
			finally
			{
				sqlDBCmd.Dispose(); 
				if(sqlDBConn.State !=ConnectionState.Closed)
				{
					sqlDBConn.Close();
				}
			}
			return sqlDataTable;
		}

	}
}
