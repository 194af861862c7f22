/*
 * Runs SQL text and stored procedures against one SQL Server database, using a connection string
 * read once from app settings. Each method opens its own connection and disposes it before
 * returning, so calls share no connection state.
 */
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace DotNet.FrameWork.Data
{
	public static class DbHelperSQL
	{
		private static readonly string connectionString=ConfigurationManager.AppSettings["ConnectionString"];

		public static object GetSingle(string SQLString)
		{
			using (SqlConnection connection=new SqlConnection(connectionString))
			using (SqlCommand cmd=new SqlCommand(SQLString,connection))
			{
				connection.Open();
				// Returns the first column of the first row, or null when the query yields no
				// rows.
				return cmd.ExecuteScalar();
			}
		}
		public static int ExecuteSql(string SQLString)
		{
			using (SqlConnection connection=new SqlConnection(connectionString))
			using (SqlCommand cmd=new SqlCommand(SQLString,connection))
			{
				connection.Open();
				return cmd.ExecuteNonQuery();
			}
		}
		public static int ExecuteSqlInt(string SQLString)
		{
			return ExecuteSql(SQLString);
		}
		public static DataSet GetDataSet(string SQLString)
		{
			DataSet ds=new DataSet();
			// Fill opens and closes the connection itself, so no explicit Open is needed here.
			using (SqlDataAdapter adapter=new SqlDataAdapter(SQLString,connectionString))
			{
				adapter.Fill(ds);
			}
			return ds;
		}
		public static int RunProcedure(string storedProcName,SqlParameter[] parameters,out int rowsAffected)
		{
			using (SqlConnection connection=new SqlConnection(connectionString))
			using (SqlCommand cmd=new SqlCommand(storedProcName,connection))
			{
				cmd.CommandType=CommandType.StoredProcedure;
				cmd.Parameters.AddRange(parameters);
				// The procedure's return code is captured through this extra parameter and becomes
				// readable only after execution.
				SqlParameter returnValue=cmd.Parameters.Add("ReturnValue",SqlDbType.Int);
				returnValue.Direction=ParameterDirection.ReturnValue;
				connection.Open();
				// Gives the rows changed by the procedure's statements, separately from its return
				// code.
				rowsAffected=cmd.ExecuteNonQuery();
				return (int)returnValue.Value;
			}
		}
	}
}
