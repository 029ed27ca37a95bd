/*
 * Builds the data type mapping XML. An XML declaration and a Types root wrap one copy of TempStr
 * per row of Dt, with four placeholders replaced by that row's values; an empty table yields just
 * the root.
 */
using System.Data;
using System.Security;
using System.Text;
namespace MyGenerator.CommonClass
{
    public class ForConfig : BulidXmlContent
    {
        public override string BulidContent()
        {
            var sb = new StringBuilder();
            sb.Append(@"<?xml version=""1.0"" encoding=""utf-8"" ?> " + "\r\n");
            sb.Append(@"<Types> " + "\r\n");
            foreach (DataRow item in Dt.Rows)
            {
                // Columns are read by position 0 to 3, so column order matters. Escape turns a
                // value like a<b into a&lt;b.
                sb.Append(TempStr
                        .Replace("$SqlTypeName$", SecurityElement.Escape(item[0].ToString()))
                        .Replace("$SQLDefaultValue$", SecurityElement.Escape(item[1].ToString()))
                        .Replace("$NetDefaultValue$", SecurityElement.Escape(item[2].ToString()))
                        .Replace("$NetTypeName$", SecurityElement.Escape(item[3].ToString())));
            }
            sb.Append("\r\n" + "</Types>");
            return sb.ToString();
        }
    }
}
