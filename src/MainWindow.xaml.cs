/*
 * Start screen for connecting to SQL Server. The user picks "(local)" or an alias loaded from
 * ServerList.xml, enters a login and lists that server's databases; the alias resolves to its
 * Address row in BindDb and DoContinue. DoContinue stores the namespace, server, database and
 * connection string in Program's static members, opens Process and closes this window. The
 * constructor also starts an update check whose error handler prompts at most once.
 */
using System;
using System.Data;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using FSLib.App.SimpleUpdater;
using MyGenerator.CommonClass;
using WinForm = System.Windows.Forms;

namespace MyGenerator
{
    public partial class MainWindow
    {
        /// <summary>
        /// This is static, so the setting lasts beyond this window. It is set after the first
        /// update-failure prompt so later Error events stay silent.
        /// </summary>
        public static bool IsCheckVersion;

        /// <summary>
        /// Rows carry Alias, Address, Id and Pwd columns. The value is null when the server list
        /// yields nothing, and then only "(local)" is offered.
        /// </summary>
        public DataTable ServerDt { get; set; }

        public MainWindow()
        {
            InitializeComponent();
            InitWindow();
            WindowStoryboard();
            SetBackground("/img/mainBg.png");
            var updater = Updater.Instance;
            // The handler is attached before the check starts, so a failing check reaches it.
            updater.Error += updater_Error;
            Updater.CheckUpdateSimple();
            var asmCurrent = Assembly.GetEntryAssembly();
            lblVersion.Text = string.Format("Ver {0}", asmCurrent.GetName().Version);
        }

        private void btnServerEdit_Click(object sender, RoutedEventArgs e)
        {
            var listEdit = new ManageList("ServerList", "server");
            listEdit.ShowDialog();
            // Reloading after the edit also resets the server choice to "(local)" and clears the
            // login and database list.
            InitControl();
        }

        private void btnDataTypeEdit_Click(object sender, RoutedEventArgs e)
        {
            var listEdit = new ManageList("Config", "type");
            listEdit.ShowDialog();
        }

        private void btnDbList_Click(object sender, RoutedEventArgs e)
        {
            if (IsValid())
            {
                BindDb();
            }
        }

        /// <summary>
        /// Clearing the database list forces a fresh lookup for the newly chosen server before
        /// Continue works.
        /// </summary>
        private void cmbDbServer_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            cmbDBlist.Items.Clear();
            var cb = sender as ComboBox;
            SetLoginInfo(cb);
        }

        private void btnContinue_Click(object sender, RoutedEventArgs e)
        {
            // A database from BindDb and a valid login are both required before the namespace is
            // checked.
            if (cmbDBlist.SelectedItem != null && IsValid())
            {
                if (string.IsNullOrEmpty(txtNameSpace.Text))
                {
                    ShowErrorWindow("请输入命名空间/项目名。");
                    return;
                }
                DoContinue();
            }
            else
            {
                ShowErrorWindow("请先选择一个数据库。");
            }
        }

        private void InitWindow()
        {
            InitControl();
        }

        private void InitControl()
        {
            ServerDt = Program.GetDt("ServerList.xml", "server");
            cmbDbServer.Items.Clear();
            // "(local)" always sits at index 0, followed by each alias in row order.
            cmbDbServer.Items.Add("(local)");
            if (ServerDt != null)
            {
                foreach (DataRow row in ServerDt.Rows)
                {
                    cmbDbServer.Items.Add(row["Alias"]);
                }
            }
            cmbDbServer.SelectedIndex = 0;
            // GetDbList treats this default login as the request for Windows authentication.
            txtName.Text = System.Environment.MachineName + "\\" + System.Environment.UserName;
            txtPwd.Password = "";
            cmbDBlist.Items.Clear();
        }

        /// <summary>
        /// Resolves the selected alias to its Address; with no match, the combo box text itself is
        /// the data source. An error message from the query takes precedence, and an empty result
        /// reports that the server has no databases.
        /// </summary>
        private void BindDb()
        {
            string errMsg;
            var dataSource = cmbDbServer.Text;
            if (ServerDt != null)
            {
                if (cmbDbServer.SelectedItem != null)
                {
                    foreach (DataRow row in ServerDt.Rows)
                    {
                        if (row["Alias"].Equals(cmbDbServer.SelectedItem.ToString()))
                        {
                            dataSource = row["Address"].ToString();
                            break;
                        }
                    }
                }
            }
            var dt = GetDbList(dataSource, "Master", txtName.Text, txtPwd.Password, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                ShowErrorWindow(errMsg);
                return;
            }
            if (dt != null && dt.Rows.Count > 0)
            {
                cmbDBlist.Items.Clear();
                for (var i = 0; i < dt.Rows.Count; i++)
                {
                    cmbDBlist.Items.Add(dt.Rows[i][0]);
                }
                cmbDBlist.SelectedIndex = 0;
            }
            else
            {
                ShowErrorWindow(string.Format("不存在数据库于服务器: {0}。", cmbDbServer.SelectedValue));
            }
        }

        private DataTable GetDbList(string dataSource, string initialCatalog, string uid, string pwd, out string errMsg)
        {
            string connstr;
            if (txtName.Text.Equals(System.Environment.MachineName + "\\" + System.Environment.UserName))
            {
                connstr = string.Format("Data Source={0};Initial Catalog={1};Trusted_Connection=SSPI", dataSource, "Master");
            }
            else
            {
                connstr = string.Format("Data Source={0};Initial Catalog={1};Persist Security Info=True;User ID={2};Password={3}", dataSource, initialCatalog, uid, pwd);
            }
            return SqlUtility.GetDataTable(connstr, "Select Name From Master..sysdatabases order by Name", out errMsg);
        }

        /// <summary>
        /// Mirrors the server choice into the login fields. "(local)" restores the Windows login
        /// with an empty password, and an alias copies Id and Pwd from its row. Typed "(local)"
        /// text with no selection also gets the Windows login. The loop has no break, so with
        /// duplicate aliases the last match wins.
        /// </summary>
        private void SetLoginInfo(ComboBox cb)
        {
            if (cb != null)
            {
                if (cb.SelectedItem != null && cb.SelectedItem.Equals("(local)"))
                {
                    txtName.Text = System.Environment.MachineName + "\\" + System.Environment.UserName;
                    txtPwd.Password = "";
                }
                else if (cb.SelectedItem != null && ServerDt != null)
                {
                    foreach (DataRow row in ServerDt.Rows)
                    {
                        if (row["Alias"].Equals(cb.SelectedItem))
                        {
                            txtName.Text = row["Id"].ToString();
                            txtPwd.Password = row["Pwd"].ToString();
                        }
                    }
                }
                else if (cb.Text.Equals("(local)"))
                {
                    txtName.Text = System.Environment.MachineName + "\\" + System.Environment.UserName;
                    txtPwd.Password = "";
                }
            }
        }

        /// <summary>
        /// Publishes the user's choices through Program's static members. "(local)" always gets a
        /// trusted connection; any other server gets a SQL login built from the login fields.
        /// </summary>
        private void DoContinue()
        {
            Program.NameSpace = txtNameSpace.Text.Trim();
            if (cmbDbServer.SelectedItem != null && (cmbDbServer.SelectedItem.Equals("(local)") || cmbDbServer.Text.Equals("(local)")))
            {
                Program.Connstr = string.Format("Data Source={0}; Initial Catalog={1}; Trusted_Connection = SSPI", "(local)", cmbDBlist.SelectedItem);
                Program.SelectedDbServer = "(local)";
                Program.SelectedDb = cmbDBlist.SelectedItem.ToString();
            }
            else
            {
                // The else pairs with this if. With no selected item, the typed text is the
                // server; with a selected alias, its Address is used. If no row matches,
                // SelectedDbServer keeps its previous value.
                if (cmbDbServer.SelectedItem != null)
                    foreach (DataRow row in ServerDt.Rows)
                    {
                        if (row["Alias"].Equals(cmbDbServer.SelectedItem.ToString()))
                        {
                            Program.SelectedDbServer = row["Address"].ToString();
                            break;
                        }
                    }
                else
                {
                    Program.SelectedDbServer = cmbDbServer.Text;
                }
                Program.SelectedDb = cmbDBlist.SelectedItem.ToString();
                Program.Connstr = string.Format("Data Source={0};Initial Catalog={1};Persist Security Info=True;User ID={2};Password={3}", Program.SelectedDbServer, Program.SelectedDb, txtName.Text, txtPwd.Password);
            }
            var process = new Process();
            process.Show();
            Close();
        }

        /// <summary>
        /// A login and a server, selected or typed, are required. A password is required unless the
        /// combo text is "(local)" and the selection is empty or also "(local)"; for example,
        /// choosing an alias always requires one.
        /// </summary>
        private bool IsValid()
        {
            if (string.IsNullOrEmpty(txtName.Text) || (cmbDbServer.SelectedItem == null && string.IsNullOrEmpty(cmbDbServer.Text)))
            {
                ShowErrorWindow("请输入数据库服务器和登录名。");
                return false;
            }
            if ((cmbDbServer.SelectedItem != null && !cmbDbServer.SelectedItem.Equals("(local)")) || !cmbDbServer.Text.Equals("(local)"))
            {
                if (string.IsNullOrEmpty(txtPwd.Password))
                {
                    ShowErrorWindow("请输入登录密码。");
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Runs on each updater error, but only the first one prompts the user. OK opens the
        /// download package through the shell, and either answer sets IsCheckVersion.
        /// </summary>
        private static void updater_Error(object sender, EventArgs e)
        {
            if (!IsCheckVersion)
            {
                const string content = "自动更新失败，请点击确定后手动下载更新包。";
                const string title = "更新提示";
                var rs = WinForm.MessageBox.Show(content, title, WinForm.MessageBoxButtons.OKCancel, WinForm.MessageBoxIcon.Question);
                if (rs == WinForm.DialogResult.OK)
                {
                    System.Diagnostics.Process.Start("http://updates.example/temp/mygenerator/mygenerator.zip");
                }
                IsCheckVersion = true;
            }
        }
    }
}
