/*
 * Passes text through: BulidContent returns OriWholeStr unchanged, while FormatEntityStr appends a
 * space and CRLF to EntityStr and stores it back, so each call adds another.
 */
using System.Linq;
using System.Text;
using DalSql;

namespace MyGenerator.CommonClass
{
    public class ForUserDefine : BulidEntityContent
    {
        public override string BulidContent()
        {
            var sb=new StringBuilder();
            sb.Append(OriWholeStr);
            return sb.ToString();
        }

        public override string FormatEntityStr()
        {
            EntityStr += " \r\n";
            return EntityStr;
        }
    }
}
