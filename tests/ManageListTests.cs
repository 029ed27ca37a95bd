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
        return dt.Rows.Cast<DataRow>().Select(row => string.Join("|", row.ItemArray)).ToList();
    }

    [Theory]
    [InlineData("ServerList", "server")]
    [InlineData("Config", "type")]
    public void SavingTheShippedFileKeepsItsRows(string xmlName, string tableName)
    {
        var before = Rows(Program.GetDt(xmlName + ".xml", tableName));
        Program.TypeDic = new Dictionary<string, ColumnInfo>();

        Program.SaveDt(xmlName, Program.GetDt(xmlName + ".xml", tableName));

        Assert.Equal(before, Rows(Program.GetDt(xmlName + ".xml", tableName)));
        Assert.Null(Program.TypeDic);
    }

    [Fact]
    public void SavingWritesAddedRowsAndLeavesOutDeletedOnes()
    {
        var original = File.ReadAllText("ServerList.xml");
        try
        {
            var dt = Program.GetDt("ServerList.xml", "server");
            dt.Rows.Add("db.example", "测试", "dev", "p");
            dt.Rows[0].Delete();

            Program.SaveDt("ServerList", dt);

            Assert.Equal(new List<string> { "db.example|测试|dev|p" }, Rows(Program.GetDt("ServerList.xml", "server")));
        }
        finally
        {
            File.WriteAllText("ServerList.xml", original);
        }
    }
}
