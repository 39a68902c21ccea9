/*
 * Gives SQL Server access through one connection string built in the constructor. Each method gets
 * a fresh connection from GetConn, runs the caller's SQL text on it and closes it before
 * returning. GetReader is the exception: its connection stays open until the returned reader is
 * closed. BulkCopy shows any error in a message box and then rethrows it.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Publics
{
	public class sql_
	{
		public string CONNECTOIN_STRING;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public sql_(string[] arr)
		{
			CONNECTOIN_STRING = "";
			// Joins four caller values with fixed fragments from StringTable, so arr must have at
			// least four elements or an IndexOutOfRangeException is thrown.
			CONNECTOIN_STRING = StringTable.GetString(20988) + arr[0] + StringTable.GetString(21016) + arr[1] + StringTable.GetString(21054) + arr[2] + StringTable.GetString(21130) + arr[3];
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SqlConnection GetConn()
		{
			return new SqlConnection(CONNECTOIN_STRING);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int ExecSql(string sql)
		{
			int result = 0;
			SqlConnection conn = GetConn();
			try
			{
				conn.Open();
				SqlCommand command = new SqlCommand(sql, conn);
				result = command.ExecuteNonQuery();
			}
			finally
			{
				if (conn.State != ConnectionState.Closed)
				{
					conn.Close();
					conn.Dispose();
				}
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SqlDataReader GetReader(string sql)
		{
			SqlDataReader result = null;
			SqlConnection conn = GetConn();
			conn.Open();
			SqlCommand command = new SqlCommand(sql, conn);
			// With CloseConnection, closing or disposing the reader also closes its connection, so
			// the caller owns that cleanup.
			result = command.ExecuteReader(CommandBehavior.CloseConnection);
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DataTable GetTable(string sql)
		{
			DataSet dataSet = new DataSet();
			SqlConnection conn = null;
			try
			{
				conn = GetConn();
				SqlDataAdapter adapter = new SqlDataAdapter(sql, conn);
				// Fill opens and closes the connection itself, so no explicit Open is needed here.
				adapter.Fill(dataSet);
			}
			finally
			{
				conn.Dispose();
			}
			// Only the first result set is returned; any later ones are dropped.
			return dataSet.Tables[0];
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public object GetScal(string sql)
		{
			object result = null;
			SqlConnection conn = GetConn();
			try
			{
				conn.Open();
				SqlCommand command = new SqlCommand(sql, conn);
				result = command.ExecuteScalar();
			}
			finally
			{
				conn.Close();
				conn.Dispose();
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void BulkCopy(string TableName, DataTable dt)
		{
			try
			{
				using (SqlBulkCopy sqlBulkCopy = new SqlBulkCopy(CONNECTOIN_STRING))
				{
					// Rows go to the server in batches of 100.
					sqlBulkCopy.BatchSize = 100;
					sqlBulkCopy.DestinationTableName = TableName;
					sqlBulkCopy.WriteToServer(dt);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
				throw ex;
			}
		}
	}
}
