/*
 * Builds column lists from pipe-delimited lines through Program.ChangeModelTypes, feeds them to
 * CodeGenerator.Generate with a kind name and a table name, and checks fragments of the returned
 * text. The fragments include their CRLF line endings. The constructor sets static Program values
 * that the generated code embeds: the database, server, connection string and namespace. Export
 * and SplitBatches are tested on the output of Generate.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MyGenerator.CommonClass;
using Xunit;

// 由 Program.ChangeModelTypes 得到的字段经 CodeGenerator 生成各类代码
public class CodeGeneratorTests
{
    /// <summary>
    /// xUnit creates a new instance for each test, so these shared static values are set again
    /// before every test. "Shop" shows up as USE [Shop] and in the .sql file name, and "ShopWeb"
    /// shows up as the namespace.
    /// </summary>
    public CodeGeneratorTests()
    {
        Program.SelectedDb = "Shop";
        Program.SelectedDbServer = "localhost";
        Program.Connstr = "Data Source=localhost;Initial Catalog=Shop";
        Program.NameSpace = "ShopWeb";
    }

    // 类型|名|长度|可空|主键|SQL默认值|.Net类型|列号|自增|计算列|精度|小数位|说明|索引名|索引排序|创建|修改|.Net默认值
    private static ColumnInfo Column(string line)
    {
        // The fields follow the order in the comment above. For example, "nvarchar|Name|100" is
        // 100 bytes, so the procedure declares nvarchar(50).
        return Program.ChangeModelTypes(line);
    }

    // 自增主键、唯一的 nvarchar、datetime、decimal
    private static List<ColumnInfo> OrderColumns()
    {
        // Id is both identity and primary key, so it is left out of INSERT and used in the WHERE
        // clause of DELETE and UPDATE. Name carries the index name IX_Name, and the procedure test
        // expects a COUNT(*) by Name.
        return new List<ColumnInfo>
        {
            Column("int|Id|4|False|True|0|int|1|True|False|10|0||||2026-01-01|2026-01-02|0"),
            Column("nvarchar|Name|100|False|False|N''|String|2|False|False|0|0||IX_Name|ASC|2026-01-01|2026-01-02|\"\""),
            Column("datetime|CreateDate|8|True|False|null|DateTime|3|False|False|23|3||||2026-01-01|2026-01-02|DateTime.Now"),
            Column("decimal|Price|9|False|False|0|decimal|4|False|False|18|2||||2026-01-01|2026-01-02|0")
        };
    }

    // 没有自增也没有主键，一个字段有说明
    private static List<ColumnInfo> LogColumns()
    {
        // Neither column is marked identity or primary key. Only Message has a description, and
        // the front end shows that description as its header text.
        return new List<ColumnInfo>
        {
            Column("varchar|Message|200|True|False|''|String|1|False|False|0|0|日志内容|||2026-01-01|2026-01-02|\"\""),
            Column("int|Level|4|True|False|0|int|2|False|False|10|0||||2026-01-01|2026-01-02|0")
        };
    }

    /// <summary>
    /// Returns the text from the first occurrence of from, included, up to the next occurrence of
    /// to, excluded. If either marker is missing, the length or start is negative and Substring
    /// throws, so the test errors instead of passing.
    /// </summary>
    private static string Between(string text, string from, string to)
    {
        var start = text.IndexOf(from);
        return text.Substring(start, text.IndexOf(to, start) - start);
    }

    [Fact]
    public void CSharpEntityHasAPropertyForEachColumn()
    {
        // The table name contains a space: identifiers drop it (ModelOrderItem), while SQL keeps
        // it in brackets.
        var code = CodeGenerator.Generate("CSharpEntity", "Order Item", OrderColumns());

        Assert.Contains("public class ModelOrderItem", code);
        Assert.Contains("public enum SPActionsOrderItem", code);
        Assert.Contains("        public int Id { get; set; }\r\n", code);
        Assert.Contains("        public String Name { get; set; }\r\n", code);
        // Only the nullable datetime column becomes DateTime?; the nullable flag is the fourth
        // field.
        Assert.Contains("        public DateTime? CreateDate { get; set; }\r\n", code);
        Assert.Contains("        public decimal Price { get; set; }\r\n", code);
    }

    [Fact]
    public void StoredProcedureHasParametersAndAStatementForEachAction()
    {
        var code = CodeGenerator.Generate("MsSqlsp", "Order Item", OrderColumns());

        Assert.Contains("USE [Shop]\r\n", code);
        // Each default comes from the SQL default field (N'', null, 0). The decimal takes its
        // precision and scale as (18,2). A blank line separates the column parameters from the
        // paging ones.
        Assert.Contains("CREATE PROCEDURE TableOrderItem\r\n" +
                        "        @Id int = 0, \r\n" +
                        "        @Name nvarchar(50) = N'', \r\n" +
                        "        @CreateDate datetime = null, \r\n" +
                        "        @Price decimal(18,2) = 0, \r\n" +
                        "\r\n        @StartIndex int = 0, \r\n", code);
        // The identity column is not inserted, and SCOPE_IDENTITY returns the new key.
        Assert.Contains("            INSERT INTO [Order Item] ([Name], [CreateDate], [Price]) VALUES (@Name, @CreateDate, @Price)\r\n" +
                        "            SELECT SCOPE_IDENTITY()\r\n", code);
        Assert.Contains("            DELETE FROM [Order Item] WHERE [Id] = @Id\r\n", code);
        Assert.Contains("            UPDATE [Order Item] SET [Name] = @Name, [CreateDate] = @CreateDate, [Price] = @Price WHERE [Id] = @Id\r\n", code);
        // Rows are numbered in Id order. With @StartIndex 20 and @PageSize 10, rows 21 to 30 are
        // returned; a @PageSize of 0 or less returns every row.
        Assert.Contains("            IF @PageSize > 0\r\n" +
                        "                SELECT [Id], [Name], [CreateDate], [Price] FROM (SELECT ROW_NUMBER() OVER (ORDER BY [Id]) AS RowNumber, * FROM [Order Item]) AS T\r\n" +
                        "                WHERE T.RowNumber > @StartIndex AND T.RowNumber <= @StartIndex + @PageSize\r\n" +
                        "            ELSE\r\n" +
                        "                SELECT [Id], [Name], [CreateDate], [Price] FROM [Order Item]\r\n", code);
        Assert.Contains("            SELECT COUNT(*) FROM [Order Item] WHERE [Name] = @Name\r\n", code);
    }

    [Fact]
    public void WebBackEndLeavesTheIdentityOutOfInsertOnly()
    {
        var code = CodeGenerator.Generate("WebBackEnd", "Order Item", OrderColumns());

        Assert.Contains("namespace ShopWeb", code);
        Assert.Contains("public partial class OrderItem : Page", code);
        // Each slice runs from one method header to the next. Update is cut at "SelectPaging"
        // because it is the last of the three.
        var insert = Between(code, "private long Insert()", "private void Delete()");
        Assert.DoesNotContain("Id = 0", insert);
        // The values come from the .Net default field: "" for Name, DateTime.Now and 0.
        Assert.Contains("                    Name = \"\", \r\n                    CreateDate = DateTime.Now, \r\n                    Price = 0, \r\n", insert);
        Assert.Contains("                    Id = 0, \r\n                    SPReturnType", Between(code, "private void Delete()", "private void Update()"));
        Assert.Contains("                    Id = 0, \r\n                    Name = \"\", \r\n", Between(code, "private void Update()", "SelectPaging"));
    }

    [Fact]
    public void WebFrontEndHasACellForEachColumn()
    {
        var code = CodeGenerator.Generate("WebFrontEnd", "Order Item", OrderColumns());

        Assert.Contains("CodeBehind=\"OrderItem.aspx.cs\" Inherits=\"ShopWeb.OrderItem\"", code);
        foreach (var name in new[] { "Id", "Name", "CreateDate", "Price" })
        {
            // No column has a description, so each header cell shows the column name.
            Assert.Contains("                <td>" + name + "</td> \r\n", code);
        }
    }

    [Fact]
    public void BllCallsTheTablesProcedure()
    {
        var code = CodeGenerator.Generate("Bll", "Order Item", OrderColumns());

        Assert.Contains("public static class BllOrderItem", code);
        Assert.Contains("MainDal.DoDal(obj, \"TableOrderItem\", new List<object> { SPActionsOrderItem.SelectPaging }", code);
    }

    [Fact]
    public void TableWithoutIdentityOrPrimaryKey()
    {
        var columns = LogColumns();

        // Checks how the procedure script is built when the table has neither an identity column
        // nor a primary key.
        var sp = CodeGenerator.Generate("MsSqlsp", "Log", columns);
        // Every column is inserted, and END follows at once because there is no identity to
        // select.
        Assert.Contains("            INSERT INTO [Log] ([Message], [Level]) VALUES (@Message, @Level)\r\n        END", sp);
        Assert.DoesNotContain("SCOPE_IDENTITY", sp);
        Assert.DoesNotContain("DELETE", sp);
        Assert.DoesNotContain("UPDATE", sp);
        // Splitting on the message and subtracting one counts how often it appears; it must appear
        // exactly twice.
        Assert.Equal(2, sp.Split("RAISERROR(N'没有主键或可更新的字段', 16, 1)").Length - 1);
        // With no primary key, paging orders by the first column.
        Assert.Contains("ORDER BY [Message]", sp);
        Assert.Contains("            SELECT 0\r\n", sp);

        var backEnd = CodeGenerator.Generate("WebBackEnd", "Log", columns);
        // The brace is followed by a blank line, and then every column is assigned, since no
        // column is skipped for identity.
        Assert.Contains("                {\r\n\r\n                    Message = \"\", \r\n                    Level = 0, \r\n", Between(backEnd, "private long Insert()", "private void Delete()"));
        // With no key column, Delete's initializer assigns no column before SPReturnType.
        Assert.Contains("                { \r\n                    SPReturnType = AppEnum.SPReturnTypes.Null", Between(backEnd, "private void Delete()", "private void Update()"));

        var frontEnd = CodeGenerator.Generate("WebFrontEnd", "Log", columns);
        Assert.Contains("<td>日志内容</td>", frontEnd);
        Assert.Contains("<td>Level</td>", frontEnd);
    }

    [Fact]
    public void ExportWritesAFileForEachTableAndOneScriptForAllProcedures()
    {
        // Each entry is [kind, table, text], in the order Order Item entity, Order Item procedure,
        // Log entity, Log procedure. So codes[1] and codes[3] are the two procedure scripts.
        var folder = Directory.CreateTempSubdirectory().FullName;
        var codes = new[] { "Order Item", "Log" }
            .SelectMany(table => new[] { "CSharpEntity", "MsSqlsp" }
                .Select(kind => new[] { kind, table, CodeGenerator.Generate(kind, table, table == "Log" ? LogColumns() : OrderColumns()) }))
            .ToList();

        // "Pre|Suf" gives prefix and suffix. With a null extension, entities are written as .cs
        // files, and all procedure scripts are joined into one .sql file named after the selected
        // database. The second call uses "My" with no suffix and "txt", and exports only the Order
        // Item entity.
        CodeGenerator.Export(folder, "Pre|Suf", null, codes);
        CodeGenerator.Export(folder, "My", "txt", codes.Take(1));

        // Ordinal ordering puts "My" before "Pre".
        Assert.Equal(new[] { "MyOrderItem.txt", "PreLogSuf.cs", "PreOrderItemSuf.cs", "PreShopSuf.sql" },
                     Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(name => name, System.StringComparer.Ordinal));
        Assert.Equal(codes[0][2], IOUtility.ReadFile(Path.Combine(folder, "PreOrderItemSuf.cs")));
        Assert.Equal(codes[1][2] + codes[3][2], IOUtility.ReadFile(Path.Combine(folder, "PreShopSuf.sql")));
        // Only reached when every assertion passes.
        Directory.Delete(folder, true);
    }

    [Fact]
    public void SplitBatchesCutsAProcedureScriptAtEachGoLine()
    {
        // CREATE PROCEDURE must be the first statement of its batch, so the script is split
        // wherever a line holds only GO, ignoring case and surrounding spaces. Five batches are
        // expected: USE comes first, the "if exists" batch is fourth, and the CREATE batch is
        // fifth.
        var batches = CodeGenerator.SplitBatches(CodeGenerator.Generate("MsSqlsp", "Order Item", OrderColumns()));

        Assert.Equal(5, batches.Count);
        Assert.Equal("USE [Shop]", batches[0].Trim());
        Assert.StartsWith("if exists", batches[3].Trim());
        Assert.StartsWith("CREATE PROCEDURE TableOrderItem", batches[4].Trim());
        Assert.All(batches, batch => Assert.DoesNotContain(batch.Split('\n'), line => line.Trim().ToUpper() == "GO"));
    }

    [Fact]
    public void DefaultTemplateMergesEachVariableAndColumn()
    {
        // The table name comes from the argument, while the properties and the "/// 日志内容
        // (varchar)" comment come from the Log columns.
        var code = CodeGenerator.Generate("Default", "Order Item", LogColumns());

        foreach (var text in new[] { "localhost", "Shop", "Order Item", "Data Source=localhost;Initial Catalog=Shop", "namespace ShopWeb", "public class OrderItem",
                                     "public String Message { get; set; }", "/// 日志内容 (varchar)", "public int Level { get; set; }" })
        {
            Assert.Contains(text, code);
        }
        // No '$' or '#' may remain anywhere in the output.
        Assert.DoesNotContain("$", code);
        Assert.DoesNotContain("#", code);
    }
}
