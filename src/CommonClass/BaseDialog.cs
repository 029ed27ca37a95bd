/*
 * Dialog base class. WindowStoryboard here only sets a 13-point font and a dark olive green
 * foreground. SetBackground stretches an application resource image over the window.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace MyGenerator.CommonClass
{
    public class BaseDialog : Window
    {
        public void WindowStoryboard()
        {
            FontSize = 13;
            Foreground = Brushes.DarkOliveGreen;
        }

        public void SetBackground(string imgUrl)
        {
            var imageBrush = new ImageBrush
            {
                ImageSource = new BitmapImage(new Uri(string.Format("pack://application:,,,{0}", imgUrl))),
                Stretch = Stretch.Fill
            };
            Background = imageBrush;
        }
    }
}
