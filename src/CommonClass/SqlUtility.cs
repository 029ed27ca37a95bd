/*
 * Runs one SQL statement per call on a fresh connection built from the given connection string,
 * closing it in finally on both success and failure. Exceptions raised inside the try are not
 * rethrown; their message goes to errMsg, which is empty on success.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace MyGenerator.CommonClass
{
	public class SqlUtility
	{
		/// <summary>
		/// 返回Select结果集
		/// </summary>
		/// <param name="connStr"></param>
		/// <param name="sqlstr"></param>
		/// <param name="errMsg"></param>
		/// <returns></returns>
		public static DataTable GetDataTable ( string connStr , string sqlstr , out string errMsg )
		{
			errMsg = "";
			var dataTable = new DataTable();
			var sqlConn = new SqlConnection ( connStr );
			try
			{
				sqlConn.Open();
				var myCommand = new SqlCommand ( sqlstr ,
				                                       sqlConn );
				var adapter = new SqlDataAdapter ( myCommand );
				adapter.Fill ( dataTable );

				return dataTable;
			}
			catch ( Exception ex )
			{
				errMsg = ex.Message;
				// Callers tell failure apart by the null table together with a non-empty errMsg.
				return null;
			}
			finally
			{
				sqlConn.Close (); // 显示关闭连接
			}
		}

		/// <summary>
		/// 不返回任何结果，执行一些Insert、Delete、Update等类型的T-SQL语法
		/// </summary>
		/// <param name="connStr"></param>
		/// <param name="sqlstr"></param>
		/// <param name="errMsg"></param>
		public static void ExecuteNonQuery ( string connStr , string sqlstr , out string errMsg )
		{
			errMsg = "";
			var sqlConn = new SqlConnection ( connStr );
			try
			{
				sqlConn.Open();
				var myCommand = new SqlCommand ( sqlstr ,
				                                       sqlConn );
				myCommand.ExecuteNonQuery();
			}
			catch ( Exception ex )
			{
				// With no return value, a non-empty errMsg is the only failure signal to the
				// caller.
				errMsg = ex.Message;
			}
			finally
			{
				sqlConn.Close (); // 显示关闭连接
			}
		}
	}
}
