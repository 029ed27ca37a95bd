// 替身：代替 AvalonEdit（ICSharpCode.AvalonEdit，NuGet 此处不提供）的编辑器部分。
// 一个建立在 WPF TextBox 上的普通编辑器：键入的文字触发 TextArea 的 TextEntering 与 TextEntered 事件，
// 没有语法着色、行号和折叠的绘制。只含 src 调用的成员。
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;
using ICSharpCode.AvalonEdit.Highlighting;

namespace ICSharpCode.AvalonEdit
{
    public class TextEditor : TextBox
    {
        public TextEditor()
        {
            AcceptsReturn = true;
            AcceptsTab = true;
            HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            Document = new TextDocument(this);
            TextArea = new TextArea(this);
            PreviewTextInput += (sender, e) => TextArea.RaiseTextEntering(e);
            // TextBox 自己处理了 TextInput，所以也接收已处理的事件：此时文字已经插入
            AddHandler(TextInputEvent, new TextCompositionEventHandler((sender, e) => TextArea.RaiseTextEntered(e)), true);
        }

        public TextArea TextArea { get; private set; }

        public TextDocument Document { get; private set; }

        /// <summary>
        /// Stored but never applied, so text stays uncoloured, whereas AvalonEdit highlights with
        /// this definition.
        /// </summary>
        public IHighlightingDefinition SyntaxHighlighting { get; set; }

        /// <summary>
        /// Stored only, so no line-number margin is drawn, unlike AvalonEdit.
        /// </summary>
        public bool ShowLineNumbers { get; set; }

        public Encoding Encoding { get; set; }

        public bool WordWrap
        {
            get { return TextWrapping == TextWrapping.Wrap; }
            set { TextWrapping = value ? TextWrapping.Wrap : TextWrapping.NoWrap; }
        }
    }
}

namespace ICSharpCode.AvalonEdit.Editing
{
    public class TextArea
    {
        internal TextArea(TextEditor editor)
        {
            Editor = editor;
        }

        internal TextEditor Editor { get; private set; }

        public TextDocument Document
        {
            get { return Editor.Document; }
        }

        public event TextCompositionEventHandler TextEntering;

        public event TextCompositionEventHandler TextEntered;

        internal void RaiseTextEntering(TextCompositionEventArgs e)
        {
            if (TextEntering != null) TextEntering(this, e);
        }

        internal void RaiseTextEntered(TextCompositionEventArgs e)
        {
            if (TextEntered != null) TextEntered(this, e);
        }
    }
}

namespace ICSharpCode.AvalonEdit.Document
{
    public interface ISegment
    {
        int Offset { get; }
        int Length { get; }
    }

    public class TextDocument
    {
        private readonly TextBox textBox;

        internal TextDocument(TextBox textBox)
        {
            this.textBox = textBox;
        }

        /// <summary>
        /// 用 text 替换 segment 所指的文字，光标移到替换后的文字之后
        /// </summary>
        public void Replace(ISegment segment, string text)
        {
            textBox.Select(segment.Offset, segment.Length);
            textBox.SelectedText = text;
            textBox.CaretIndex = segment.Offset + text.Length;
        }
    }
}
