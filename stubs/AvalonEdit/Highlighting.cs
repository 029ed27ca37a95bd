// 替身：代替 AvalonEdit 的语法着色与折叠（ICSharpCode.AvalonEdit.Highlighting、Folding）及其示例类
// AvalonEdit.Sample.BraceFoldingStrategy。替身编辑器不绘制着色与折叠，所以这里没有任何定义，也不折叠。
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;
using ICSharpCode.AvalonEdit.Folding;

namespace ICSharpCode.AvalonEdit.Highlighting
{
    public interface IHighlightingDefinition
    {
    }

    public class HighlightingManager
    {
        private static readonly HighlightingManager instance = new HighlightingManager();

        public static HighlightingManager Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// 替身没有注册任何着色定义，所以像 AvalonEdit 对未知扩展名那样返回 null
        /// </summary>
        public IHighlightingDefinition GetDefinitionByExtension(string extension)
        {
            // AvalonEdit returns built-in definitions for known extensions such as .cs, but here
            // every extension gives null.
            return null;
        }
    }
}

namespace ICSharpCode.AvalonEdit.Folding
{
    public class FoldingManager
    {
        public static FoldingManager Install(TextArea textArea)
        {
            return new FoldingManager();
        }
    }
}

namespace AvalonEdit.Sample
{
    public class BraceFoldingStrategy
    {
        public void UpdateFoldings(FoldingManager manager, TextDocument document)
        {
        }
    }
}
