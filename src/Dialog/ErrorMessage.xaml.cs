/*
 * A message dialog. The constructor loads the XAML, starts the BaseDialog animation and default
 * background, then shows the text, and OK closes the window. BtnOK_Click is virtual so Confirm can
 * record the choice first.
 */
using System.Windows;
using MyGenerator.CommonClass;

namespace MyGenerator.Dialog
{
    /// <summary>
    /// ErrorMessage.xaml 的交互逻辑：显示信息，确定后关闭
    /// </summary>
    public partial class ErrorMessage : BaseDialog
    {
        public ErrorMessage(string message)
        {
            InitializeComponent();
            WindowStoryboard();//设置窗体动作
            SetBackground("/img/processBg.png");//设置皮肤 默认自带图片
            TbMessage.Text = message;
        }

        protected virtual void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
