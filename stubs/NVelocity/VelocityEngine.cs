// 替身：代替 NVelocity（NuGet 此处不提供）。一个小的 Velocity 模板引擎，只含生成代码调用的成员：
// VelocityEngine.Init / Evaluate、VelocityContext.Put、IContext。它做的是真正的合并：
// $name、${name}、$!name；$name.Property（可连写，用反射读取）；#set($x = 值)；
// #if / #elseif / #else / #end（==、!=、&&、||、! 以及值的真假）；#foreach($x in $list) … #end；## 注释。
// 没有值的引用按原样输出，与 Velocity 相同；只有指令（或注释）的一行连同换行一起去掉。
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using NVelocity.Context;
using NVelocity.Runtime;

namespace NVelocity.Context
{
    public interface IContext
    {
        object Put(string key, object value);
        object Get(string key);
    }
}

namespace NVelocity
{
    public class VelocityContext : IContext
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public object Put(string key, object value)
        {
            var old = Get(key);
            values[key] = value;
            return old;
        }

        public object Get(string key)
        {
            object value;
            values.TryGetValue(key, out value);
            return value;
        }
    }
}

namespace NVelocity.App
{
    public class VelocityEngine
    {
        /// <summary>
        /// Empty in this stub, whereas NVelocity's Init sets up its runtime configuration.
        /// </summary>
        public void Init()
        {
        }

        /// <summary>
        /// 用 context 中的值合并模板 template，结果写入 writer
        /// </summary>
        public bool Evaluate(IContext context, TextWriter writer, string logTag, string template)
        {
            // Ignores logTag and always returns true. A directive it cannot parse, such as a stray
            // #end, is kept as text, and an unclosed #if is left open without error, whereas
            // NVelocity throws a ParseErrorException.
            Node.RenderAll(TemplateParser.Parse(template), context, writer);
            return true;
        }
    }
}

namespace NVelocity.Runtime
{
    internal abstract class Node
    {
        public abstract void Render(IContext context, TextWriter writer);

        public static void RenderAll(IEnumerable<Node> nodes, IContext context, TextWriter writer)
        {
            foreach (var node in nodes)
            {
                node.Render(context, writer);
            }
        }

        public static bool IsTrue(object value)
        {
            return value != null && !(value is bool && !(bool)value);
        }
    }

    internal class TextNode : Node
    {
        private readonly string text;

        public TextNode(string text)
        {
            this.text = text;
        }

        public override void Render(IContext context, TextWriter writer)
        {
            writer.Write(text);
        }
    }

    internal class ReferenceNode : Node
    {
        private readonly Reference reference;
        private readonly string raw;

        public ReferenceNode(Reference reference, string raw)
        {
            this.reference = reference;
            this.raw = raw;
        }

        public override void Render(IContext context, TextWriter writer)
        {
            var value = reference.Evaluate(context);
            if (value != null)
            {
                writer.Write(value);
            }
            else if (!reference.Silent)
            {
                writer.Write(raw);
            }
        }
    }

    internal class SetNode : Node
    {
        public string Name;
        public Func<IContext, object> Value;

        public override void Render(IContext context, TextWriter writer)
        {
            context.Put(Name, Value(context));
        }
    }

    internal class IfNode : Node
    {
        public readonly List<KeyValuePair<Func<IContext, object>, List<Node>>> Branches =
            new List<KeyValuePair<Func<IContext, object>, List<Node>>>();
        public List<Node> Else;

        public List<Node> AddBranch(Func<IContext, object> condition)
        {
            var body = new List<Node>();
            Branches.Add(new KeyValuePair<Func<IContext, object>, List<Node>>(condition, body));
            return body;
        }

        public override void Render(IContext context, TextWriter writer)
        {
            foreach (var branch in Branches)
            {
                if (IsTrue(branch.Key(context)))
                {
                    RenderAll(branch.Value, context, writer);
                    return;
                }
            }
            if (Else != null)
            {
                RenderAll(Else, context, writer);
            }
        }
    }

    internal class ForeachNode : Node
    {
        public string Name;
        public Func<IContext, object> List;
        public readonly List<Node> Body = new List<Node>();

        public override void Render(IContext context, TextWriter writer)
        {
            var list = List(context) as IEnumerable;
            if (list == null)
            {
                return;
            }
            // Only the loop variable is set here. NVelocity also supplies a loop counter,
            // $velocityCount, which stays unset in this stub.
            var old = context.Get(Name);
            foreach (var item in list)
            {
                context.Put(Name, item);
                RenderAll(Body, context, writer);
            }
            context.Put(Name, old);
        }
    }

    /// <summary>
    /// $name、$!name、${name} 及其 .Property 链
    /// </summary>
    internal class Reference
    {
        public string Name;
        public bool Silent;
        public readonly List<string> Properties = new List<string>();

        public object Evaluate(IContext context)
        {
            var value = context.Get(Name);
            foreach (var name in Properties)
            {
                if (value == null)
                {
                    return null;
                }
                var property = value.GetType().GetProperty(name,
                    BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                value = property == null ? null : property.GetValue(value, null);
            }
            return value;
        }

        /// <summary>
        /// 从 s[start] 的 '$' 读取引用；不是引用时返回 null
        /// </summary>
        public static Reference Read(string s, int start, out int end)
        {
            end = start + 1;
            var reference = new Reference();
            if (end < s.Length && s[end] == '!')
            {
                reference.Silent = true;
                end++;
            }
            var braced = end < s.Length && s[end] == '{';
            if (braced)
            {
                end++;
            }
            reference.Name = ReadIdentifier(s, ref end);
            if (reference.Name == null)
            {
                return null;
            }
            // Only property chains are read. $a.Trim() becomes a lookup of a property Trim, which
            // a string lacks, followed by the text "()", whereas NVelocity calls the method.
            while (end + 1 < s.Length && s[end] == '.' && IsIdentifierStart(s[end + 1]))
            {
                end++;
                reference.Properties.Add(ReadIdentifier(s, ref end));
            }
            if (braced)
            {
                if (end >= s.Length || s[end] != '}')
                {
                    return null;
                }
                end++;
            }
            return reference;
        }

        public static bool IsIdentifierStart(char c)
        {
            return (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || c == '_';
        }

        public static string ReadIdentifier(string s, ref int pos)
        {
            if (pos >= s.Length || !IsIdentifierStart(s[pos]))
            {
                return null;
            }
            var start = pos;
            while (pos < s.Length && (IsIdentifierStart(s[pos]) || char.IsDigit(s[pos])))
            {
                pos++;
            }
            return s.Substring(start, pos - start);
        }
    }

    internal static class TemplateParser
    {
        /// <summary>
        /// Only these six directives are handled. #macro, #parse, #include, #stop and #* *# block
        /// comments, which NVelocity has, stay as plain text here.
        /// </summary>
        private static readonly string[] Directives = { "set", "if", "elseif", "else", "end", "foreach" };

        private class Frame
        {
            public Node Block;
            public List<Node> Outer;
        }

        public static List<Node> Parse(string template)
        {
            var root = new List<Node>();
            var current = root;
            var frames = new Stack<Frame>();
            var text = new StringBuilder();
            var i = 0;
            while (i < template.Length)
            {
                int end;
                if (template[i] == '#' && i + 1 < template.Length && template[i + 1] == '#')
                {
                    end = LineEnd(template, i);
                    i = GobbleLine(template, text, i, end);
                    continue;
                }
                string name, args;
                if (template[i] == '#' && ReadDirective(template, i, out name, out args, out end))
                {
                    var apply = Prepare(name, args, frames);
                    if (apply != null)
                    {
                        i = GobbleLine(template, text, i, end);
                        Flush(text, current);
                        current = apply(current);
                        continue;
                    }
                }
                // There is no backslash escape: \$x prints a backslash followed by the value,
                // whereas Velocity prints $x literally.
                if (template[i] == '$')
                {
                    var reference = Reference.Read(template, i, out end);
                    if (reference != null)
                    {
                        Flush(text, current);
                        current.Add(new ReferenceNode(reference, template.Substring(i, end - i)));
                        i = end;
                        continue;
                    }
                }
                text.Append(template[i]);
                i++;
            }
            Flush(text, current);
            return root;
        }

        private static void Flush(StringBuilder text, List<Node> current)
        {
            if (text.Length > 0)
            {
                current.Add(new TextNode(text.ToString()));
                text.Length = 0;
            }
        }

        /// <summary>
        /// 读取 s[start] 处的指令名和括号中的参数；不是指令时返回 false
        /// </summary>
        private static bool ReadDirective(string s, int start, out string name, out string args, out int end)
        {
            end = start + 1;
            args = null;
            name = Reference.ReadIdentifier(s, ref end);
            if (Array.IndexOf(Directives, name) < 0)
            {
                return false;
            }
            if (name == "else" || name == "end")
            {
                return true;
            }
            var open = end;
            while (open < s.Length && (s[open] == ' ' || s[open] == '\t'))
            {
                open++;
            }
            if (open >= s.Length || s[open] != '(')
            {
                return false;
            }
            var depth = 0;
            for (var pos = open; pos < s.Length; pos++)
            {
                if (s[pos] == '"' || s[pos] == '\'')
                {
                    pos = s.IndexOf(s[pos], pos + 1);
                    if (pos < 0)
                    {
                        return false;
                    }
                }
                else if (s[pos] == '(')
                {
                    depth++;
                }
                else if (s[pos] == ')' && --depth == 0)
                {
                    args = s.Substring(open + 1, pos - open - 1);
                    end = pos + 1;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 检查指令并解析其参数；可用时返回执行它的函数（参数为当前节点列表，返回此后的节点列表），否则返回 null
        /// </summary>
        private static Func<List<Node>, List<Node>> Prepare(string name, string args, Stack<Frame> frames)
        {
            var top = frames.Count > 0 ? frames.Peek() : null;
            var openIf = top == null ? null : top.Block as IfNode;
            try
            {
                switch (name)
                {
                    case "set":
                        var set = ExpressionParser.ParseSet(args);
                        return current =>
                        {
                            current.Add(set);
                            return current;
                        };
                    case "if":
                        var condition = ExpressionParser.Parse(args);
                        return current =>
                        {
                            var node = new IfNode();
                            current.Add(node);
                            frames.Push(new Frame { Block = node, Outer = current });
                            return node.AddBranch(condition);
                        };
                    case "elseif":
                        if (openIf == null || openIf.Else != null)
                        {
                            return null;
                        }
                        var elseCondition = ExpressionParser.Parse(args);
                        return current => openIf.AddBranch(elseCondition);
                    case "else":
                        if (openIf == null || openIf.Else != null)
                        {
                            return null;
                        }
                        return current => openIf.Else = new List<Node>();
                    case "foreach":
                        var loop = ExpressionParser.ParseForeach(args);
                        return current =>
                        {
                            current.Add(loop);
                            frames.Push(new Frame { Block = loop, Outer = current });
                            return loop.Body;
                        };
                    default:
                        if (top == null)
                        {
                            return null;
                        }
                        return current => frames.Pop().Outer;
                }
            }
            catch (FormatException)
            {
                return null;
            }
        }

        private static int LineEnd(string template, int pos)
        {
            var end = template.IndexOf('\n', pos);
            return end < 0 ? template.Length : end;
        }

        private static bool IsBlank(string s, int start, int end)
        {
            for (var i = start; i < end; i++)
            {
                if (s[i] != ' ' && s[i] != '\t' && s[i] != '\r')
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 一行只有 [start, end) 的指令或注释时，去掉该行前面的空白（已在 text 中）并越过换行；否则返回 end
        /// </summary>
        private static int GobbleLine(string template, StringBuilder text, int start, int end)
        {
            var lineStart = start == 0 ? 0 : template.LastIndexOf('\n', start - 1) + 1;
            var lineEnd = LineEnd(template, end);
            if (!IsBlank(template, lineStart, start) || !IsBlank(template, end, lineEnd))
            {
                return end;
            }
            text.Length -= start - lineStart;
            return lineEnd < template.Length ? lineEnd + 1 : lineEnd;
        }
    }

    /// <summary>
    /// #if、#elseif、#set、#foreach 括号中的表达式
    /// </summary>
    internal class ExpressionParser
    {
        private readonly string s;
        private int pos;

        private ExpressionParser(string s)
        {
            this.s = s;
        }

        public static Func<IContext, object> Parse(string s)
        {
            var parser = new ExpressionParser(s);
            return parser.Rest();
        }

        /// <summary>
        /// $x = 表达式
        /// </summary>
        public static SetNode ParseSet(string s)
        {
            var parser = new ExpressionParser(s);
            var name = parser.Variable();
            parser.Expect("=");
            return new SetNode { Name = name, Value = parser.Rest() };
        }

        /// <summary>
        /// $x in 表达式
        /// </summary>
        public static ForeachNode ParseForeach(string s)
        {
            var parser = new ExpressionParser(s);
            var name = parser.Variable();
            parser.Expect("in");
            return new ForeachNode { Name = name, List = parser.Rest() };
        }

        private Func<IContext, object> Rest()
        {
            var expression = Or();
            Skip();
            if (pos != s.Length)
            {
                throw new FormatException(s);
            }
            return expression;
        }

        private string Variable()
        {
            Expect("$");
            var name = Reference.ReadIdentifier(s, ref pos);
            if (name == null)
            {
                throw new FormatException(s);
            }
            return name;
        }

        private void Skip()
        {
            while (pos < s.Length && char.IsWhiteSpace(s[pos]))
            {
                pos++;
            }
        }

        private bool Take(string token)
        {
            Skip();
            if (string.CompareOrdinal(s, pos, token, 0, token.Length) != 0)
            {
                return false;
            }
            pos += token.Length;
            return true;
        }

        private void Expect(string token)
        {
            if (!Take(token))
            {
                throw new FormatException(s);
            }
        }

        /// <summary>
        /// Only ||, &amp;&amp;, !, == and != are parsed. The arithmetic, the &lt;, &gt;, &lt;= and
        /// &gt;= comparisons, word forms such as and or eq, and [..] lists and ranges that
        /// NVelocity accepts all raise FormatException, so the directive stays as text.
        /// </summary>
        private Func<IContext, object> Or()
        {
            var left = And();
            while (Take("||"))
            {
                var first = left;
                var second = And();
                left = c => Node.IsTrue(first(c)) || Node.IsTrue(second(c));
            }
            return left;
        }

        private Func<IContext, object> And()
        {
            var left = Not();
            while (Take("&&"))
            {
                var first = left;
                var second = Not();
                left = c => Node.IsTrue(first(c)) && Node.IsTrue(second(c));
            }
            return left;
        }

        private Func<IContext, object> Not()
        {
            if (Take("!"))
            {
                var operand = Not();
                return c => !Node.IsTrue(operand(c));
            }
            var left = Primary();
            if (Take("=="))
            {
                var right = Primary();
                return c => AreEqual(left(c), right(c));
            }
            if (Take("!="))
            {
                var right = Primary();
                return c => !AreEqual(left(c), right(c));
            }
            return left;
        }

        private Func<IContext, object> Primary()
        {
            Skip();
            if (pos >= s.Length)
            {
                throw new FormatException(s);
            }
            var ch = s[pos];
            if (ch == '(')
            {
                pos++;
                var inner = Or();
                Expect(")");
                return inner;
            }
            if (ch == '"' || ch == '\'')
            {
                var close = s.IndexOf(ch, pos + 1);
                if (close < 0)
                {
                    throw new FormatException(s);
                }
                var text = s.Substring(pos + 1, close - pos - 1);
                pos = close + 1;
                if (ch == '\'')
                {
                    return c => text;
                }
                // 双引号中的字符串像模板一样合并
                var nodes = TemplateParser.Parse(text);
                return c =>
                {
                    var writer = new StringWriter();
                    Node.RenderAll(nodes, c, writer);
                    return writer.ToString();
                };
            }
            if (ch == '$')
            {
                int end;
                var reference = Reference.Read(s, pos, out end);
                if (reference == null)
                {
                    throw new FormatException(s);
                }
                pos = end;
                return reference.Evaluate;
            }
            var start = pos;
            if (ch == '-')
            {
                pos++;
            }
            while (pos < s.Length && char.IsDigit(s[pos]))
            {
                pos++;
            }
            int number;
            if (int.TryParse(s.Substring(start, pos - start), out number))
            {
                object boxed = number;
                return c => boxed;
            }
            pos = start;
            var word = Reference.ReadIdentifier(s, ref pos);
            if (word == "true" || word == "false")
            {
                object value = word == "true";
                return c => value;
            }
            throw new FormatException(s);
        }

        private static bool AreEqual(object a, object b)
        {
            if (a == null || b == null)
            {
                return a == b;
            }
            if (IsNumber(a) && IsNumber(b))
            {
                return Convert.ToDecimal(a) == Convert.ToDecimal(b);
            }
            return a.ToString() == b.ToString();
        }

        private static bool IsNumber(object value)
        {
            var code = Type.GetTypeCode(value.GetType());
            return code >= TypeCode.SByte && code <= TypeCode.Decimal;
        }
    }
}
