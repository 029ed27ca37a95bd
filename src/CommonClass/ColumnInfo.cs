/*
 * Holds one column read from SQL Server together with the SQL default, .NET type and .NET default
 * taken from the type mapping. Everything except the four flags is a string. Each instance is
 * built by Program.ChangeModelTypes from a '|'-joined row.
 */
namespace MyGenerator.CommonClass
{
    /// <summary>
    /// 数据表字段的信息，以及数据类型映射（Config.xml）的一行
    /// </summary>
    public class ColumnInfo
    {
        public string SqlTypeName { get; set; }
        public string NetColumnName { get; set; }
        public string SQLColumnName { get; set; }
        public string DefaultLength { get; set; }
        public bool IsNullAble { get; set; }
        public bool IsPrimarykey { get; set; }
        public string SQLDefaultValue { get; set; }
        public string NetTypeName { get; set; }
        public string ColumnId { get; set; }
        public bool IsIdentity { get; set; }
        public bool IsComputed { get; set; }
        public string Precision { get; set; }
        public string Scale { get; set; }
        public string ColumnDesc { get; set; }
        public string IndexName { get; set; }
        /// <summary>
        /// IndexName and IndexSort come from the first unique non-primary index on the column, and
        /// are empty when there is none.
        /// </summary>
        public string IndexSort { get; set; }
        public string CreateDate { get; set; }
        public string ModifyDate { get; set; }
        public string NetDefaultValue { get; set; }
    }
}
