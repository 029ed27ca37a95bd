/*
 * Checks how Program.ChangeModelTypes derives DefaultLength from the type and byte length:
 * nvarchar 100 becomes 50, varchar stays 100, and -1 becomes max.
 */
using MyGenerator.CommonClass;
using Xunit;

public class ProgramTests
{
    // 字段长度：nvarchar/nchar 的字节数减半，-1 为 max
    [Theory]
    [InlineData("nvarchar", "100", "50")]
    [InlineData("nchar", "20", "10")]
    [InlineData("varchar", "100", "100")]
    [InlineData("nvarchar", "-1", "max")]
    public void ChangeModelTypesAppliesTheLengthRules(string type, string length, string expected)
    {
        var column = Program.ChangeModelTypes(type + "|Name|" + length + "|True|False|N''|String|2|False|False|0|0||||||\"\"");

        Assert.Equal(expected, column.DefaultLength);
    }
}
