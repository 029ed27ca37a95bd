/*
 * Round-trips the shipped ServerList.xml and Config.xml: each test reads them with Program.GetDt
 * (file name, row element), saves with Program.SaveDt (name without extension), and reads them
 * again. Tests that change a file run inside Restoring, which puts the shipped text back
 * afterwards.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using MyGenerator.CommonClass;
using Xunit;

// ManageList 的保存：GetDt 读出的行经 Program.SaveDt（ForServerList / ForConfig, IOUtility.WriteFile）写回后，再读出相同的行
public class ManageListTests
{
    private static List<string> Rows(DataTable dt)
    {
        // Each row's values are joined with "|" in column order, so both the values and the row
        // order are compared.
        return dt.Rows.Cast<DataRow>().Select(row => string.Join("|", row.ItemArray)).ToList();
    }

    [Theory]
    [InlineData("ServerList", "server")]
    [InlineData("Config", "type")]
    public void SavingTheShippedFileKeepsItsRows(string xmlName, string tableName)
    {
        var before = Rows(Program.GetDt(xmlName + ".xml", tableName));
        // Starts out non-null so that the Null check below shows SaveDt cleared it.
        Program.TypeDic = new Dictionary<string, ColumnInfo>();

        Program.SaveDt(xmlName, Program.GetDt(xmlName + ".xml", tableName));

        Assert.Equal(before, Rows(Program.GetDt(xmlName + ".xml", tableName)));
        Assert.Null(Program.TypeDic);
    }

    // 测试写过的文档还原为发布的内容
    private static void Restoring(string file, System.Action test)
    {
        // The whole text is read first, and the finally block writes it back even when an
        // assertion throws, so later tests read the shipped content.
        var original = File.ReadAllText(file);
        try
        {
            test();
        }
        finally
        {
            File.WriteAllText(file, original);
        }
    }

    [Fact]
    public void SavingWritesAddedRowsAndLeavesOutDeletedOnes()
    {
        Restoring("ServerList.xml", () =>
        {
            var dt = Program.GetDt("ServerList.xml", "server");
            dt.Rows.Add("db.example", "测试", "dev", "p");
            // Delete only marks the row as deleted. The expected result holds just the added row,
            // so this relies on the shipped list having one row.
            dt.Rows[0].Delete();

            Program.SaveDt("ServerList", dt);

            Assert.Equal(new List<string> { "db.example|测试|dev|p" }, Rows(Program.GetDt("ServerList.xml", "server")));
        });
    }

    [Theory]
    [InlineData("ServerList", "server")]
    [InlineData("Config", "type")]
    public void SavingEscapesXmlCharactersInValues(string xmlName, string tableName)
    {
        Restoring(xmlName + ".xml", () =>
        {
            var dt = Program.GetDt(xmlName + ".xml", tableName);
            // Ampersands, angle brackets and quotes must come back unchanged.
            dt.Rows.Add("a&b", "<c>", "\"d\"", "pa&ss<'");

            Program.SaveDt(xmlName, dt);

            Assert.Equal(Rows(dt), Rows(Program.GetDt(xmlName + ".xml", tableName)));
        });
    }

    // 删除全部行并保存后，编辑列表给出有该文档各列的空表，添加的行可以再保存
    [Theory]
    [InlineData("ServerList", "server", "Address|Alias|Id|Pwd")]
    [InlineData("Config", "type", "SqlTypeName|SQLDefaultValue|NetDefaultValue|NetTypeName")]
    public void AFileWithNoRowsOpensAnEmptyTableThatSavesAgain(string xmlName, string tableName, string columns)
    {
        Restoring(xmlName + ".xml", () =>
        {
            var emptied = Program.GetDt(xmlName + ".xml", tableName);
            emptied.Clear();
            Program.SaveDt(xmlName, emptied);
            // A file with no rows gives null from GetDt, while GetListDt still supplies the
            // columns.
            Assert.Null(Program.GetDt(xmlName + ".xml", tableName));

            var dt = Program.GetListDt(xmlName, tableName);
            Assert.Equal(columns, string.Join("|", dt.Columns.Cast<DataColumn>().Select(column => column.ColumnName)));
            Assert.Empty(dt.Rows);
            dt.Rows.Add("1", "2", "3", "4");
            Program.SaveDt(xmlName, dt);

            Assert.Equal(new List<string> { "1|2|3|4" }, Rows(Program.GetDt(xmlName + ".xml", tableName)));
        });
    }
}
