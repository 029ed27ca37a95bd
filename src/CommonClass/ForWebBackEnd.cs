/*
 * Generates the code-behind of an ASP.NET Web Forms page: a partial class named ClassName deriving
 * from Page in namespace NameSpace. Its methods build a Model object and call static methods on
 * Bll plus ClassName, the class ForBLL emits. Insert, Update and Delete fill the object
 * initializer from OriWholeStr, and Identitykey with IdentityDefaultValue decide which field
 * Insert drops and Delete sets. The select methods set only paging and return-type fields, and
 * every data method passes errMsg to an emitted CheckIsError helper.
 */
using System;
using System.Linq;
using System.Text;
using DalSql;

namespace MyGenerator.CommonClass
{
    public class ForWebBackEnd:BulidEntityContent
    {
        /// <summary>
        /// Indentation follows the emitted nesting: 4 for the class, 8 for members, 12 for
        /// statements, 16 for initializer braces and 20 for initializer members. OriWholeStr is
        /// inserted verbatim, so its lines line up only if they already carry the 20-space indent.
        /// </summary>
        public override string BulidContent()
        {
            var sb=new StringBuilder();
            sb.Append("using System;\r\n");
            sb.Append("using System.Data;\r\n");
            sb.Append("using System.Web.UI;\r\n");
            sb.Append("using BLL;\r\n");
            sb.Append("using Model;\r\n");
            sb.Append("using Utility;\r\n\r\n");

            sb.Append(string.Format("namespace {0}\r\n", NameSpace));
            sb.Append("{\r\n");
            sb.Append(' ',4);
            sb.Append(string.Format("public partial class {0} : Page \r\n", ClassName));
            sb.Append(' ',4);
            sb.Append("{\r\n");
            sb.Append(' ',8);
            sb.Append("protected void Page_Load(object sender, EventArgs e) " +
                          " \r\n");
            sb.Append(' ',8);
            sb.Append("{ \r\n\r\n");
            sb.Append(' ',8);
            sb.Append("} \r\n\r\n");
            sb.Append(' ',8);
            sb.Append("/// <summary>\r\n");
            sb.Append(' ',8);
            sb.Append("/// 增加记录\r\n");
            sb.Append(' ',8);
            sb.Append("/// </summary>\r\n");
            sb.Append(' ',8);
            sb.Append("/// <returns>int</returns> \r\n");
            sb.Append(' ',8);
            sb.Append("private long Insert() \r\n");
            sb.Append(' ',8);
            sb.Append("{\r\n");
            sb.Append(' ',12);
            sb.Append("string errMsg;\r\n");
            sb.Append(' ',12);
            sb.Append(string.Format("var obj = new Model{0}\r\n", ClassName));
            sb.Append(' ',16);
            sb.Append("{\r\n");
            // When an identity key is set, Insert leaves it out by cutting its entry from
            // OriWholeStr. The search text is the entry plus the next line's 20-space indent. With
            // Identitykey Id and IdentityDefaultValue 0, "[20 spaces]Id = 0, CRLF[20 spaces]Name =
            // x, CRLF" becomes "[20 spaces]Name = x, CRLF". An entry not followed by exactly 20
            // spaces, or spelled differently, stays in place.
            if (!string.IsNullOrEmpty(Identitykey))
            {
                sb.Append(OriWholeStr.Replace(string.Format("{0} = {1}, \r\n                    ", Identitykey, IdentityDefaultValue), ""));

            }
            else
            {
                // Without an identity key the whole text is copied after an extra line break,
                // which leaves a blank line after the opening brace that the other branch does not
                // add.
                sb.Append("\r\n");
                sb.Append(OriWholeStr);
            }
            // SPReturnType is always the last initializer member and has no trailing comma, which
            // is why every entry before it, including those in OriWholeStr, ends with a comma.
            // Insert requests Object, the result InsertUnique converts to long.
            sb.Append(' ',20);
            sb.Append("SPReturnType = AppEnum.SPReturnTypes.Object \r\n");
            sb.Append(' ',16);
            sb.Append("};\r\n");
            sb.Append(' ',12);
            sb.Append(string.Format("long newID = Bll{0}.InsertUnique(obj, out errMsg);\r\n", ClassName));
            sb.Append(' ',12);
            sb.Append("if (CheckIsError(errMsg))\r\n");
            sb.Append(' ',12);
            sb.Append("{\r\n");
            sb.Append(' ',16);
            sb.Append("//Error Logic\r\n");
            sb.Append(' ',12);
            sb.Append("}\r\n");
            sb.Append(' ',12);
            sb.Append("return newID; \r\n");
            sb.Append(' ',8);
            sb.Append("}\r\n\r\n");
            sb.Append(' ',8);
            sb.Append("/// <summary>\r\n");
            sb.Append(' ',8);
            sb.Append("/// 删除记录\r\n");
            sb.Append(' ',8);
            sb.Append("/// </summary>\r\n");
            sb.Append(' ',8);
            sb.Append("private void Delete() \r\n");
            sb.Append(' ',8);
            sb.Append("{\r\n");
            sb.Append(' ', 12);
            sb.Append("string errMsg;\r\n");
            sb.Append(' ', 12);
            sb.Append(string.Format("var obj = new Model{0}\r\n", ClassName));
            sb.Append(' ', 16);
            sb.Append("{ \r\n");


            // Delete sets only the identity key, to IdentityDefaultValue. With no key the object
            // carries only SPReturnType.
            if (!string.IsNullOrEmpty(Identitykey))
            {
                sb.Append(' ', 20);
                sb.Append(string.Format("{0} = {1}, \r\n", Identitykey, IdentityDefaultValue));
            }
                // These lines sit outside the if despite their indentation, so SPReturnType Null
                // is written whether or not a key exists.
                sb.Append(' ', 20);
                sb.Append("SPReturnType = AppEnum.SPReturnTypes.Null \r\n");
           

            sb.Append(' ',16);
            sb.Append("};\r\n");
            sb.Append(' ', 12);
            sb.Append(string.Format("Bll{0}.Delete(obj, out errMsg);\r\n", ClassName));
            sb.Append(' ',12);
            sb.Append("if (CheckIsError(errMsg))\r\n");
            sb.Append(' ',12);
            sb.Append("{\r\n");
            sb.Append(' ',16);
            sb.Append("//Error Logic\r\n");
            sb.Append(' ',16);
            sb.Append("return;\r\n");
            sb.Append(' ',12);
            sb.Append("}\r\n");
            sb.Append(' ',8);
            sb.Append("}\r\n\r\n");
            sb.Append(' ',8);
            sb.Append("/// <summary>\r\n");
            sb.Append(' ',8);
            sb.Append("/// 修改记录\r\n");
            sb.Append(' ',8);
            sb.Append("/// </summary>\r\n");
            sb.Append(' ',8);
            sb.Append("private void Update() \r\n");
            sb.Append(' ',8);
            sb.Append("{\r\n");
            sb.Append(' ',12);
            sb.Append("string errMsg;\r\n");
            sb.Append(' ',12);
            sb.Append(string.Format("var obj = new Model{0}\r\n", ClassName));
            sb.Append(' ',16);
            // Unlike Insert, Update keeps every field of OriWholeStr, the identity key included.
            // The 12 spaces appended after the brace end up before the line break as trailing
            // whitespace.
            sb.Append("{");
            sb.Append(' ',12);
            sb.Append("\r\n");
            sb.Append(OriWholeStr);

            sb.Append(' ',20);
            sb.Append("SPReturnType = AppEnum.SPReturnTypes.Null \r\n");
            sb.Append(' ',16);
            sb.Append("};\r\n");
            sb.Append(' ',12);
            sb.Append(string.Format("Bll{0}.UpdateUnique(obj, out errMsg);\r\n", ClassName));
            sb.Append(' ',12);
            sb.Append("if (CheckIsError(errMsg))\r\n");
            sb.Append(' ',12);
            sb.Append("{\r\n");
            sb.Append(' ',16);
            sb.Append("//Error Logic\r\n");
            sb.Append(' ',16);
            sb.Append("return;\r\n");
            sb.Append(' ',12);
            sb.Append("}\r\n");
            sb.Append(' ',8);
            sb.Append("}\r\n\r\n");
            sb.Append(' ',8);
            sb.Append("/// <summary>\r\n");
            sb.Append(' ',8);
            sb.Append("/// 查询分页记录\r\n");
            sb.Append(' ',8);
            sb.Append("/// </summary>\r\n");
            sb.Append(' ',8);
            sb.Append("/// <param name=\"startIndex\">数据开始索引值</param> \r\n");
            sb.Append(' ',8);
            sb.Append("/// <param name=\"pageSize\">数据每页条数</param> \r\n");
            sb.Append(' ',8);
            sb.Append("/// <returns>DataSet</returns> \r\n");
            sb.Append(' ',8);
            sb.Append("protected DataSet SelectPaging(int startIndex, int pageSize) \r\n");
            sb.Append(' ',8);
            sb.Append("{\r\n");
            sb.Append(' ',12);
            sb.Append("string errMsg;\r\n");
            sb.Append(' ',12);
            // SelectPaging passes the page window through StartIndex and PageSize; SelectAll below
            // sets only the return type.
            sb.Append(string.Format("var obj = new Model{0}\r\n", ClassName));
            sb.Append(' ',16);
            sb.Append("{ \r\n");
            sb.Append(' ',20);
            sb.Append("StartIndex = startIndex, \r\n");
            sb.Append(' ',20);
            sb.Append("PageSize = pageSize, \r\n");
            sb.Append(' ',20);
            sb.Append("SPReturnType = AppEnum.SPReturnTypes.DataSet \r\n");
            sb.Append(' ',16);
            sb.Append("};\r\n");
            sb.Append(' ',12);
            // On error the emitted method returns null, the same value the generated Bll
            // SelectPaging returns on failure.
            sb.Append(string.Format("DataSet ds = Bll{0}.SelectPaging(obj, out errMsg);\r\n", ClassName));
            sb.Append(' ',12);
            sb.Append("if (CheckIsError(errMsg))\r\n");
            sb.Append(' ',12);
            sb.Append("{\r\n");
            sb.Append(' ',16);
            sb.Append("//Error Logic\r\n");
            sb.Append(' ',16);
            sb.Append("return null;\r\n");
            sb.Append(' ',12);
            sb.Append("}\r\n");
            sb.Append(' ',12);
            sb.Append("return ds; \r\n");
            sb.Append(' ',8);
            sb.Append("}\r\n\r\n");
            sb.Append(' ',8);
            sb.Append("/// <summary>\r\n");
            sb.Append(' ',8);
            sb.Append("/// 查询全部记录\r\n");
            sb.Append(' ',8);
            sb.Append("/// </summary>\r\n");
            sb.Append(' ',8);
            sb.Append("/// <returns>DataSet</returns> \r\n");
            sb.Append(' ',8);
            sb.Append("protected DataSet SelectAll() \r\n");
            sb.Append(' ',8);
            sb.Append("{\r\n");
            sb.Append(' ',12);
            sb.Append("string errMsg;\r\n");
            sb.Append(' ',12);
            sb.Append(string.Format("var obj = new Model{0}\r\n", ClassName));
            sb.Append(' ',16);
            sb.Append("{ \r\n");
            sb.Append(' ',20);
            sb.Append("SPReturnType = AppEnum.SPReturnTypes.DataSet \r\n");
            sb.Append(' ',16);
            sb.Append("};\r\n");
            sb.Append(' ',12);
            sb.Append(string.Format("DataSet ds = Bll{0}.SelectAll(obj, out errMsg);\r\n", ClassName));
            sb.Append(' ',12);
            sb.Append("if (CheckIsError(errMsg))\r\n");
            sb.Append(' ',12);
            sb.Append("{\r\n");
            sb.Append(' ',16);
            sb.Append("//Error Logic\r\n");
            sb.Append(' ',16);
            sb.Append("return null;\r\n");
            sb.Append(' ',12);
            sb.Append("}\r\n");
            sb.Append(' ',12);
            sb.Append("return ds; \r\n");
            sb.Append(' ',8);
            sb.Append("}\r\n\r\n");
            sb.Append(' ',8);
            sb.Append("/// <summary>\r\n");
            sb.Append(' ',8);
            sb.Append("/// 判断是否出错\r\n");
            sb.Append(' ',8);
            sb.Append("/// </summary>\r\n");
            sb.Append(' ',8);
            sb.Append("/// <param name=\"errMsg\">错误信息</param>\r\n");
            sb.Append(' ',8);
            // The emitted CheckIsError is true exactly when errMsg is non-empty. Each data method
            // calls it right after its Bll call and leaves an empty //Error Logic block to fill
            // in.
            sb.Append("private bool CheckIsError(string errMsg) \r\n");
            sb.Append(' ',8);
            sb.Append("{\r\n");
            sb.Append(' ',12);
            sb.Append("if (!string.IsNullOrEmpty(errMsg))\r\n");
            sb.Append(' ',16);
            sb.Append("{ \r\n");
            sb.Append(' ',20);
            sb.Append("//Catch Error \r\n");
            sb.Append(' ',20);
            sb.Append("return true; \r\n");
            sb.Append(' ',16);
            sb.Append("};\r\n");
            sb.Append(' ',12);
            sb.Append("return false; \r\n");
            sb.Append(' ',8);
            sb.Append("}\r\n");
            // Closes the class and then the namespace opened at the top.
            sb.Append(' ',4);
            sb.Append("}\r\n");
            sb.Append("}\r\n"); 
            return sb.ToString();
        }

        /// <summary>
        /// Formats one object-initializer entry: 20 spaces, EntityStr, then a comma, a space and
        /// CRLF. This is the shape the Insert branch's Replace searches for when followed by the
        /// next entry. For EntityStr "Id = 0" this gives twenty spaces, "Id = 0, " and CRLF.
        /// </summary>
        public override string FormatEntityStr()
        {
            
            var sb = new StringBuilder();

            sb.Append(' ',20);
            sb.Append(EntityStr+", \r\n");

            return sb.ToString();
        }


    }
}
