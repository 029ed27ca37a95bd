/*
 * Wraps System.IO.File reads, writes and deletes with the encoding fixed to UTF-8. Exceptions from
 * File pass through unchanged.
 */
using System.IO;
using System.Text;

namespace MyGenerator.CommonClass
{
    public class IOUtility
    {
        /// <summary>
        /// 读取UTF-8文本文件
        /// </summary>
        public static string ReadFile(string path)
        {
            return File.ReadAllText(path, Encoding.UTF8);
        }

        /// <summary>
        /// 以UTF-8写入文本文件，已有文件被覆盖
        /// </summary>
        public static void WriteFile(string path, string content)
        {
            // Encoding.UTF8 carries a preamble, so written files start with a UTF-8 byte order
            // mark.
            File.WriteAllText(path, content, Encoding.UTF8);
        }

        public static void DeleteFile(string path)
        {
            File.Delete(path);
        }
    }
}
