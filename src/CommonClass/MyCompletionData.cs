/*
 * Supplies one AvalonEdit code-completion entry for a fixed string. The list shows Text as its
 * content, with no icon and priority 0, and choosing the entry replaces the completion segment in
 * the document with Text.
 */
using System.Windows.Media;
using ICSharpCode.AvalonEdit.CodeCompletion;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;

namespace MyGenerator.CommonClass
{
    public class MyCompletionData: ICompletionData
    {
        public MyCompletionData(string text)
        {
            Text = text;
        }
        public ImageSource Image
        {
            get { return null; }
        }

        public string Text { get; private set; }

        public object Content
        {
            get { return Text; }
        }

        public object Description
        {
            // For Text "Id" the description reads "Parameters Id".
            get { return "Parameters " + Text; }
        }

        public double Priority
        {
            get { return 0; }
        }

        public void Complete(TextArea textArea, ISegment completionSegment,
                             System.EventArgs insertionRequestEventArgs)
        {
            textArea.Document.Replace(completionSegment, Text);
        }
    }
}
