/*
 * Turns one table's prepared column text into source output: either a C# model with an action
 * enum, or a T-SQL stored procedure. FormatEntityStr indents a single column's EntityStr into one
 * line. BulidContent wraps OriWholeStr, and for procedures also the per-action bodies in
 * OriSqlWholeStr, in fixed boilerplate. The action names Insert, Update, Delete, SelectPaging,
 * SelectAll and Unique appear in both outputs, so the generated enum and the procedure's branches
 * must stay in step.
 */
using System.Collections.Generic;
using System.Text;

namespace MyGenerator.CommonClass
{
	public abstract class BulidEntityContent
	{
		/// <summary>
		/// Both initializers read Program's static values when an instance is constructed, so later
		/// changes there do not reach an existing object.
		/// </summary>
		public string DbName = Program.SelectedDb;
		public string NameSpace = Program.NameSpace;
		public string ClassName;
		public string OriWholeStr;
		/// <summary>
		/// Keyed by action. The procedure builder reads the Insert, Delete, Update, Select and
		/// Unique entries, and a missing key makes the indexer throw KeyNotFoundException.
		/// </summary>
		public Dictionary<string, string> OriSqlWholeStr;
		public string EntityStr;
		public string Identitykey;
		public string IdentityDefaultValue;
		public abstract string BulidContent ();
		public abstract string FormatEntityStr ();
	}

	#region ForCSharp Entity

	public class ForCSharpEntity : BulidEntityContent
	{
		public override string BulidContent ()
		{
			var sb = new StringBuilder();
			sb.Append ( "using System;\r\n" );
			sb.Append ( "\r\n" );
			sb.Append ( "namespace Model\r\n" );
			sb.Append ( "{ \r\n" );
			sb.Append ( ' ' , 4 );
			// For ClassName Order this emits enum SPActionsOrder. Its member names are the strings
			// the generated procedure compares @SPAction against.
			sb.Append ( string.Format("public enum SPActions{0} \r\n" , ClassName ));
			sb.Append ( ' ' , 4 );
			sb.Append ( "{\r\n" );
			sb.Append ( ' ' , 8 );
			sb.Append ( "Insert,\r\n" );
			sb.Append ( ' ' , 8 );
			sb.Append ( "Update,\r\n" );
			sb.Append ( ' ' , 8 );
			sb.Append ( "Delete,\r\n" );
			sb.Append ( ' ' , 8 );
			sb.Append ( "SelectPaging,\r\n" );
			sb.Append ( ' ' , 8 );
			sb.Append ( "SelectAll,\r\n" );
			sb.Append ( ' ' , 8 );
			sb.Append ( "Unique\r\n" );
			sb.Append ( ' ' , 4 );
			sb.Append ( "}\r\n" );
			sb.Append ( "\r\n" );
			sb.Append ( ' ' , 4 );
			sb.Append ( string.Format("public class Model{0} \r\n" , ClassName ));
			sb.Append ( ' ' , 4 );
			sb.Append ( "{ \r\n" );
			// OriWholeStr is inserted verbatim as the class body, ahead of the four fixed paging
			// and action properties.
			sb.Append ( OriWholeStr + "\r\n" );
			sb.Append ( ' ' , 8 );
			sb.Append ( "/// <summary>\r\n" );
			sb.Append ( ' ' , 8 );
			sb.Append ( "/// 读取数据的开始索引\r\n" );
			sb.Append ( ' ' , 8 );
			sb.Append ( "/// </summary>\r\n" );
			sb.Append ( ' ' , 8 );
			sb.Append ( "public int StartIndex { get; set; }\r\n\r\n" );
			sb.Append ( ' ' , 8 );
			sb.Append ( "/// <summary>\r\n" );
			sb.Append ( ' ' , 8 );
			sb.Append ( "/// 读取数据每页的条数\r\n" );
			sb.Append ( ' ' , 8 );
			sb.Append ( "/// </summary>\r\n" );
			sb.Append ( ' ' , 8 );
			sb.Append ( "public int PageSize { get; set; }\r\n\r\n" );
			sb.Append ( ' ' , 8 );
			sb.Append ( "/// <summary>\r\n" );
			sb.Append ( ' ' , 8 );
			sb.Append ( "/// 存储过程返回值类型\r\n" );
			sb.Append ( ' ' , 8 );
			sb.Append ( "/// </summary>\r\n" );
			sb.Append ( ' ' , 8 );
			// The generated class compiles only where an AppEnum.SPReturnTypes type is visible
			// from namespace Model.
			sb.Append ( "public AppEnum.SPReturnTypes SPReturnType { get; set; }\r\n\r\n" );
			sb.Append ( ' ' , 8 );
			sb.Append ( "/// <summary>\r\n" );
			sb.Append ( ' ' , 8 );
			sb.Append ( "/// 存储过程动作\r\n" );
			sb.Append ( ' ' , 8 );
			sb.Append ( "/// </summary>\r\n" );
			sb.Append ( ' ' , 8 );
			sb.Append ( "public string SPAction {get; set;}\r\n" );
			sb.Append ( ' ' , 4 );
			sb.Append ( "}\r\n" );
			sb.Append ( "} \r\n" );

			return sb.ToString ();
		}

		public override string FormatEntityStr ()
		{
			// Only the type name with a space on each side is widened, so "public DateTime Created
			// { get; set; }" becomes "public DateTime? Created { get; set; }". The field is
			// overwritten, and a second call changes nothing because "DateTime?" no longer
			// matches.
			EntityStr = EntityStr.Replace( " DateTime " , " DateTime? " );
			var sb = new StringBuilder();
			sb.Append ( ' ' , 8 );
			sb.Append ( EntityStr + "\r\n" );
			return sb.ToString ();
		}
	}

	#endregion

	#region ForSP Entity

	public class ForSpEntity : BulidEntityContent
	{
		public override string BulidContent ()
		{
			var sb = new StringBuilder();
			sb.Append ( string.Format( "USE [{0}]\r\n" , DbName ));
			sb.Append ( "GO \r\n" );
			sb.Append ( "SET ANSI_NULLS ON\r\n" );
			sb.Append ( "GO \r\n" );
			sb.Append ( "SET QUOTED_IDENTIFIER ON\r\n" );
			sb.Append ( "GO \r\n\r\n" );
			// Any existing procedure of the same name is dropped first so that the CREATE below
			// does not fail; for ClassName Order the name is TableOrder.
			sb.Append ( string.Format( "if exists (select * from dbo.sysobjects where id = object_id(N'[Table{0}]') and OBJECTPROPERTY(id, N'IsProcedure') = 1) drop procedure [Table{0}] \r\n\r\n" , ClassName ));
			// CREATE PROCEDURE must begin its own batch, hence the batch separator before it.
			sb.Append ( "go \r\n\r\n" );
			sb.Append ( string.Format ( "CREATE PROCEDURE Table{0}" , this.ClassName ));
			// Every case-sensitive occurrence of newid in the parameter text becomes null, and the
			// fixed paging and action parameters follow.
			sb.Append ( "\r\n" + OriWholeStr.Replace ( "newid" , "null" ) + "\r\n" );
			sb.Append ( ' ' , 8 );
			sb.Append ( "@StartIndex int = 0, \r\n" );
			sb.Append ( ' ' , 8 );
			sb.Append ( "@PageSize int = 0, \r\n" );
			sb.Append ( ' ' , 8 );
			sb.Append ( "@SPReturnType varchar(100) = null, \r\n" );
			sb.Append ( ' ' , 8 );
			sb.Append ( "@SPAction varchar(100) = null \r\n" );
			sb.Append ( "AS\r\n" );
			sb.Append ( "BEGIN\r\n" );
			sb.Append ( ' ' , 4 );
			sb.Append ( "SET NOCOUNT ON;\r\n" );
			sb.Append ( ' ' , 4 );
			sb.Append ( "IF @SPAction='Insert'\r\n" );
			sb.Append ( ' ' , 8 );
			sb.Append ( "BEGIN" );
			sb.Append ( ' ' , 12 );
			// Each IF branch inlines the body stored under its action key between BEGIN and END.
			sb.Append ( "\r\n" + OriSqlWholeStr[ "Insert" ] + "\r\n" );
			sb.Append ( ' ' , 8 );
			sb.Append ( "END\r\n" );
			sb.Append ( ' ' , 4 );
			sb.Append ( "IF @SPAction='Delete'\r\n" );
			sb.Append ( ' ' , 8 );
			sb.Append ( "BEGIN" );
			sb.Append ( ' ' , 12 );
			sb.Append ( "\r\n" + OriSqlWholeStr[ "Delete" ] + "\r\n" );
			sb.Append ( ' ' , 8 );
			sb.Append ( "END\r\n" );
			sb.Append ( ' ' , 4 );
			sb.Append ( "IF @SPAction='Update'\r\n" );
			sb.Append ( ' ' , 8 );
			sb.Append ( "BEGIN" );
			sb.Append ( ' ' , 12 );
			sb.Append ( "\r\n" + OriSqlWholeStr[ "Update" ] + "\r\n" );
			sb.Append ( ' ' , 8 );
			sb.Append ( "END\r\n" );
			sb.Append ( ' ' , 4 );
			sb.Append ( "IF @SPAction='SelectPaging'\r\n" );
			sb.Append ( ' ' , 8 );
			sb.Append ( "BEGIN" );
			sb.Append ( ' ' , 12 );
			// SelectPaging and SelectAll both inline the same Select entry.
			sb.Append ( "\r\n" + OriSqlWholeStr[ "Select" ] + "\r\n" );
			sb.Append ( ' ' , 8 );
			sb.Append ( "END\r\n" );
			sb.Append ( ' ' , 4 );
			sb.Append ( "IF @SPAction='SelectAll'\r\n" );
			sb.Append ( ' ' , 8 );
			sb.Append ( "BEGIN" );
			sb.Append ( ' ' , 12 );
			sb.Append ( "\r\n" + OriSqlWholeStr[ "Select" ] + "\r\n" );
			sb.Append ( ' ' , 8 );
			sb.Append ( "END\r\n" );
			sb.Append ( ' ' , 4 );
			sb.Append ( "IF @SPAction='Unique'\r\n" );
			sb.Append ( ' ' , 8 );
			sb.Append ( "BEGIN" );
			sb.Append ( ' ' , 12 );
			sb.Append ( "\r\n" + OriSqlWholeStr[ "Unique" ] + "\r\n" );
			sb.Append ( ' ' , 8 );
			sb.Append ( "END\r\n" );
			sb.Append ( "END\r\n\r\n" );
			sb.Append ( "GO\r\n\r\n" );
			return sb.ToString ();
		}

		public override string FormatEntityStr ()
		{
			var sb = new StringBuilder();
			sb.Append ( ' ' , 8 );
			sb.Append ( EntityStr );
			// The trailing comma lets this line sit in the parameter list ahead of the
			// @StartIndex, @PageSize, @SPReturnType and @SPAction parameters that BulidContent
			// appends. For example, "@Id int" becomes eight spaces, then "@Id int, " and CRLF.
			sb.Append ( ", \r\n" );
			return sb.ToString ();
		}
	}

	#endregion
}
