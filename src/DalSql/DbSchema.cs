/*
 * Reads the table list, and the column details of one table, from SQL Server catalog views through
 * Program.Connstr. Each column row is turned into strings, three placeholder fields are filled
 * from the type mapping found by Program.GetColumnInfo, and the fields are joined with '|' for
 * Program.ChangeModelTypes to build a ColumnInfo. Both methods return null and pass errMsg on when
 * the query fails.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MyGenerator.CommonClass;

namespace DalSql
{
    /// <summary>
    /// 读取 SQL Server 数据库 Program.Connstr 的结构
    /// </summary>
    public class DbSchema
    {
        /// <summary>
        /// 字段按 Program.ChangeModelTypes 的18项顺序；SQLDefaultValue、NetTypeName、NetDefaultValue 来自数据类型映射
        /// </summary>
        private const string ColumnSql = @"SELECT TYPE_NAME(c.system_type_id), c.name, c.max_length, c.is_nullable,
    CAST(CASE WHEN EXISTS (SELECT 1 FROM sys.indexes i JOIN sys.index_columns ic ON ic.object_id = i.object_id AND ic.index_id = i.index_id
        WHERE i.is_primary_key = 1 AND ic.object_id = c.object_id AND ic.column_id = c.column_id) THEN 1 ELSE 0 END AS bit),
    '', '', c.column_id, c.is_identity, c.is_computed, c.precision, c.scale,
    ISNULL(CAST(ep.value AS nvarchar(4000)), ''), ISNULL(ux.name, ''), ISNULL(ux.sort, ''), o.create_date, o.modify_date, ''
FROM sys.columns c
JOIN sys.objects o ON o.object_id = c.object_id
LEFT JOIN sys.extended_properties ep ON ep.class = 1 AND ep.major_id = c.object_id AND ep.minor_id = c.column_id AND ep.name = 'MS_Description'
OUTER APPLY (SELECT TOP 1 i.name, CASE WHEN ic.is_descending_key = 1 THEN 'DESC' ELSE 'ASC' END AS sort
    FROM sys.indexes i JOIN sys.index_columns ic ON ic.object_id = i.object_id AND ic.index_id = i.index_id
    WHERE i.is_unique = 1 AND i.is_primary_key = 0 AND ic.object_id = c.object_id AND ic.column_id = c.column_id) ux
WHERE c.object_id = OBJECT_ID(QUOTENAME(N'{0}'))
ORDER BY c.column_id";

        /// <summary>
        /// 用户表名列表
        /// </summary>
        public static List<string> GetTableList(out string errMsg)
        {
            // is_ms_shipped = 0 leaves out system-shipped tables, and names come back sorted.
            var dt = SqlUtility.GetDataTable(Program.Connstr, "SELECT name FROM sys.tables WHERE is_ms_shipped = 0 ORDER BY name", out errMsg);
            return dt == null ? null : dt.Rows.Cast<DataRow>().Select(row => row[0].ToString()).ToList();
        }

        /// <summary>
        /// 数据表的字段列表；含有未映射的数据类型时返回 null（Program.GetColumnInfo 已经提示）
        /// </summary>
        public static List<ColumnInfo> GetColumnList(string tableName, out string errMsg)
        {
            // Single quotes are doubled because the name is pasted into an N'...' literal.
            // QUOTENAME then brackets the whole name as one identifier for OBJECT_ID.
            var dt = SqlUtility.GetDataTable(Program.Connstr, string.Format(ColumnSql, tableName.Replace("'", "''")), out errMsg);
            if (dt == null)
            {
                return null;
            }
            var list = new List<ColumnInfo>();
            foreach (DataRow row in dt.Rows)
            {
                // Each value becomes a string, with DBNull giving an empty string. Positions
                // follow the SELECT list.
                var fields = row.ItemArray.Select(item => item.ToString()).ToArray();
                var type = Program.GetColumnInfo(fields[0]);
                // One unmapped type discards the whole table, not just that column.
                if (type == null)
                {
                    return null;
                }
                // Positions 5, 6 and 17 are the empty '' placeholders in the SELECT.
                fields[5] = type.SQLDefaultValue;
                fields[6] = type.NetTypeName;
                fields[17] = type.NetDefaultValue;
                list.Add(Program.ChangeModelTypes(string.Join("|", fields)));
            }
            return list;
        }
    }
}
