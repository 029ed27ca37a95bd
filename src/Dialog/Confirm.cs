/*
 * A yes/no dialog built on ErrorMessage. It retitles the window, shows the cancel button, and sets
 * IsOK just before the base handler closes on OK. IsOK stays false for any other way of closing.
 */
using System.Windows;

namespace MyGenerator.Dialog
{
    /// <summary>
    /// 确认窗口：ErrorMessage 加上取消按钮，IsOK 为是否点了确定
    /// </summary>
    public class Confirm : ErrorMessage
    {
        public bool IsOK { get; private set; }

        public Confirm(string message) : base(message)
        {
            Title = "确认";
            BtnCancel.Visibility = Visibility.Visible;
        }

        protected override void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            IsOK = true;
            base.BtnOK_Click(sender, e);
        }
    }
}
