/*
 * Generation targets, each a distinct power of two so values combine as bit flags.
 */
namespace MyGenerator.CommonClass
{
    public class ProgramEnum
    {
        public enum EnumGenerateType
        {
            CSharpEntity = 1,
            MsSqlsp = 2,
            WebBackEnd = 4,
            WebFrontEnd = 8,
            Bll = 16
        }
    }
}
