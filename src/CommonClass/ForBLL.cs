/*
 * Generates the source text of a static business-layer class named Bll plus ClassName in namespace
 * BLL, as one string with CRLF line endings and space indentation. BulidContent writes five static
 * methods: SelectPaging, SelectAll, InsertUnique, UpdateUnique and Delete. Each passes the model
 * object, the table name Table plus ClassName and a list of SPActions values to MainDal.DoDal, and
 * reports failure through an errMsg out parameter. FormatEntityStr separately turns EntityStr into
 * one indented, comma-terminated line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DalSql;

namespace MyGenerator.CommonClass
{
    public class ForBLL:BulidEntityContent
    {
        /// <summary>
        /// Each sb.Append(' ', n) supplies the indentation of the line after it: 4 for the class, 8
        /// for members and their doc comments, 12 and 16 for method bodies. Moving or dropping one
        /// shifts the generated layout but still compiles here, so mistakes only show in the
        /// output.
        /// </summary>
        public override string BulidContent()
        {
          
            var sb = new StringBuilder();

            sb.Append("using System;\r\n");
            sb.Append("using System.Collections.Generic;\r\n");
            sb.Append("using System.Data;\r\n");
            sb.Append("using DAL;\r\n");
            sb.Append("using Model;\r\n\r\n");
            sb.Append("namespace BLL\r\n");
            sb.Append("{\r\n");
            sb.Append(' ',4);
            sb.Append(string.Format("public static class Bll{0} \r\n", ClassName));
            sb.Append(' ',4);
            sb.Append("{\r\n");
            sb.Append(' ',8);
            sb.Append("/// <summary> \r\n");
            sb.Append(' ',8);
            sb.Append("/// Select Paging Data \r\n");
            sb.Append(' ',8);
            sb.Append("/// </summary> \r\n");
            sb.Append(' ',8);
            sb.Append(string.Format("/// <param name=\"obj\">Table{0} Model</param> \r\n", ClassName));
            sb.Append(' ',8);
            sb.Append("/// <param name=\"errMsg\">错误信息</param> \r\n");
            sb.Append(' ',8);
            sb.Append("/// <returns>DataSet</returns> \r\n");
            sb.Append(' ',8);
            sb.Append(string.Format("public static DataSet SelectPaging(Model{0} obj, out string errMsg) \r\n",
                                    ClassName));
            sb.Append(' ',8);
            sb.Append("{\r\n");
            sb.Append(' ',12);
            // The braces go in as arguments {1} and {2} rather than literally, because a bare
            // brace in a string.Format pattern is read as a placeholder. With ClassName User this
            // emits: object returnObj = MainDal.DoDal(obj, "TableUser", new List<object> {
            // SPActionsUser.SelectPaging }, out errMsg);
            sb.Append(string.Format(
                "object returnObj = MainDal.DoDal(obj, \"Table{0}\", new List<object> {1} SPActions{0}.SelectPaging {2}, " +
                "out errMsg); \r\n", ClassName, "{", "}"));
            sb.Append(' ',12);
            // The generated SelectPaging returns null both when DoDal reports an error and when it
            // returns nothing, so callers of the emitted method get a null DataSet in either case.
            sb.Append("if (!string.IsNullOrEmpty(errMsg) || returnObj == null) \r\n");
            sb.Append(' ',12);
            sb.Append("{\r\n");
            sb.Append(' ',16);
            sb.Append("return null;\r\n");
            sb.Append(' ',12);
            sb.Append("}\r\n");
            sb.Append(' ',12);
            sb.Append("return (DataSet)returnObj;\r\n");
            sb.Append(' ',8);
            sb.Append("}\r\n\r\n");
            sb.Append(' ',8);
            sb.Append("/// <summary> \r\n");
            sb.Append(' ',8);
            sb.Append("/// Select All Data \r\n");
            sb.Append(' ',8);
            sb.Append("/// </summary> \r\n");
            sb.Append(' ',8);
            sb.Append(string.Format("/// <param name=\"obj\">Table{0} Model</param> \r\n", ClassName));
            sb.Append(' ',8);
            sb.Append("/// <param name=\"errMsg\">错误信息</param> \r\n");
            sb.Append(' ',8);
            sb.Append("/// <returns>DataSet</returns> \r\n");
            sb.Append(' ',8);
            sb.Append(string.Format("public static DataSet SelectAll(Model{0} obj, out string errMsg) \r\n", ClassName));
          
            sb.Append(' ',8);
            sb.Append("{\r\n");
            sb.Append(' ',12);
            sb.Append(string.Format(
                "object returnObj = MainDal.DoDal(obj, \"Table{0}\", new List<object> {1} SPActions{0}.SelectAll {2}," +
                " out errMsg); \r\n", ClassName, "{", "}"));
            sb.Append(' ',12);
            // Only errMsg is tested here, so a null returnObj with no message passes through the
            // cast as a null DataSet; the emitted SelectAll can therefore also return null.
            sb.Append("if (!string.IsNullOrEmpty(errMsg)) \r\n");
            sb.Append(' ',12);
            sb.Append("{\r\n");
            sb.Append(' ',16);
            sb.Append("return null;\r\n");
            sb.Append(' ',12);
            sb.Append("}\r\n");
            sb.Append(' ',12);
            sb.Append("return (DataSet)returnObj;\r\n");
            sb.Append(' ',8);
            sb.Append("}\r\n\r\n");
            sb.Append(' ',8);
            sb.Append("/// <summary> \r\n");
            sb.Append(' ',8);
            sb.Append("/// Insert Unique Data \r\n");
            sb.Append(' ',8);
            sb.Append("/// </summary> \r\n");
            sb.Append(' ',8);
            sb.Append(string.Format("/// <param name=\"obj\">Table{0} Model</param> \r\n", ClassName));
            sb.Append(' ',8);
            sb.Append("/// <param name=\"errMsg\">错误信息</param> \r\n");
            sb.Append(' ',8);
            sb.Append("/// <returns>long</returns> \r\n");
            sb.Append(' ',8);
            sb.Append(string.Format("public static long InsertUnique(Model{0} obj, out string errMsg) \r\n", ClassName));
            sb.Append(' ',8);
            sb.Append("{\r\n");
            sb.Append(' ',12);
            // The action list holds Unique followed by Insert, and DoDal receives them in that
            // order; with ClassName User it reads new List<object> { SPActionsUser.Unique,
            // SPActionsUser.Insert }.
            sb.Append(string.Format(
                "object returnObj = MainDal.DoDal(obj, \"Table{0}\", new List<object> {1} SPActions{0}.Unique, " +
                "SPActions{0}.Insert {2}, out errMsg); \r\n", ClassName, "{", "}"));
            sb.Append(' ',12);
            sb.Append("if (!string.IsNullOrEmpty(errMsg)) \r\n");
            sb.Append(' ',12);
            sb.Append("{\r\n");
            sb.Append(' ',16);
            // -1 is the error result of the generated InsertUnique. On success the DoDal result
            // goes through Convert.ToInt64, which gives 0 when that result is null.
            sb.Append("return -1;\r\n");
            sb.Append(' ',12);
            sb.Append("}\r\n");
            sb.Append(' ',12);
            sb.Append("return Convert.ToInt64(returnObj);\r\n");
            sb.Append(' ',8);
            sb.Append("}\r\n\r\n");
            sb.Append(' ',8);
            sb.Append("/// <summary> \r\n");
            sb.Append(' ',8);
            sb.Append("/// Update Unique Data \r\n");
            sb.Append(' ',8);
            sb.Append("/// </summary> \r\n");
            sb.Append(' ',8);
            sb.Append(string.Format("/// <param name=\"obj\">Table{0} Model</param> \r\n", ClassName));
            sb.Append(' ',8);
            sb.Append("/// <param name=\"errMsg\">错误信息</param> \r\n");
            sb.Append(' ',8);
            sb.Append(string.Format("public static void UpdateUnique(Model{0} obj, out string errMsg) \r\n", ClassName));
            sb.Append(' ',8);
            sb.Append("{\r\n");
            sb.Append(' ',12);
            // UpdateUnique and Delete are emitted as void, so their bodies only forward errMsg
            // from DoDal, and a caller learns of failure solely through that out parameter.
            sb.Append(string.Format(
                "MainDal.DoDal(obj, \"Table{0}\", new List<object> {1} SPActions{0}.Unique, SPActions{0}.Update {2}," +
                " out errMsg); \r\n", ClassName, "{", "}"));
            sb.Append(' ',8);
            sb.Append("}\r\n\r\n");
            sb.Append(' ',8);
            sb.Append("/// <summary> \r\n");
            sb.Append(' ',8);
            sb.Append("/// Delete Data \r\n");
            sb.Append(' ',8);
            sb.Append("/// </summary> \r\n");
            sb.Append(' ',8);
            sb.Append(string.Format("/// <param name=\"obj\">Table{0} Model</param> \r\n", ClassName));
            sb.Append(' ',8);
            sb.Append("/// <param name=\"errMsg\">错误信息</param> \r\n");
            sb.Append(' ',8);
            sb.Append(string.Format("public static void Delete(Model{0} obj, out string errMsg) \r\n", ClassName));
            sb.Append(' ',8);
            sb.Append("{\r\n");
            sb.Append(' ',12);
            sb.Append(string.Format(
                "MainDal.DoDal(obj, \"Table{0}\", new List<object> {1} SPActions{0}.Delete {2}, out errMsg); \r\n",
                ClassName, "{", "}"));
            sb.Append(' ',8);
            sb.Append("}\r\n");
            // Closes the class at indent 4 and then the namespace; these must stay paired with the
            // braces opened before the first method.
            sb.Append(' ',4);
            sb.Append("}\r\n"); 
            sb.Append("}\r\n");

            return sb.ToString();
        }

        /// <summary>
        /// Renders EntityStr as one entry line: 8 spaces, the text, then a comma, a space and CRLF.
        /// For EntityStr "Id = 0" the result is eight spaces, "Id = 0, " and CRLF.
        /// </summary>
        public override string FormatEntityStr()
        {
           
            var sb = new StringBuilder();
            sb.Append(' ',8);
            sb.Append(EntityStr+", \r\n");

            return sb.ToString();
        }


    }
}
