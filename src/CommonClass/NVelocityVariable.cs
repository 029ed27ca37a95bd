/*
 * String keys for template variables. A template sees each constant's value, not its name.
 */
namespace MyGenerator.CommonClass
{
    public class NVelocityVariable
    {
        public const string TableName = "TableName";
        public const string SelectedDb = "SelectedDb";
        public const string SelectedDbServer = "SelectedDbServer";
        public const string Connstr = "Connstr";
        public const string NameSpace = "NameSpace";
        public const string ClassNmae = "ClassName";
        /// <summary>
        /// Templates see this key as ColumnEntityList.
        /// </summary>
        public const string TableColumnList = "ColumnEntityList";
    }
}
