/*
 * Turns the column list of one table into code text of a chosen kind, writes generated texts to
 * files, and splits SQL scripts at GO lines. When kind is not an EnumGenerateType name, Generate
 * merges the template VM\{kind}.vm through NVelocity. Otherwise it picks a BulidEntityContent
 * builder, sets ClassName, and for each column sets EntityStr to one formatted line and appends
 * FormatEntityStr() to OriWholeStr, then calls BulidContent. The stored-procedure builder also
 * receives per-action SQL from GetSqlStatements. Export writes each text to its own file, except
 * stored procedures, which are joined into one file named after Program.SelectedDb.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using NVelocity;
using NVelocity.App;

namespace MyGenerator.CommonClass
{
    /// <summary>
    /// 由数据表的字段生成各类代码，导出生成的代码，拆分SQL脚本
    /// </summary>
    public static class CodeGenerator
    {
        //需要长度的SQL数据类型
        private static readonly string[] LengthTypes = { "char", "varchar", "nchar", "nvarchar", "binary", "varbinary" };

        /// <summary>
        /// 生成一个数据表的代码
        /// </summary>
        /// <param name="kind">ProgramEnum.EnumGenerateType 的名字，或 VM 文件夹中的模板名</param>
        /// <param name="tableName">数据表名</param>
        /// <param name="columns">字段列表</param>
        public static string Generate(string kind, string tableName, List<ColumnInfo> columns)
        {
            var className = Program.FormatNetName(tableName);
            // Enum.IsDefined compares names case-sensitively. Any other kind, such as a custom
            // template name, is therefore read from VM\{kind}.vm under the working directory, and
            // a missing file makes File.ReadAllText throw.
            if (!Enum.IsDefined(typeof(ProgramEnum.EnumGenerateType), kind))
            {
                var template = IOUtility.ReadFile(Path.Combine("VM", kind + ".vm"));
                return new ForUserDefine { ClassName = className, OriWholeStr = Merge(template, tableName, className, columns) }.BulidContent();
            }
            BulidEntityContent content;
            // This stays null only in the default branch, so the BLL builder receives no
            // per-column text.
            Func<ColumnInfo, string> entity = null;
            switch ((ProgramEnum.EnumGenerateType)Enum.Parse(typeof(ProgramEnum.EnumGenerateType), kind))
            {
                case ProgramEnum.EnumGenerateType.CSharpEntity:
                    content = new ForCSharpEntity();
                    // For example, NetTypeName "int" and NetColumnName "Id" give "public int Id {
                    // get; set; }". The doubled braces are string.Format escapes.
                    entity = c => string.Format("public {0} {1} {{ get; set; }}", c.NetTypeName, c.NetColumnName);
                    break;
                case ProgramEnum.EnumGenerateType.MsSqlsp:
                    content = new ForSpEntity { OriSqlWholeStr = GetSqlStatements(tableName, columns) };
                    entity = GetSpParameter;
                    break;
                case ProgramEnum.EnumGenerateType.WebBackEnd:
                    // The record key is the first identity column, otherwise the first primary-key
                    // column. With neither, both properties are null.
                    var key = columns.FirstOrDefault(c => c.IsIdentity) ?? columns.FirstOrDefault(c => c.IsPrimarykey);
                    content = new ForWebBackEnd
                    {
                        Identitykey = key == null ? null : key.NetColumnName,
                        IdentityDefaultValue = key == null ? null : key.NetDefaultValue
                    };
                    entity = c => string.Format("{0} = {1}", c.NetColumnName, c.NetDefaultValue);
                    break;
                case ProgramEnum.EnumGenerateType.WebFrontEnd:
                    content = new ForWebFrontEnd();
                    // A column without a description shows its .NET name in the cell.
                    entity = c => string.Format("<td>{0}</td>", string.IsNullOrEmpty(c.ColumnDesc) ? c.NetColumnName : c.ColumnDesc);
                    break;
                default:
                    // Every other EnumGenerateType value falls here.
                    content = new ForBLL();
                    break;
            }
            content.ClassName = className;
            if (entity != null)
            {
                // Columns are handled in list order. EntityStr is overwritten for each one, and
                // the formatted result accumulates in OriWholeStr.
                foreach (var column in columns)
                {
                    content.EntityStr = entity(column);
                    content.OriWholeStr += content.FormatEntityStr();
                }
            }
            return content.BulidContent();
        }

        /// <summary>
        /// 生成代码的扩展名
        /// </summary>
        public static string GetExtension(string kind)
        {
            // Kinds are compared by enum name. Stored procedures give ".sql", the web front end
            // gives ".aspx", and everything else, custom templates included, gives ".cs".
            if (kind == ProgramEnum.EnumGenerateType.MsSqlsp.ToString())
            {
                return ".sql";
            }
            return kind == ProgramEnum.EnumGenerateType.WebFrontEnd.ToString() ? ".aspx" : ".cs";
        }

        /// <summary>
        /// 把生成的代码写入文件夹：{前缀}{类名}{后缀}.{扩展名}；所有表的存储过程写入一个以数据库命名的文件
        /// </summary>
        /// <param name="folder">文件夹</param>
        /// <param name="fileNameFix">前后缀名 用'|'分割</param>
        /// <param name="extension">扩展名，为空时按生成的类型</param>
        /// <param name="codes">每项为 { 生成类型, 数据表名, 代码 }</param>
        public static void Export(string folder, string fileNameFix, string extension, IEnumerable<string[]> codes)
        {
            // The extra "|" guarantees at least two parts. "Pre|Suf" gives Pre, Suf and an empty
            // part, "Pre" gives Pre and an empty part, and null gives two empty parts, so fix[1]
            // always exists.
            var fix = (fileNameFix + "|").Split('|');
            var spKind = ProgramEnum.EnumGenerateType.MsSqlsp.ToString();
            var sp = new StringBuilder();
            foreach (var code in codes)
            {
                // Each item is { kind, table, text }. Procedure texts are concatenated in input
                // order instead of being written per table.
                if (code[0] == spKind)
                {
                    sp.Append(code[2]);
                    continue;
                }
                IOUtility.WriteFile(GetFilePath(folder, fix, extension, code[0], Program.FormatNetName(code[1])), code[2]);
            }
            // The shared procedure file is written only when at least one procedure text was
            // collected.
            if (sp.Length > 0)
            {
                IOUtility.WriteFile(GetFilePath(folder, fix, extension, spKind, Program.SelectedDb), sp.ToString());
            }
        }

        /// <summary>
        /// 按只含 GO 的行拆分SQL脚本，去掉空的批
        /// </summary>
        public static List<string> SplitBatches(string script)
        {
            // Multiline lets ^ and $ match at every line, so a line holding only GO (in any case,
            // with optional spaces, tabs and a trailing \r) is a separator and is removed. For
            // example, "A\r\nGO\r\nB" splits into "A\r\n" and "\nB". Whitespace-only pieces, such
            // as the one after a final GO, are dropped.
            return Regex.Split(script, @"^[ \t]*GO[ \t\r]*$", RegexOptions.Multiline | RegexOptions.IgnoreCase)
                        .Where(batch => batch.Trim().Length > 0)
                        .ToList();
        }

        private static string GetFilePath(string folder, string[] fix, string extension, string kind, string name)
        {
            // Only a null extension falls back to the kind's extension, taken without its dot. For
            // example, prefix "T_", suffix "Model", name "User" and kind CSharpEntity give
            // "T_UserModel.cs".
            var fileName = string.Format("{0}{1}{2}.{3}", fix[0], name, fix[1], extension ?? GetExtension(kind).TrimStart('.'));
            return Path.Combine(folder, fileName);
        }

        /// <summary>
        /// 用 NVelocity 合并模板
        /// </summary>
        private static string Merge(string template, string tableName, string className, List<ColumnInfo> columns)
        {
            // Each call builds and initialises a new engine. The table name is passed as the log
            // tag, and the Program settings plus the column list are exposed to the template under
            // the NVelocityVariable names.
            var engine = new VelocityEngine();
            engine.Init();
            var context = new VelocityContext();
            context.Put(NVelocityVariable.TableName, tableName);
            context.Put(NVelocityVariable.SelectedDb, Program.SelectedDb);
            context.Put(NVelocityVariable.SelectedDbServer, Program.SelectedDbServer);
            context.Put(NVelocityVariable.Connstr, Program.Connstr);
            context.Put(NVelocityVariable.NameSpace, Program.NameSpace);
            context.Put(NVelocityVariable.ClassNmae, className);
            context.Put(NVelocityVariable.TableColumnList, columns);
            var writer = new StringWriter();
            engine.Evaluate(context, writer, tableName, template);
            return writer.ToString();
        }

        /// <summary>
        /// 存储过程的参数
        /// </summary>
        private static string GetSpParameter(ColumnInfo column)
        {
            // For example, varchar column Code with DefaultLength "20" gives "@Code varchar(20) =
            // " followed by SQLDefaultValue. Decimal with Precision 18 and Scale 2 becomes
            // decimal(18,2), and other types stay bare.
            var type = column.SqlTypeName;
            if (LengthTypes.Contains(type))
            {
                type += string.Format("({0})", column.DefaultLength);
            }
            else if (type == "decimal" || type == "numeric")
            {
                type += string.Format("({0},{1})", column.Precision, column.Scale);
            }
            return string.Format("@{0} {1} = {2}", column.SQLColumnName, type, column.SQLDefaultValue);
        }

        /// <summary>
        /// 存储过程中各个动作的语句
        /// </summary>
        private static Dictionary<string, string> GetSqlStatements(string tableName, List<ColumnInfo> columns)
        {
            // Identifiers are bracketed, and the table name is inserted as given.
            var table = string.Format("[{0}]", tableName);
            var keys = columns.Where(c => c.IsPrimarykey).ToList();
            // Identity and computed columns are left out because SQL Server does not accept
            // explicit values for them in a plain INSERT or UPDATE.
            var inserted = columns.Where(c => !c.IsIdentity && !c.IsComputed).ToList();
            var updated = inserted.Where(c => !c.IsPrimarykey).ToList();
            // These are columns of any unique, non-primary-key index, and all of them are combined
            // with AND in the Unique check.
            var unique = columns.Where(c => !string.IsNullOrEmpty(c.IndexName)).ToList();
            // For example, keys Id and Code give " WHERE [Id] = @Id AND [Code] = @Code". It is
            // only used when keys exist.
            var where = " WHERE " + Join(keys, "[{0}] = @{0}", " AND ");
            var all = Join(columns, "[{0}]", ", ");
            // This replaces DELETE or UPDATE when they cannot be formed. Severity 16 makes the
            // call fail with this message.
            const string noKey = "RAISERROR(N'没有主键或可更新的字段', 16, 1)";

            // A table with only identity or computed columns inserts a row of defaults.
            var insert = inserted.Count == 0
                ? string.Format("INSERT INTO {0} DEFAULT VALUES", table)
                : string.Format("INSERT INTO {0} ({1}) VALUES ({2})", table, Join(inserted, "[{0}]", ", "), Join(inserted, "@{0}", ", "));
            if (columns.Any(c => c.IsIdentity))
            {
                // This returns the new identity value from this insert's scope, so identities
                // created by triggers are not returned.
                insert += "\r\nSELECT SCOPE_IDENTITY()";
            }
            // Pages by ROW_NUMBER over the key columns, or over the first column when there is no
            // key. @StartIndex 20 with @PageSize 10 returns rows 21 to 30, and @PageSize 0 or less
            // returns the whole table.
            var select = string.Format("IF @PageSize > 0\r\n" +
                                       "    SELECT {0} FROM (SELECT ROW_NUMBER() OVER (ORDER BY {1}) AS RowNumber, * FROM {2}) AS T\r\n" +
                                       "    WHERE T.RowNumber > @StartIndex AND T.RowNumber <= @StartIndex + @PageSize\r\n" +
                                       "ELSE\r\n" +
                                       "    SELECT {0} FROM {2}",
                                       all, Join(keys.Count > 0 ? keys : columns.Take(1), "[{0}]", ", "), table);
            // The keys Insert, Delete, Update, Select and Unique name the actions ForSpEntity
            // receives.
            var statements = new Dictionary<string, string>
            {
                { "Insert", insert },
                { "Delete", keys.Count == 0 ? noKey : string.Format("DELETE FROM {0}{1}", table, where) },
                { "Update", keys.Count == 0 || updated.Count == 0 ? noKey : string.Format("UPDATE {0} SET {1}{2}", table, Join(updated, "[{0}] = @{0}", ", "), where) },
                { "Select", select },
                { "Unique", unique.Count == 0 ? "SELECT 0" : string.Format("SELECT COUNT(*) FROM {0} WHERE {1}", table, Join(unique, "[{0}] = @{0}", " AND ")) }
            };
            //语句缩进到 BEGIN 之内
            return statements.ToDictionary(s => s.Key, s => Regex.Replace(s.Value, "^", new string(' ', 12), RegexOptions.Multiline));
        }

        private static string Join(IEnumerable<ColumnInfo> columns, string format, string separator)
        {
            // Formats each column's SQL name with format and joins the results with separator. An
            // empty list gives an empty string.
            return string.Join(separator, columns.Select(c => string.Format(format, c.SQLColumnName)));
        }
    }
}
