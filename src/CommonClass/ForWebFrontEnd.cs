/*
 * Generates the markup of an ASP.NET Web Forms page whose directive points at ClassName.aspx.cs,
 * with OriWholeStr placed inside a table in a server form. FormatEntityStr places EntityStr inside
 * a table row, indented 16 spaces and followed by an empty td cell.
 */
using System.Linq;
using System.Text;
using DalSql;

namespace MyGenerator.CommonClass
{
    public class ForWebFrontEnd:BulidEntityContent
    {
        public override string BulidContent()
        {
         
            var sb = new StringBuilder();

            // Inherits is Program.NameSpace, a dot and ClassName, so it names the class
            // ForWebBackEnd emits only when that class's NameSpace equals Program.NameSpace.
            sb.Append(string.Format("<%@ Page Language=\"C#\" AutoEventWireup=\"true\" " +
                        "CodeBehind=\"{0}.aspx.cs\" Inherits=\"{1}.{0}\" %> \r\n", ClassName,Program.NameSpace));

            sb.Append("<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" " +
                              "\"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\"> \r\n");
            sb.Append("<html xmlns=\"http://www.w3.org/1999/xhtml\"> \r\n");
            sb.Append("<head runat=\"server\"> \r\n");
            sb.Append(' ', 4);
            sb.Append(string.Format("<title>{0}</title> \r\n", Program.NameSpace));
            sb.Append("</head> \r\n");
            sb.Append("<body> \r\n");
            sb.Append(' ',4);
            sb.Append("<form id=\"form1\" runat=\"server\"> \r\n");
            sb.Append(' ',4);
            sb.Append("<div> \r\n");
            sb.Append(' ',8);
            sb.Append("<table> \r\n");
            // OriWholeStr is inserted as is between the table tags; its rows line up at 12 spaces
            // only if they already carry that indent, as FormatEntityStr's rows do.
            sb.Append(OriWholeStr);
            sb.Append(' ',8);
            sb.Append("</table> \r\n");
            sb.Append(' ',4);
            sb.Append("</div> \r\n");
            sb.Append(' ',4);
            sb.Append("</form> \r\n");
            sb.Append("</body> \r\n");
            sb.Append("</html> \r\n");
            return sb.ToString();
        }

        public override string FormatEntityStr()
        {
            
            var sb = new StringBuilder();


            sb.Append(' ',12);
            sb.Append("<tr> \r\n");
            sb.Append(' ', 16);
            sb.Append(EntityStr + " \r\n");
            sb.Append(' ',16);
            sb.Append("<td></td> \r\n");
            sb.Append(' ',12);
            sb.Append("</tr> \r\n");

            return sb.ToString();
        }
    }
}
