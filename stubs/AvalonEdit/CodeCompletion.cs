// 替身：代替 AvalonEdit 的代码补全窗口（ICSharpCode.AvalonEdit.CodeCompletion）。
// 窗口列出 CompletionData；选中的项（默认是以打开窗口后键入的文字开头的第一项）双击或 RequestInsertion 时，
// 替换打开窗口后键入的文字。只含 src 调用的成员。
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;

namespace ICSharpCode.AvalonEdit.CodeCompletion
{
    public interface ICompletionData
    {
        string Text { get; }
        object Content { get; }
        void Complete(TextArea textArea, ISegment completionSegment, EventArgs insertionRequestEventArgs);
    }

    public class CompletionList : ListBox
    {
        private readonly CompletionWindow window;

        internal CompletionList(CompletionWindow window)
        {
            this.window = window;
            CompletionData = new ObservableCollection<ICompletionData>();
            ItemsSource = CompletionData;
            DisplayMemberPath = "Content";
            // Only double-click inserts in this stub, whereas AvalonEdit's completion list also
            // inserts on Enter or Tab.
            MouseDoubleClick += (sender, e) => RequestInsertion(e);
        }

        public ObservableCollection<ICompletionData> CompletionData { get; private set; }

        /// <summary>
        /// 插入选中的项并关闭窗口；没有选中项时只关闭窗口
        /// </summary>
        public void RequestInsertion(EventArgs e)
        {
            var item = SelectedItem as ICompletionData;
            if (item != null)
            {
                window.Complete(item, e);
            }
            window.Close();
        }
    }

    public class CompletionWindow : Window
    {
        private readonly TextArea textArea;
        private readonly int startOffset;

        public CompletionWindow(TextArea textArea)
        {
            this.textArea = textArea;
            startOffset = textArea.Editor.CaretIndex;
            CompletionList = new CompletionList(this);
            Content = CompletionList;
            WindowStyle = WindowStyle.ToolWindow;
            ShowActivated = false;
            ShowInTaskbar = false;
            SizeToContent = SizeToContent.Height;
            Owner = GetWindow(textArea.Editor);
            var caret = textArea.Editor.GetRectFromCharacterIndex(startOffset);
            if (!caret.IsEmpty)
            {
                var point = textArea.Editor.PointToScreen(caret.BottomLeft);
                Left = point.X;
                Top = point.Y;
            }
            Loaded += (sender, e) => SelectTyped(null, null);
            textArea.TextEntered += SelectTyped;
            Closed += (sender, e) => textArea.TextEntered -= SelectTyped;
        }

        public CompletionList CompletionList { get; private set; }

        private string Typed()
        {
            var caret = textArea.Editor.CaretIndex;
            return caret < startOffset ? "" : textArea.Editor.Text.Substring(startOffset, caret - startOffset);
        }

        /// <summary>
        /// Only moves the selection to the first match. AvalonEdit also filters the list down to
        /// the matching items as text is typed.
        /// </summary>
        private void SelectTyped(object sender, TextCompositionEventArgs e)
        {
            var typed = Typed();
            CompletionList.SelectedItem = CompletionList.CompletionData
                .FirstOrDefault(d => d.Text.StartsWith(typed, StringComparison.OrdinalIgnoreCase));
        }

        internal void Complete(ICompletionData item, EventArgs e)
        {
            item.Complete(textArea, new Segment { Offset = startOffset, Length = Typed().Length }, e);
            textArea.Editor.Focus();
        }

        private class Segment : ISegment
        {
            public int Offset { get; set; }
            public int Length { get; set; }
        }
    }
}
