/*
 * Prompts for one or two text values, with labels set by ParamTypes. After the dialog closes, the
 * caller reads Params.
 */
using System.Windows;
using MyGenerator.CommonClass;

namespace MyGenerator.Dialog
{
    /// <summary>
    /// GetParms.xaml 的交互逻辑
    /// </summary>
    public partial class GetParms : BaseDialog
    {
        public enum ParamTypes
        {
            NewFile,
            NewName,
            FileNameFix
        }
        /// <summary>
        /// Index 0 holds the trimmed first value, or "" after Cancel. Index 1 holds the second
        /// value, and stays null while that box is blank.
        /// </summary>
        public string[] Params = new string[2];
        public GetParms(ParamTypes paramsType)
        {
            InitializeComponent();
            WindowStoryboard();//设置窗体动作
            SetBackground("/img/processBg.png");//设置皮肤 默认自带图片

            if (paramsType.Equals(ParamTypes.NewFile))
            {
                TbParm1.Text = "自定义模板名";
            }
            else if (paramsType.Equals(ParamTypes.NewName))
            {
                TbParm1.Text = "新模板名";
            }
            else if (paramsType.Equals(ParamTypes.FileNameFix))
            {
                TbParm2.Visibility = Visibility.Visible;
                TxtParam2.Visibility = Visibility.Visible;
                TbParm1.Text = "前后缀名 用'|'分割";
                TbParm2.Text = "扩展名";
            }
            TxtParam1.Focus();
        }
        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            Params[0] = TxtParam1.Text.Trim();
            if (!string.IsNullOrEmpty(TxtParam2.Text.Trim()))
            {
                // Leading dots are removed, so ".cs" becomes "cs".
                Params[1] = TxtParam2.Text.TrimStart('.');
            }
            Close();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            // An empty Params[0] is how a cancelled dialog is recognised. Params[1] is left as it
            // was.
            Params[0] = "";
            Close();
        }
    }
}
