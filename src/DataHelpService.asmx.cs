/*
 * Exposes SOAP web methods that read and write customer, question and quiz-game tables through
 * DbHelperSQL. Most methods build a SQL string by concatenation, run it, and return the row count,
 * scalar or DataSet unchanged. String inputs placed inside quoted literals go through SafeText,
 * and the comma list of question ids goes through SafeIdList. Questions move through a simple
 * state: AddCustomerQuestion stores them with qverfiy 0, UpdateCustomerQuestion sets it to 1, and
 * the hot and newest listings return only rows with qverfiy 1.
 */
using System;
using System.Web;
using System.Web.Services;
using DotNet.FrameWork.Data;
using System.Web.UI;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data;
using System.Data.SqlClient;

namespace PrinoLix
{
	[WebService(Namespace="http://tempuri.org/")]
	[WebServiceBinding(ConformsTo=WsiProfiles.BasicProfile1_1)]
	public class DataHelpService : System.Web.Services.WebService
	{
		public DataHelpService()
		{
		}
		#region  关于Web计步器
		[WebMethod(Description="判断用户手机号是否存在")]
		public int ExitsUserPhone(string userphone)
		{
			// Counts every customer row whose Ht_mobile equals the phone, so a result above 1
			// means the number is stored more than once.
			string sqlStr="select count(Ht_customerId) from Ht_customerExtensionBase where Ht_mobile='"+SafeText(userphone)+"'";
			int resvalue=(int)DbHelperSQL.GetSingle(sqlStr);
			return resvalue;
		}
		[WebMethod(Description="如果用户存在修改状态")]
		public void ExitsUpdateUserPhone(string userphone)
		{
			// Flags every row with this mobile by setting ht_state to '1'; GetAllStateCustomer
			// reads back exactly those flagged rows.
			string sqlStr="update Ht_customerExtensionBase set ht_state='1' where Ht_mobile='"+SafeText(userphone)+"'";
			DbHelperSQL.ExecuteSql(sqlStr);
		}
		[WebMethod(Description="获取签到用户")]
		public DataSet GetAllStateCustomer()
		{
			string sqlStr="select * from   Ht_customerExtensionBase where ht_state='1'";
			return DbHelperSQL.GetDataSet(sqlStr);
		}
		[WebMethod(Description = "注册用户信息")]
		public int AddCustomer(string username, string email,string phone,string customername)
		{
			// Values are assigned below by array index, so the order of this array and the index
			// assignments must change together.
			SqlParameter[] parameters = {
										  new SqlParameter("@name", SqlDbType.VarChar),
										  new SqlParameter("@sex",SqlDbType.Int),
										  new SqlParameter("@telephone", SqlDbType.VarChar),
										  new SqlParameter("@email", SqlDbType.VarChar),
										  new SqlParameter("@mobile", SqlDbType.VarChar),
										  new SqlParameter("@corpName",SqlDbType.VarChar),
										  new SqlParameter("@department", SqlDbType.VarChar),
										  new SqlParameter("@duties", SqlDbType.VarChar),
										  new SqlParameter("@address",SqlDbType.VarChar),
										  new SqlParameter("@postcode", SqlDbType.VarChar),
										  new SqlParameter("@fax", SqlDbType.VarChar),
										  new SqlParameter("@isaddIT",SqlDbType.Int)
									  };
			parameters[0].Value = username;
			// Sex and isaddIT are fixed at 1 for every registration, and unused contact fields are
			// passed as null.
			parameters[1].Value = 1;
			parameters[2].Value = null;
			parameters[3].Value = email;
			parameters[4].Value = phone;
			parameters[5].Value = customername;
			parameters[6].Value = null;
			parameters[7].Value = null;
			parameters[8].Value = null;
			parameters[9].Value= null;
			parameters[10].Value = null;
			parameters[11].Value = 1;
			int res_value=0;
			// The procedure's output value is returned to the caller as is.
			DbHelperSQL.RunProcedure("ht_RegCustomer",parameters,out res_value);
			return res_value;
		}
		#endregion
		#region  关于Web问答
		[WebMethod(Description="用户发表问题")]
		public int AddCustomerQuestion(string userphone,string question)
		{
			// New questions start with qverfiy '0', which keeps them out of the hot and newest
			// listings until UpdateCustomerQuestion runs.
			string strSql="insert into ht_CustomerQusestion(QusMobile,Qustion,qverfiy)values('"+SafeText(userphone)+"','"+SafeText(question)+"','0')";
			int resvalue=DbHelperSQL.ExecuteSqlInt(strSql);
			return resvalue;
		}
		[WebMethod(Description="获取单条数据详细信息")]
		public DataSet GetOneCustomerQuestion(string questionid)
		{
			string strSql="select [qid],[qguid] ,[QusMobile],[Qustion],[QusDateTime],[ClickTime] from [ht_CustomerQusestion] where [qid]='"+SafeText(questionid)+"'";
			DataSet res_value=DbHelperSQL.GetDataSet(strSql);
			return res_value;
		}
		[WebMethod(Description="获取所有用户发表问题")]
		public DataSet GetAllCustomerQuestion()
		{
			string strSql="select [qid],[qguid] ,[QusMobile],[Qustion],[QusDateTime],[ClickTime] from [ht_CustomerQusestion]";
			DataSet res_value=DbHelperSQL.GetDataSet(strSql);
			return res_value;
		}
		[WebMethod(Description="获取用户的发表问题")]
		public DataSet GetCustomerQuestion(int iveryfiy)
		{
			// An int formats only as digits with an optional minus sign, so it is concatenated
			// without SafeText.
			string strSql="select [qid],[qguid] ,[QusMobile],[Qustion],[QusDateTime],[ClickTime] from [ht_CustomerQusestion] where [qverfiy]='"+iveryfiy+"'";
			DataSet res_value=DbHelperSQL.GetDataSet(strSql);
			return res_value;
		}
		[WebMethod(Description="更新问题是否允许显示")]
		public int UpdateCustomerQuestion(string questionid)
		{
			// SafeIdList reduces the input to digits and commas; for example "3, 7x,9" becomes
			// "3,7,9", giving in (3,7,9) and approving all three.
			string strSql="update [ht_CustomerQusestion] set [qverfiy]=1 where [qid] in ("+SafeIdList(questionid)+")";
			int res_value=DbHelperSQL.ExecuteSqlInt(strSql);
			return res_value;
		}
		[WebMethod(Description="更新热点问题点击次数")]
		public int UpdateHotCustomerQuestion(string hotnum,string questionid)
		{
			// ClickTime is overwritten with the value the caller sends, not incremented here, so
			// the caller must pass the new total.
			string strSql="update [ht_CustomerQusestion] set [ClickTime]='"+SafeText(hotnum)+"' where [qid]='"+SafeText(questionid)+"'";
			int res_value=DbHelperSQL.ExecuteSqlInt(strSql);
			return res_value;
		}
		[WebMethod(Description="获取热点问题排序")]
		public DataSet GetHotCustomerQuestion()
		{
			string strSql="select [qid],[qguid] ,[QusMobile],[Qustion],[QusDateTime],[ClickTime] from [ht_CustomerQusestion] where [qverfiy]=1 order by [ClickTime] desc";
			DataSet res_value=DbHelperSQL.GetDataSet(strSql);
			return res_value;
		}
		[WebMethod(Description="获取最新问题排序")]
		public DataSet GetNewCustomerQuestion()
		{
			// Orders by qid, highest first.
			string strSql="select [qid],[qguid] ,[QusMobile],[Qustion],[QusDateTime],[ClickTime] from [ht_CustomerQusestion] where [qverfiy]=1 order by [qid] desc";
			DataSet res_value=DbHelperSQL.GetDataSet(strSql);
			return res_value;
		}

		#endregion
		#region  Web闯关
		[WebMethod(Description="获取试题题目和选项")]
		public DataSet GetCustomerProblem(int cptype,int cpid)
		{
			string strSql="select ProTitle,ProAnswerA,ProAnswerB,ProAnswerC,ProAnswerD,ProAnswer,ProcImg from ht_CustomerProblems where cptype="+cptype+" and ProID="+cpid;
			DataSet res_value=DbHelperSQL.GetDataSet(strSql);
			return res_value;
		}
		[WebMethod(Description="判断用户是否已经参加闯关游戏")]
		public int ExitsUserGame(string userphone,int cpType)
		{
			// cptype is compared as a quoted literal, unlike the unquoted integer comparison in
			// GetCustomerProblem.
			string strSql="select count(cpmid) from [ht_CustomerProblemsmark] where [Mobile]='"+SafeText(userphone)+"' and cptype='"+cpType+"'";
			int resvalue=(int)DbHelperSQL.GetSingle(strSql);
			return resvalue;
		}

		[WebMethod(Description="增加用户参加闯关信息")]
		public int AddUserGame(string userphone,int cpType)
		{
			// No existence check is made here; ExitsUserGame is the separate query that reports
			// whether this phone and type already have a row.
			string strSql="insert into [ht_CustomerProblemsmark](mobile,cptype) values('"+SafeText(userphone)+"','"+cpType+"')";
			int resvalue=DbHelperSQL.ExecuteSqlInt(strSql);
			return resvalue;
		}
		#endregion

		/// <summary>
		/// Doubles each single quote so the value stays inside a '...' literal, for example O'Neil
		/// becomes O''Neil. A null input returns null, and concatenating null in C# adds nothing,
		/// so the literal becomes ''.
		/// </summary>
		private static string SafeText(string value)
		{
			if (value == null)
			{
				return null;
			}
			return value.Replace("'", "''");
		}

		/// <summary>
		/// Keeps only characters for which char.IsDigit is true, plus commas, in their original
		/// order; null returns null.
		/// </summary>
		private static string SafeIdList(string value)
		{
			if (value == null)
			{
				return null;
			}
			System.Text.StringBuilder builder = new System.Text.StringBuilder();
			foreach (char c in value)
			{
				if (char.IsDigit(c) || c == ',')
				{
					builder.Append(c);
				}
			}
			return builder.ToString();
		}
	}
}
