// Stand-in for the maker's database helper GenericDBManipulation.DataFetcher, which no registry serves. A working
// replacement: it runs the SQL text it is given through System.Data.SqlClient on its connection, and on a failure
// sets the error number (-1) and message instead of throwing.
using System;
using System.Data;
using System.Data.SqlClient;

namespace GenericDBManipulation
{
    public class DataFetcher
    {
        private readonly SqlConnection objConnection;

        public DataFetcher(string strConnection)
        {
            objConnection = new SqlConnection(strConnection);
        }

        public bool IsConnected
        {
            get { return objConnection.State == ConnectionState.Open; }
        }

        public void CloseConnection()
        {
            objConnection.Close();
        }

        public object ExecuteScalar(string strSql, ref int nErrorNo, ref string strErrorMsg)
        {
            return Execute(strSql, ref nErrorNo, ref strErrorMsg, objCommand => objCommand.ExecuteScalar());
        }

        public int ExecuteQuery(string strSql, ref int nErrorNo, ref string strErrorMsg)
        {
            return Execute(strSql, ref nErrorNo, ref strErrorMsg, objCommand => objCommand.ExecuteNonQuery());
        }

        public DataSet ExecuteDataSet(string strSql, ref int nErrorNo, ref string strErrorMsg)
        {
            DataSet dsResult = new DataSet();
            Execute(strSql, ref nErrorNo, ref strErrorMsg, objCommand => new SqlDataAdapter(objCommand).Fill(dsResult));
            return dsResult;
        }

        /// <summary>The result table at nTableIndex, or an empty table when the batch gave fewer tables.</summary>
        public DataTable ExecuteTable(string strSql, ref int nErrorNo, ref string strErrorMsg, int nTableIndex)
        {
            DataSet dsResult = ExecuteDataSet(strSql, ref nErrorNo, ref strErrorMsg);
            return dsResult.Tables.Count > nTableIndex ? dsResult.Tables[nTableIndex] : new DataTable();
        }

        private T Execute<T>(string strSql, ref int nErrorNo, ref string strErrorMsg, Func<SqlCommand, T> fnRun)
        {
            nErrorNo = 0;
            strErrorMsg = "";
            try
            {
                if (!IsConnected)
                    objConnection.Open();
                using (SqlCommand objCommand = new SqlCommand(strSql, objConnection))
                    return fnRun(objCommand);
            }
            catch (Exception ex)
            {
                nErrorNo = -1;
                strErrorMsg = ex.Message;
                return default(T);
            }
        }
    }
}
