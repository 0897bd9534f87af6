using System;
using System.Data;

namespace Alnonex.Framework.H5Common.Service.H5
{
    /// <summary>Builds the tables the quote exports fill.</summary>
    public static class H5DataBase
    {
        public static DataTable CreateDataTable(string tableName)
        {
            return new DataTable(tableName);
        }

        /// <summary>A column of the named type ("System.String", "System.Int64" ...).</summary>
        public static DataColumn createDataColumn(string columnName, string typeName)
        {
            return new DataColumn(columnName, Type.GetType(typeName));
        }
    }
}
