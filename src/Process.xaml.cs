/*
 * The main generation window. It lists user tables as check boxes and generation kinds (five
 * built-in ones plus one per VM\*.vm template) as radio buttons, then generates, exports or
 * installs code for the checked tables. Generate reads each table's columns once and adds one tab
 * per table and kind, tagged with { kind, table }, so Export can rebuild file names and take each
 * tab's current, possibly edited text. CreateSp regenerates the stored-procedure script per table
 * and runs it batch by batch against Program.Connstr, stopping at the first error.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using DalSql;
using ICSharpCode.AvalonEdit;
using MyGenerator.CommonClass;
using MyGenerator.Dialog;
using WinForm = System.Windows.Forms;

namespace MyGenerator
{
    public partial class Process
    {
        public Process()
        {
            InitializeComponent();
            WindowStoryboard();
            SetBackground("/img/processBg.png");
            InitTables();
            InitTypes();
        }

        #region Init

        private void InitTables()
        {
            string errMsg;
            var tables = DbSchema.GetTableList(out errMsg);
            // On failure the message is shown and the table panel stays empty, but the window
            // still opens.
            if (tables == null)
            {
                ShowErrorWindow(errMsg);
                return;
            }
            foreach (var table in tables)
            {
                PanelTables.Children.Add(new CheckBox { Content = table, Margin = new Thickness(2) });
            }
        }

        private void InitTypes()
        {
            // Display names that Program.ChangeEnumType maps become enum names in
            // BtnGenerate_Click. Any name it does not map is treated as a template name.
            var types = new List<string> { "C# 实体类", "SQL 存储过程", "Web 层后台代码", "Web 层前台代码", "BLL 层代码" };
            // The VM folder is resolved against the working directory, the same path Generate
            // reads templates from.
            if (Directory.Exists("VM"))
            {
                //自定义模板：示例文本为 VM\Default.vm，其它以文件名为类型
                types.AddRange(Directory.GetFiles("VM", "*.vm")
                                        .Select(Path.GetFileNameWithoutExtension)
                                        .Select(name => name == "Default" ? "示例文本" : name));
            }
            foreach (var type in types)
            {
                PanelTypes.Children.Add(new RadioButton { Content = type, Margin = new Thickness(2) });
            }
        }

        #endregion

        private static List<string> GetChecked(Panel panel)
        {
            // CheckBox and RadioButton both derive from ToggleButton, so this serves both panels.
            // IsChecked is nullable, hence the == true comparison.
            return panel.Children.OfType<ToggleButton>()
                        .Where(cb => cb.IsChecked == true)
                        .Select(cb => cb.Content.ToString())
                        .ToList();
        }

        /// <summary>
        /// 数据表的字段；出错或含有未映射的数据类型时为 null
        /// </summary>
        private List<ColumnInfo> GetColumns(string table)
        {
            string errMsg;
            var columns = DbSchema.GetColumnList(table, out errMsg);
            // errMsg is shown whenever it is set. A null list with no message means an unmapped
            // type, which Program.GetColumnInfo has already reported.
            if (!string.IsNullOrEmpty(errMsg))
            {
                ShowErrorWindow(errMsg);
            }
            return columns;
        }

        private void BtnGenerate_Click(object sender, RoutedEventArgs e)
        {
            var tables = GetChecked(PanelTables);
            // The kind buttons are RadioButtons in one panel, so WPF lets at most one be checked.
            var types = GetChecked(PanelTypes);
            if (tables.Count == 0 || types.Count == 0)
            {
                ShowErrorWindow("请至少选择一个数据表和一种生成类型。");
                return;
            }
            TabResults.Items.Clear();
            foreach (var table in tables)
            {
                var columns = GetColumns(table);
                if (columns == null)
                {
                    // A table whose columns could not be read is skipped, and the other tables
                    // still generate.
                    continue;
                }
                foreach (var type in types)
                {
                    var kind = Program.ChangeEnumType(type) ?? type;
                    var text = CodeGenerator.Generate(kind, table, columns);
                    TabResults.Items.Add(new TabItem
                    {
                        Header = string.Format("{0} {1}", table, type),
                        Tag = new[] { kind, table },
                        Content = Program.GetTextEditor(CodeGenerator.GetExtension(kind), text)
                    });
                }
            }
            TabResults.SelectedIndex = 0;
        }

        private void BtnExport_Click(object sender, RoutedEventArgs e)
        {
            if (TabResults.Items.Count == 0)
            {
                ShowErrorWindow("请先生成代码。");
                return;
            }
            // Params[0] holds "prefix|suffix", and Params[1] is passed to Export as the extension,
            // where null means each kind's own extension.
            var fileNameFix = new GetParms(GetParms.ParamTypes.FileNameFix);
            fileNameFix.ShowDialog();
            if (string.IsNullOrEmpty(fileNameFix.Params[0]))
            {
                ShowErrorWindow("请输入文件名的前后缀名，用'|'分割。");
                return;
            }
            var folderDialog = new WinForm.FolderBrowserDialog();
            // Cancelling the folder choice exits without a message.
            if (folderDialog.ShowDialog() != WinForm.DialogResult.OK)
            {
                return;
            }
            //每页当前的文字（可能已经修改）
            var codes = TabResults.Items.Cast<TabItem>()
                                  .Select(tab => new[] { ((string[])tab.Tag)[0], ((string[])tab.Tag)[1], ((TextEditor)tab.Content).Text });
            // The query is lazy, so each editor's text is read while Export enumerates it.
            CodeGenerator.Export(folderDialog.SelectedPath, fileNameFix.Params[0], fileNameFix.Params[1], codes);
            ShowErrorWindow("成功导出！");
        }

        private void BtnCreateSp_Click(object sender, RoutedEventArgs e)
        {
            var tables = GetChecked(PanelTables);
            if (tables.Count == 0)
            {
                ShowErrorWindow("请至少选择一个数据表。");
                return;
            }
            foreach (var table in tables)
            {
                var columns = GetColumns(table);
                if (columns == null)
                {
                    continue;
                }
                // The script is generated afresh from the database, so edits made in a result tab
                // are not used here.
                var script = CodeGenerator.Generate(ProgramEnum.EnumGenerateType.MsSqlsp.ToString(), table, columns);
                // GO is a client-side separator, not T-SQL, so each batch is run on its own.
                // CREATE PROCEDURE must also be the first statement of its batch.
                foreach (var batch in CodeGenerator.SplitBatches(script))
                {
                    string errMsg;
                    SqlUtility.ExecuteNonQuery(Program.Connstr, batch, out errMsg);
                    if (!string.IsNullOrEmpty(errMsg))
                    {
                        ShowErrorWindow(errMsg);
                        // Stops at the first failing batch. Batches and tables already run stay
                        // applied, and later tables are not run.
                        return;
                    }
                }
            }
            ShowErrorWindow("成功生成存储过程！");
        }

        private void BtnModelAdmin_Click(object sender, RoutedEventArgs e)
        {
            new ModelAdmin().ShowDialog();
            //模板可能已经添加、改名或删除
            PanelTypes.Children.Clear();
            // The panel is cleared first so InitTypes does not add the buttons twice, which also
            // drops the current kind selection.
            InitTypes();
        }

        private void BtnHelp_Click(object sender, RoutedEventArgs e)
        {
            new Help().ShowDialog();
        }

        private void BtnAbout_Click(object sender, RoutedEventArgs e)
        {
            new About().ShowDialog();
        }

        private void BtnReturn_Click(object sender, RoutedEventArgs e)
        {
            // Opens a fresh MainWindow before closing this one.
            new MainWindow().Show();
            Close();
        }
    }
}
