/*
 * Holds the generator's shared static settings and the helpers around them. It reads and writes
 * the ServerList and Config XML tables, and maps SQL type names to .NET types through a dictionary
 * built on demand. It also turns pipe-delimited column descriptions into ColumnInfo objects,
 * cleans names, and builds AvalonEdit editors with highlighting, folding and completion popups.
 * GetColumnInfo fills TypeDic from Config.xml when a lookup misses, and SaveDt sets TypeDic to
 * null so the next lookup rereads the file. All editors from GetTextEditor share one
 * completionWindow field: TextEntered opens it and TextEntering inserts its selection.
 */
using System.Collections.Generic;
using System.Windows;

namespace MyGenerator.CommonClass
{
    internal static class Program
    {
        /// <summary>
        /// The editor's "$" completion list offers these field names, along with TableName,
        /// ClassName and ColumnEntityList.
        /// </summary>
        public static string Connstr;
        public static string SelectedDbServer;
        public static string SelectedDb;
        public static string NameSpace;
        public static string SolutionFolderPath;    //解决方案路径
        public static string SolutionFileName;      //解决方案文件名

        /// <summary>
        /// Each GUID is created once per run by the static constructor, in uppercase form.
        /// </summary>
        public static string GuidBLLAss;      //BLL组件Ass Guid标识
        public static string GuidDALAss;      //DAL组件Ass Guid标识
        public static string GuidUtilityAss;  //Untility组件Ass Guid标识
        public static string GuidWebUIAss;    //WebUI组件Ass Guid标识
        public static string GuidModelAss;    //Model组件Ass Guid标识
        public static string GuidBLLProj;     //BLL组件Proj Guid标识
        public static string GuidDALProj;     //DAL组件Proj Guid标识
        public static string GuidUtilityProj; //Utility组件Proj Guid标识
        public static string GuidWebUIProj;   //WebUI组件Proj Guid标识
        public static string GuidModelProj;   //Model组件Proj Guid标识

        public static string AppFolder; //程序运行文件夹

        /// <summary>
        /// Keyed by SqlTypeName from Config.xml. It is null until the first GetColumnInfo call, and
        /// again after each SaveDt.
        /// </summary>
        public static IDictionary<string, ColumnInfo> TypeDic; //数据类型映射字典

        //ServerList.xml 与 Config.xml 的列名
        private static readonly IDictionary<string, string[]> ListColumns = new Dictionary<string, string[]>
        {
            { "ServerList", new[] { "Address", "Alias", "Id", "Pwd" } },
            { "Config", new[] { "SqlTypeName", "SQLDefaultValue", "NetDefaultValue", "NetTypeName" } }
        };

        /// <summary>
        /// Only one popup is tracked at a time for every editor. Its Closed handler sets the field
        /// back to null, which stops TextEntering from forwarding keys.
        /// </summary>
        private static ICSharpCode.AvalonEdit.CodeCompletion.CompletionWindow completionWindow;
        /// <summary>
        /// On a miss the whole dictionary is rebuilt from Config.xml, so an unknown type rereads
        /// the file on every call before the error dialog appears.
        /// </summary>
        public static ColumnInfo GetColumnInfo(string dataType)
        {
            if (TypeDic == null || !TypeDic.ContainsKey(dataType))
            {
                // If Config.xml has no rows in its "type" table, the lookup ends with null and
                // shows no message.
                if (GetDt("Config.xml", "type") == null)
                {
                    return null;
                }
                var dt = GetDt("Config.xml", "type");
                // A new dictionary replaces the old one, so types removed from Config.xml no
                // longer resolve.
                TypeDic = new Dictionary<string, ColumnInfo>();
                for (var i = 0; i < dt.Rows.Count; i++)
                {
                    // Columns are read by position in the order SaveDt writes them: 0 SqlTypeName,
                    // 1 SQLDefaultValue, 2 NetDefaultValue, 3 NetTypeName. The .NET type passes
                    // through ChangeVsType, so "Int32" is stored as "int".
                    var ci = new ColumnInfo
                    {
                        SqlTypeName = dt.Rows[i][0].ToString(),
                        SQLColumnName = "",
                        DefaultLength = "",
                        IsNullAble = false,
                        IsPrimarykey = false,
                        SQLDefaultValue = dt.Rows[i][1].ToString(),
                        NetDefaultValue = dt.Rows[i][2].ToString(),
                        NetTypeName = ChangeVsType(dt.Rows[i][3].ToString())
                    };
                    // When several rows share a SQL type name, the first row is kept and the later
                    // ones are ignored.
                    if (!TypeDic.ContainsKey(dt.Rows[i][0].ToString()))
                    {
                        TypeDic.Add(dt.Rows[i][0].ToString(), ci);

                    }
                }
            }
            if (TypeDic.ContainsKey(dataType))
            {
                return TypeDic[dataType];
            }
            // The type is still unknown after the reload, so a modal error dialog is shown and
            // callers get null.
            var message = new Dialog.ErrorMessage(string.Format("暂不支持数据类型: {0}", dataType));
            message.ShowDialog();
            return null;
        }

        /// <summary>
        /// 获取数据表DataTable
        /// </summary>
        /// <param name="xmlPath">xml文档路径</param>
        /// <param name="cName">数据表名</param>
        /// <returns></returns>
        public static System.Data.DataTable GetDt(string xmlPath, string cName)
        {
            // The file is parsed again on every call. A missing table and an empty table both
            // return null, so callers cannot tell them apart.
            var dataSet = new System.Data.DataSet();
            dataSet.ReadXml(xmlPath);
            if (dataSet.Tables[cName] == null || dataSet.Tables[cName].Rows.Count <= 0)
            {
                return null;
            }
            return dataSet.Tables[cName];
        }

        /// <summary>
        /// 读取 ServerList 或 Config 的数据表；文档中没有行时为只有列的空表，以便添加行后再保存
        /// </summary>
        public static System.Data.DataTable GetListDt(string xmlName, string tableName)
        {
            // The xmlName argument has no extension. It also selects the column list from
            // ListColumns, so when the file has no rows only "ServerList" and "Config" are valid
            // keys.
            var dt = GetDt(xmlName + ".xml", tableName);
            if (dt == null)
            {
                // The empty table carries the configured column names, so an empty Config gives
                // four columns that SaveDt can write back in the same order.
                dt = new System.Data.DataTable(tableName);
                foreach (var name in ListColumns[xmlName])
                {
                    dt.Columns.Add(name);
                }
            }
            return dt;
        }

        /// <summary>
        /// 把数据表写回xml文档，并让数据类型映射字典重新读取
        /// </summary>
        /// <param name="xmlName">ServerList 或 Config</param>
        /// <param name="dt">数据表</param>
        public static void SaveDt(string xmlName, System.Data.DataTable dt)
        {
            // Any name other than "ServerList" is written with the Config layout.
            BulidXmlContent content;
            if (xmlName == "ServerList")
            {
                content = new ForServerList();
            }
            else
            {
                content = new ForConfig();
            }
            var fields = new System.Text.StringBuilder();
            // Builds one element template per row, with a $name$ placeholder for each column in
            // ListColumns order. For example, a ServerList table named Server gives <Server>
            // wrapping <Address>$Address$</Address>, then Alias, Id and Pwd.
            foreach (var name in ListColumns[xmlName])
            {
                fields.Append(string.Format("        <{0}>${0}$</{0}>\r\n", name));
            }
            content.TempStr = string.Format("    <{0}>\r\n{1}    </{0}>\r\n", dt.TableName, fields);
            content.Dt = dt;
            // The relative path is resolved against the current directory, the same place GetDt
            // reads from.
            IOUtility.WriteFile(xmlName + ".xml", content.BulidContent());
            // Clearing the cache makes the next GetColumnInfo call reload the file just written.
            TypeDic = null;
        }

        /// <summary>
        ///     读取配置文件
        /// </summary>
        /// <param name="node"> 所需内容 </param>
        /// <returns> string </returns>
        public static string GetConfig(string node)
        {
            // AppSettings returns null for a key that is absent.
            return System.Configuration.ConfigurationSettings.AppSettings[node];
        }

        /// <summary>
        /// 命名C#属性
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string FormatNetName(string str)
        {
            //是否首字母为数字
            var newStr = str.Substring(0, 1);
            int index;
            // Leading digits are dropped one character at a time. For example, "12ab c" becomes
            // "ab c" here and then "abc" once the symbols are removed.
            while (int.TryParse(newStr, out index))
            {
                str = str.Substring(1, str.Length - 1);
                newStr = str.Substring(0, 1);
            }
            //去除不符合规范的字符
            string[] restr = { "&", "/", " ", "$", "@", "#", "%", @"\", "~", "?", "^" };
            // Symbols are removed only after the digit check, so "#1a" ends as "1a" and keeps its
            // digit.
            foreach (var r in restr)
            {
                str = str.Replace(r, string.Empty);
            }
            return str;

        }

        /// <summary>
        /// 文件类型转换
        /// </summary>
        /// <param name="typeName"></param>
        /// <returns></returns>
        public static string ChangeEnumType(string typeName)
        {
            // Maps the display labels to template type identifiers. Any other label gives null.
            switch (typeName)
            {
                case "C# 实体类":
                    return "CSharpEntity";
                case "SQL 存储过程":
                    return "MsSqlsp";
                case "Web 层后台代码":
                    return "WebBackEnd";
                case "Web 层前台代码":
                    return "WebFrontEnd";
                case "BLL 层代码":
                    return "Bll";
                case "示例文本":
                    return "Default";
            }
            return null;
        }

        /// <summary>
        /// 获取一定扩展名语法的TextEditor
        /// </summary>
        /// <param name="extention"></param>
        /// <returns></returns>
        public static ICSharpCode.AvalonEdit.TextEditor GetTextEditor(string extention, string outStr)
        {
            // Highlighting is chosen by file extension such as ".cs". Folds are computed once here
            // from the initial text.
            var textEditor = new ICSharpCode.AvalonEdit.TextEditor();
            textEditor.AppendText(outStr);
            textEditor.SyntaxHighlighting =ICSharpCode.AvalonEdit.Highlighting.HighlightingManager.Instance.GetDefinitionByExtension(extention);
            textEditor.ShowLineNumbers = true;
            textEditor.IsManipulationEnabled = true;
            textEditor.WordWrap = true;
            textEditor.VerticalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Visible;
            textEditor.FontFamily = new System.Windows.Media.FontFamily("Courier New");
            textEditor.Encoding = System.Text.Encoding.Unicode;
            textEditor.FontSize = 13;
            // Both handlers are static and share the completionWindow field with every other
            // editor built here.
            textEditor.TextArea.TextEntering += textEditor_TextArea_TextEntering;
            textEditor.TextArea.TextEntered += textEditor_TextArea_TextEntered;
            EditorFold(textEditor);
            return textEditor;
        }

        /// <summary>
        /// Each trigger character opens a new popup stored in the shared field. "$" lists variable
        /// names, "#" lists directive keywords, and "." lists ColumnInfo property names.
        /// </summary>
        static void textEditor_TextArea_TextEntered(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            if (e.Text == "$")
            {
                completionWindow = new ICSharpCode.AvalonEdit.CodeCompletion.CompletionWindow((ICSharpCode.AvalonEdit.Editing.TextArea)sender)
                {
                    MaxHeight = 600,
                    Width = 200
                };

                var data = completionWindow.CompletionList.CompletionData;
                data.Add(new MyCompletionData("Connstr"));
                data.Add(new MyCompletionData("SelectedDbServer"));
                data.Add(new MyCompletionData("TableName"));
                data.Add(new MyCompletionData("SelectedDb"));
                data.Add(new MyCompletionData("NameSpace"));

                data.Add(new MyCompletionData("ClassName"));
                data.Add(new MyCompletionData("ColumnEntityList"));
                completionWindow.Show();
                // The handler is attached after Show and resets the shared field when the popup
                // closes.
                completionWindow.Closed += delegate { completionWindow = null; };
            }
            if (e.Text == "#")
            {
                completionWindow = new ICSharpCode.AvalonEdit.CodeCompletion.CompletionWindow((ICSharpCode.AvalonEdit.Editing.TextArea)sender)
                {
                    MaxHeight = 600,
                    Width = 200
                };

                var data = completionWindow.CompletionList.CompletionData;
                data.Add(new MyCompletionData("foreach"));
                data.Add(new MyCompletionData("if"));
                data.Add(new MyCompletionData("elseif "));
                data.Add(new MyCompletionData("else"));
                data.Add(new MyCompletionData("end"));
                data.Add(new MyCompletionData("set"));
                data.Add(new MyCompletionData("even"));
                data.Add(new MyCompletionData("odd"));
                data.Add(new MyCompletionData("macro"));
                completionWindow.Show();
                completionWindow.Closed += delegate { completionWindow = null; };
            }
            if (e.Text == ".")
            {
                // Open code completion after the user has pressed dot:
                completionWindow = new ICSharpCode.AvalonEdit.CodeCompletion.CompletionWindow((ICSharpCode.AvalonEdit.Editing.TextArea)sender)
                {
                    MaxHeight = 600,
                    Width = 200
                };

                var data = completionWindow.CompletionList.CompletionData;

                data.Add(new MyCompletionData("SqlTypeName"));
                data.Add(new MyCompletionData("NetColumnName"));
                data.Add(new MyCompletionData("SQLColumnName"));
                data.Add(new MyCompletionData("DefaultLength"));
                data.Add(new MyCompletionData("IsNullAble"));
                data.Add(new MyCompletionData("IsPrimarykey"));
                data.Add(new MyCompletionData("SQLDefaultValue"));
                data.Add(new MyCompletionData("NetTypeName"));
                data.Add(new MyCompletionData("ColumnId"));
                data.Add(new MyCompletionData("IsIdentity"));
                data.Add(new MyCompletionData("IsComputed"));
                data.Add(new MyCompletionData("Precision"));
                data.Add(new MyCompletionData("Scale"));
                data.Add(new MyCompletionData("ColumnDesc"));
                data.Add(new MyCompletionData("IndexName"));
                data.Add(new MyCompletionData("IndexSort"));
                data.Add(new MyCompletionData("CreateDate"));
                data.Add(new MyCompletionData("ModifyDate"));
                data.Add(new MyCompletionData("NetDefaultValue"));
                completionWindow.Show();
                completionWindow.Closed += delegate { completionWindow = null; };
            }
        }

        /// <summary>
        /// 解析字符串数组, 转换成服务器属性
        /// </summary>
        public static ColumnInfo ChangeModelTypes(string fields)
        {
            // The input must hold at least 18 '|' fields in the order assigned below. Fields 3, 4,
            // 8 and 9 must parse as booleans such as "True" or "False", or Convert.ToBoolean
            // throws.
            var array = fields.Split('|');
            // NetColumnName is the SQL column name after FormatNetName, so "2nd Name" becomes
            // "ndName".
            var ci = new ColumnInfo //根据字段列，设置类型映射字典方式
            {
                SqlTypeName = array[0],
                NetColumnName = FormatNetName(array[1]),
                SQLColumnName = array[1],
                DefaultLength = array[2],
                IsNullAble = System.Convert.ToBoolean(array[3]),
                IsPrimarykey = System.Convert.ToBoolean(array[4]),
                SQLDefaultValue = array[5],
                NetTypeName = array[6],
                ColumnId = array[7],
                IsIdentity = System.Convert.ToBoolean(array[8]),
                IsComputed = System.Convert.ToBoolean(array[9]),
                Precision = array[10],
                Scale = array[11],
                ColumnDesc = array[12],
                IndexName = array[13],
                IndexSort = array[14],
                CreateDate = array[15],
                ModifyDate = array[16],
                NetDefaultValue = array[17]
            };
            // A length of -1 or "max" is normalised to "max".
            if (ci.DefaultLength.Equals("-1") || ci.DefaultLength.Equals("max"))
            {
                ci.DefaultLength = "max";
            }
            else
            {
                // nvarchar and nchar lengths arrive as byte counts and are halved to characters,
                // so 100 becomes "50". Other types keep their length unchanged, and the value must
                // be numeric here.
                if (ci.SqlTypeName.Equals("nvarchar") || ci.SqlTypeName.Equals("nchar"))
                ci.DefaultLength = (System.Convert.ToInt32(ci.DefaultLength) / 2).ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            return ci;
        }
        static void textEditor_TextArea_TextEntering(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            // This runs before the typed character is inserted, and only while a popup is open.
            if (e.Text.Length > 0 && completionWindow != null)
            {
                // For example, typing a space after "$Conn" first inserts the selected item, and
                // then the space follows it.
                if (!char.IsLetterOrDigit(e.Text[0]))
                {
                    // Whenever a non-letter is typed while the completion window is open,
                    // insert the currently selected element.
                    completionWindow.CompletionList.RequestInsertion(e);
                }
            }
        }
        /// <summary>
        /// 文字可折叠
        /// </summary>
        static void EditorFold(ICSharpCode.AvalonEdit.TextEditor te)
        {
            // Installs a folding manager on the text area and computes brace-based folds for the
            // current document.
            var foldingManager = ICSharpCode.AvalonEdit.Folding.FoldingManager.Install(te.TextArea);
            var foldingStrategy = new AvalonEdit.Sample.BraceFoldingStrategy();
            foldingStrategy.UpdateFoldings(foldingManager, te.Document);
        }
        /// <summary>
        ///  数据类型转换
        /// </summary>
        /// <param name="dataType">数据类型</param>
        /// <returns></returns>
        private static string ChangeVsType(string dataType)
        {
            // Prefix checks run in order. "Int32" becomes "int", "Int64" becomes "long", "Byte[]"
            // becomes "byte[]", "Boolean" becomes "bool", "Double" or "Single" becomes "double",
            // and "Decimal" becomes "decimal". Anything else, such as "String", is returned as
            // given.
            if (dataType.StartsWith("Int32"))
            {
                return "int";
            }
            if (dataType.StartsWith("Int64"))
            {
                return "long";
            }
            if (dataType.StartsWith("Byte"))
            {
                return dataType.Replace("Byte", "byte");
            }
            if (dataType.StartsWith("Bool"))
            {
                return "bool";
            }
            if (dataType.StartsWith("Double") || dataType.StartsWith("Single"))
            {
                return "double";
            }
            if (dataType.StartsWith("Decimal") || dataType.StartsWith("Single"))
            {
                return "decimal";
            }
            return dataType;
        }
        #region 初始化配置文件
        /// <summary>
        /// Runs once, before the first use of any Program member. AppFolder records the working
        /// directory at that moment, in uppercase.
        /// </summary>
        static Program()
        {
            GuidBLLAss = System.Guid.NewGuid().ToString().ToUpper();
            GuidDALAss = System.Guid.NewGuid().ToString().ToUpper();
            GuidUtilityAss = System.Guid.NewGuid().ToString().ToUpper();
            GuidWebUIAss = System.Guid.NewGuid().ToString().ToUpper();
            GuidModelAss = System.Guid.NewGuid().ToString().ToUpper();
            GuidBLLProj = System.Guid.NewGuid().ToString().ToUpper();
            GuidDALProj = System.Guid.NewGuid().ToString().ToUpper();
            GuidUtilityProj = System.Guid.NewGuid().ToString().ToUpper();
            GuidWebUIProj = System.Guid.NewGuid().ToString().ToUpper();
            GuidModelProj = System.Guid.NewGuid().ToString().ToUpper();
            AppFolder = System.IO.Directory.GetCurrentDirectory().ToUpper();
        }
        #endregion

    }
}
