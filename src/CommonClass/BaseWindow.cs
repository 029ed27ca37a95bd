/*
 * Base class for the main windows. WindowStoryboard fades the window in and applies the shared
 * font settings. SetBackground stretches a resource image over the background, and ShowErrorWindow
 * opens a modal message dialog.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using MyGenerator.Dialog;

namespace MyGenerator.CommonClass
{
    public class BaseWindow : Window
    {
        public void WindowStoryboard()
        {
            var beginStoryboard = new Storyboard();
            // A fresh GUID key lets each call add its own resource entry without clashing with an
            // earlier one.
            Resources.Add(Guid.NewGuid().ToString(), beginStoryboard);
            var myDoubleAnimation = new DoubleAnimation();
            Storyboard.SetTarget(myDoubleAnimation, this);
            Storyboard.SetTargetProperty(myDoubleAnimation, new PropertyPath("Opacity"));
            // Opacity rises from half to full over the one-second storyboard.
            myDoubleAnimation.From = 0.5;
            myDoubleAnimation.To = 1.0;
            beginStoryboard.Duration = new Duration(TimeSpan.FromSeconds(1));
            beginStoryboard.Children.Add(myDoubleAnimation);
            beginStoryboard.Begin();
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

        /// <summary>
        /// ShowDialog blocks until the dialog closes, so the caller continues only after the
        /// message is dismissed.
        /// </summary>
        public void ShowErrorWindow(string errMsg)
        {
            var errorMessage = new ErrorMessage(errMsg);
            errorMessage.ShowDialog();
        }
    }
}
