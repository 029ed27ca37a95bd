/*
 * Holds the shared base for the XML builders and the server list builder. The server list builder
 * wraps one filled copy of TempStr per row of Dt in a Servers root.
 */
using System.Data;
using System.Security;
using System.Text;

namespace MyGenerator.CommonClass
{
    /// <summary>
    /// Callers must set Dt and TempStr before calling BulidContent. Each subclass walks the rows of
    /// Dt and replaces its own placeholders in TempStr.
    /// </summary>
    public abstract class BulidXmlContent
    {
        public  DataTable  Dt;
        public  string     TempStr;
        public abstract string BulidContent();

    }

    public class ForServerList : BulidXmlContent
    {
        public override string BulidContent()
        {
            var sb = new StringBuilder();
            sb.Append(@"<?xml version=""1.0"" encoding=""utf-8"" ?> " + "\r\n");
            sb.Append(@"<Servers> " + "\r\n");
            foreach (DataRow item in Dt.Rows)
            {
                // Columns 0 to 3 fill Address, Alias, Id and Pwd, the column names MainWindow
                // reads from the loaded server list. Each value is XML-escaped first.
                sb.Append(TempStr
                        .Replace("$Address$", SecurityElement.Escape(item[0].ToString()))
                        .Replace("$Alias$",   SecurityElement.Escape(item[1].ToString()))
                        .Replace("$Id$",      SecurityElement.Escape(item[2].ToString()))
                        .Replace("$Pwd$",     SecurityElement.Escape(item[3].ToString())));
            }
            sb.Append("\r\n" + "</Servers>");
            return sb.ToString();
        }
    }
}
