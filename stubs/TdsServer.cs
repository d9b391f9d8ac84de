// Stand-in for SQL Server, which these machines cannot have: a small server on 127.0.0.1 that speaks TDS 7.4 as
// System.Data.SqlClient does with Encrypt off, so the library's SqlClient code connects to it unchanged. It accepts
// any login and runs a SQL batch ("[Exec] name arg, arg") or an RPC (a stored procedure by name, or sp_executesql with
// @parameters) through StoredProcedures, over the tables of a DataSet. A failure goes back as an SQL error.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SqlServerStandIn
{
    public class TdsServer : IDisposable
    {
        private const int PacketSize = 4096;
        private static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 }; // SQL_Latin1_General_CP1_CI_AS

        private readonly TcpListener objListener;
        private readonly StoredProcedures objProcedures;
        private readonly List<TcpClient> lstClients = new List<TcpClient>();

        /// <summary>Starts serving dsData on 127.0.0.1 at nPort; 0 takes any free port, which Port then reports.</summary>
        public TdsServer(DataSet dsData, int nPort)
        {
            objProcedures = new StoredProcedures(dsData);
            objListener = new TcpListener(IPAddress.Loopback, nPort);
            objListener.Start();
            new Thread(AcceptClients) { IsBackground = true }.Start();
        }

        public int Port
        {
            get { return ((IPEndPoint)objListener.LocalEndpoint).Port; }
        }

        /// <summary>A SqlClient connection string that points at this server.</summary>
        public string ConnectionString
        {
            get { return "Data Source=127.0.0.1," + Port + ";User ID=sa;Password=sa;Connect Timeout=5"; }
        }

        public void Dispose()
        {
            objListener.Stop();
            lock (lstClients)
                lstClients.ForEach(objClient => objClient.Close());
        }

        private void AcceptClients()
        {
            try
            {
                while (true)
                {
                    TcpClient objClient = objListener.AcceptTcpClient();
                    lock (lstClients)
                        lstClients.Add(objClient);
                    new Thread(() => Serve(objClient)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
        }

        private void Serve(TcpClient objClient)
        {
            try
            {
                NetworkStream objStream = objClient.GetStream();
                byte nType;
                byte[] bMessage;
                while ((bMessage = ReadMessage(objStream, out nType)) != null)
                {
                    MemoryStream msReply = new MemoryStream();
                    BinaryWriter w = new BinaryWriter(msReply);
                    // Only prelogin, login, SQL batch and RPC messages get an answer. Any other
                    // message type, an attention included, is read and dropped with no reply,
                    // whereas SQL Server acknowledges an attention with a DONE token.
                    if (nType == 0x12)
                        PreLogin(w);
                    else if (nType == 0x10)
                        Login(w);
                    else if (nType == 0x01 || nType == 0x03)
                        Execute(w, bMessage, nType == 0x03);
                    else
                        continue;
                    Send(objStream, msReply.ToArray());
                }
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
            finally
            {
                objClient.Close();
            }
        }

        /// <summary>The payload of one client message, joined from its packets; null when the client has gone.</summary>
        private static byte[] ReadMessage(Stream objStream, out byte nType)
        {
            MemoryStream msMessage = new MemoryStream();
            byte[] bHeader = new byte[8];
            nType = 0;
            do
            {
                if (!ReadFull(objStream, bHeader))
                    return null;
                nType = bHeader[0];
                byte[] bData = new byte[(bHeader[2] << 8 | bHeader[3]) - 8];
                if (!ReadFull(objStream, bData))
                    return null;
                msMessage.Write(bData, 0, bData.Length);
            } while ((bHeader[1] & 0x01) == 0);
            return msMessage.ToArray();
        }

        private static bool ReadFull(Stream objStream, byte[] bBuffer)
        {
            for (int nRead = 0, n; nRead < bBuffer.Length; nRead += n)
                if ((n = objStream.Read(bBuffer, nRead, bBuffer.Length - nRead)) == 0)
                    return false;
            return true;
        }

        /// <summary>Sends a reply as tabular-result packets of at most PacketSize bytes.</summary>
        private static void Send(Stream objStream, byte[] bReply)
        {
            int nOffset = 0;
            byte nPacket = 1;
            do
            {
                int nLength = Math.Min(PacketSize - 8, bReply.Length - nOffset);
                bool bLast = nOffset + nLength == bReply.Length;
                byte[] bPacket = new byte[nLength + 8];
                bPacket[0] = 0x04;
                bPacket[1] = (byte)(bLast ? 0x01 : 0x00);
                bPacket[2] = (byte)(bPacket.Length >> 8);
                bPacket[3] = (byte)bPacket.Length;
                bPacket[6] = nPacket++;
                Buffer.BlockCopy(bReply, nOffset, bPacket, 8, nLength);
                objStream.Write(bPacket, 0, bPacket.Length);
                nOffset += nLength;
            } while (nOffset < bReply.Length);
        }

        /// <summary>Answers with the server version and that encryption is not supported.</summary>
        private static void PreLogin(BinaryWriter w)
        {
            w.Write(new byte[] { 0x00, 0, 11, 0, 6, 0x01, 0, 17, 0, 1, 0xFF });
            w.Write(new byte[] { 16, 0, 0, 0, 0, 0 });
            w.Write((byte)0x02);
        }

        /// <summary>Accepts any login: the SQL collation, LOGINACK for TDS 7.4, the packet size, DONE.</summary>
        private static void Login(BinaryWriter w)
        {
            // The login packet is never parsed, so the database it names is not applied, and this
            // reply carries no database or language change as SQL Server's does.
            w.Write((byte)0xE3);
            w.Write((ushort)(1 + 1 + Collation.Length + 1));
            w.Write((byte)7);
            w.Write((byte)Collation.Length);
            w.Write(Collation);
            w.Write((byte)0);

            string strName = "SqlServerStandIn";
            w.Write((byte)0xAD);
            w.Write((ushort)(1 + 4 + 1 + strName.Length * 2 + 4));
            w.Write((byte)1);
            w.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
            WriteBVarChar(w, strName);
            w.Write(new byte[] { 16, 0, 0, 0 });

            string strSize = PacketSize.ToString();
            w.Write((byte)0xE3);
            w.Write((ushort)(1 + 2 * (1 + strSize.Length * 2)));
            w.Write((byte)4);
            WriteBVarChar(w, strSize);
            WriteBVarChar(w, strSize);

            WriteDone(w, 0xFD, 0, 0);
        }

        /// <summary>Runs a SQL batch or an RPC and writes its result sets, or the SQL error it failed with.</summary>
        private void Execute(BinaryWriter w, byte[] bMessage, bool bRpc)
        {
            byte nDoneToken = bRpc ? (byte)0xFE : (byte)0xFD;
            try
            {
                BinaryReader r = new BinaryReader(new MemoryStream(bMessage));
                r.ReadBytes(r.ReadInt32() - 4); // ALL_HEADERS
                string strName;
                List<object> lstArgs;
                if (!bRpc)
                    ParseExec(Encoding.Unicode.GetString(r.ReadBytes(bMessage.Length - (int)r.BaseStream.Position)), null, out strName, out lstArgs);
                else
                    ReadRpc(r, out strName, out lstArgs);
                foreach (DataTable dtResult in objProcedures.Run(strName, lstArgs))
                {
                    WriteTable(w, dtResult);
                    WriteDone(w, bRpc ? (byte)0xFF : (byte)0xFD, 0x11, dtResult.Rows.Count);
                }
                WriteDone(w, nDoneToken, 0, 0);
            }
            catch (Exception ex)
            {
                SqlError objError = ex as SqlError ?? new SqlError(50000, ex.Message);
                w.BaseStream.SetLength(0);
                byte[] bText = Encoding.Unicode.GetBytes(objError.Message);
                w.Write((byte)0xAA);
                w.Write((ushort)(4 + 1 + 1 + 2 + bText.Length + 1 + 1 + 4));
                w.Write(objError.Number);
                w.Write((byte)1);
                w.Write((byte)16);
                w.Write((ushort)objError.Message.Length);
                w.Write(bText);
                w.Write((byte)0);
                w.Write((byte)0);
                w.Write(1);
                WriteDone(w, nDoneToken, 0x02, 0);
            }
        }

        /// <summary>Reads an RPC: a procedure by name, with its arguments in order, or sp_executesql.</summary>
        private static void ReadRpc(BinaryReader r, out string strName, out List<object> lstArgs)
        {
            ushort nNameLength = r.ReadUInt16();
            if (nNameLength == 0xFFFF)
            {
                ushort nProcId = r.ReadUInt16();
                // Only the well-known procedure id 10, sp_executesql, is served here. The other
                // ids that SQL Server serves, such as those of sp_prepare or the cursor
                // procedures, end in error 2812.
                if (nProcId != 10)
                    throw new SqlError(2812, "Could not find stored procedure with id " + nProcId + ".");
                strName = "sp_executesql";
            }
            else
                strName = Encoding.Unicode.GetString(r.ReadBytes(nNameLength * 2));
            r.ReadUInt16(); // option flags

            List<string> lstNames = new List<string>();
            lstArgs = new List<object>();
            while (r.BaseStream.Position < r.BaseStream.Length)
            {
                lstNames.Add(Encoding.Unicode.GetString(r.ReadBytes(r.ReadByte() * 2)));
                r.ReadByte(); // status flags
                lstArgs.Add(ReadValue(r));
            }
            if (strName != "sp_executesql")
                return;

            // sp_executesql: the statement, the parameter declarations, then the named values.
            Dictionary<string, object> dicParams = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            for (int i = 2; i < lstArgs.Count; i++)
                dicParams[lstNames[i]] = lstArgs[i];
            ParseExec((string)lstArgs[0], dicParams, out strName, out lstArgs);
        }

        /// <summary>Reads a parameter value of the types SqlClient sends here: int, varchar, nvarchar.</summary>
        private static object ReadValue(BinaryReader r)
        {
            byte nType = r.ReadByte();
            if (nType == 0x26 && r.ReadByte() == 4) // INTN: int
                return r.ReadByte() == 0 ? null : (object)r.ReadInt32();
            // Parameters of any other type, such as bigint, bit, datetime or varbinary, are
            // refused with error 8016, where SQL Server would accept them.
            if (nType != 0xA7 && nType != 0xE7) // VARCHAR, NVARCHAR
                throw new SqlError(8016, "Parameter type 0x" + nType.ToString("X2") + " is not supported.");
            r.ReadBytes(2 + 5); // maximum length, collation
            ushort nLength = r.ReadUInt16();
            if (nLength == 0xFFFF)
                return null;
            byte[] bData = r.ReadBytes(nLength);
            return (nType == 0xE7 ? Encoding.Unicode : Encoding.Latin1).GetString(bData);
        }

        /// <summary>
        /// Reads "[Exec] name arg, arg": quoted literals ('' is one quote), numbers, and @parameters looked up
        /// in dicParams.
        /// </summary>
        private static void ParseExec(string strSql, Dictionary<string, object> dicParams, out string strName, out List<object> lstArgs)
        {
            // Unlike SQL Server, this understands only one procedure call. There is no other
            // statement and no second statement. A named argument such as "@p = 1" fails with
            // error 102, since "=" is not a number. An N'text' literal fails with error 102, since
            // it does not start with a quote. A number is taken only as an int, so "1.5" also
            // gives error 102.
            string s = strSql.Trim();
            int i = 0;
            Func<string> NextWord = () =>
            {
                int nStart = i;
                while (i < s.Length && !char.IsWhiteSpace(s[i]) && s[i] != ',')
                    i++;
                return s.Substring(nStart, i - nStart);
            };
            strName = NextWord();
            if (strName.Equals("exec", StringComparison.OrdinalIgnoreCase))
            {
                while (i < s.Length && char.IsWhiteSpace(s[i]))
                    i++;
                strName = NextWord();
            }

            lstArgs = new List<object>();
            while (i < s.Length)
            {
                while (i < s.Length && (char.IsWhiteSpace(s[i]) || (s[i] == ',' && lstArgs.Count > 0)))
                    i++;
                if (i == s.Length)
                    break;
                if (s[i] == '\'')
                {
                    StringBuilder sbLiteral = new StringBuilder();
                    i++;
                    while (true)
                    {
                        int nQuote = s.IndexOf('\'', i);
                        if (nQuote < 0)
                            throw new SqlError(105, "Unclosed quotation mark after the character string '" + s.Substring(i) + "'.");
                        sbLiteral.Append(s, i, nQuote - i);
                        i = nQuote + 1;
                        if (i < s.Length && s[i] == '\'')
                        {
                            sbLiteral.Append('\'');
                            i++;
                        }
                        else
                            break;
                    }
                    lstArgs.Add(sbLiteral.ToString());
                }
                else
                {
                    string strWord = NextWord();
                    int nNumber;
                    if (strWord.StartsWith("@"))
                    {
                        if (dicParams == null || !dicParams.ContainsKey(strWord))
                            throw new SqlError(137, "Must declare the scalar variable \"" + strWord + "\".");
                        lstArgs.Add(dicParams[strWord]);
                    }
                    else if (int.TryParse(strWord, out nNumber))
                        lstArgs.Add(nNumber);
                    else
                        throw new SqlError(102, "Incorrect syntax near '" + strWord + "'.");
                }
            }
        }

        /// <summary>COLMETADATA and ROWs: int, datetime and varbinary columns as such, any other as nvarchar.</summary>
        private static void WriteTable(BinaryWriter w, DataTable dtResult)
        {
            w.Write((byte)0x81);
            w.Write((ushort)dtResult.Columns.Count);
            foreach (DataColumn objColumn in dtResult.Columns)
            {
                // A column of any type other than int, DateTime and byte[] (long, bool and decimal
                // among them) goes out as nvarchar text, so the client reads it as a string where
                // SQL Server would send its own type.
                w.Write(0);          // user type
                w.Write((ushort)1);  // nullable
                Type objType = objColumn.DataType;
                if (objType == typeof(int))
                    w.Write(new byte[] { 0x26, 4 });
                else if (objType == typeof(DateTime))
                    w.Write(new byte[] { 0x6F, 8 });
                else if (objType == typeof(byte[]))
                {
                    w.Write((byte)0xA5);
                    w.Write((ushort)8000);
                }
                else
                {
                    w.Write((byte)0xE7);
                    w.Write((ushort)8000);
                    w.Write(Collation);
                }
                WriteBVarChar(w, objColumn.ColumnName);
            }

            foreach (DataRow objRow in dtResult.Rows)
            {
                w.Write((byte)0xD1);
                foreach (DataColumn objColumn in dtResult.Columns)
                {
                    object objValue = objRow[objColumn];
                    Type objType = objColumn.DataType;
                    if (objType == typeof(int) || objType == typeof(DateTime))
                    {
                        if (objValue == DBNull.Value)
                            w.Write((byte)0);
                        else if (objType == typeof(int))
                        {
                            w.Write((byte)4);
                            w.Write((int)objValue);
                        }
                        else
                        {
                            DateTime dtValue = (DateTime)objValue;
                            w.Write((byte)8);
                            w.Write((dtValue.Date - new DateTime(1900, 1, 1)).Days);
                            w.Write((int)(dtValue.TimeOfDay.Ticks * 300 / TimeSpan.TicksPerSecond));
                        }
                    }
                    else if (objValue == DBNull.Value)
                        w.Write((ushort)0xFFFF);
                    else
                    {
                        byte[] bValue = objType == typeof(byte[]) ? (byte[])objValue : Encoding.Unicode.GetBytes(Convert.ToString(objValue));
                        w.Write((ushort)bValue.Length);
                        w.Write(bValue);
                    }
                }
            }
        }

        private static void WriteDone(BinaryWriter w, byte nToken, ushort nStatus, long nRows)
        {
            w.Write(nToken);
            w.Write(nStatus);
            w.Write((ushort)0xC1);
            w.Write(nRows);
        }

        private static void WriteBVarChar(BinaryWriter w, string strValue)
        {
            w.Write((byte)strValue.Length);
            w.Write(Encoding.Unicode.GetBytes(strValue));
        }
    }

    /// <summary>An error that goes back to the client as an SQL error with its number.</summary>
    public class SqlError : Exception
    {
        public SqlError(int nNumber, string strMessage) : base(strMessage)
        {
            Number = nNumber;
        }

        public int Number { get; private set; }
    }
}
