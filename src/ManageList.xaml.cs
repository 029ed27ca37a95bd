/*
 * Edits a list stored as XML. Program.GetListDt supplies a DataTable that the grid edits in place
 * through its DefaultView, and Save writes that same table back with Program.SaveDt.
 */
using System.Data;
using System.Windows;
using System.Windows.Controls;
using MyGenerator.CommonClass;

namespace MyGenerator
{
    /// <summary>
    /// 编辑服务器列表（ServerList.xml）或数据类型映射（Config.xml）
    /// </summary>
    public partial class ManageList
    {
        private readonly string _xmlName;
        private readonly DataTable _dt;

        public ManageList(string xmlName, string tableName)
        {
            InitializeComponent();
            WindowStoryboard();
            SetBackground("/img/processBg.png");
            _xmlName = xmlName;
            _dt = Program.GetListDt(xmlName, tableName);
            DgList.ItemsSource = _dt.DefaultView;
        }

        private void BtnSave_Click(object sender, RoutedEventArgs e)
        {
            // Commits the row still being edited so that its changes reach the DataTable before it
            // is saved.
            DgList.CommitEdit(DataGridEditingUnit.Row, true);
            Program.SaveDt(_xmlName, _dt);
            ShowErrorWindow("成功保存！");
        }
    }
}
