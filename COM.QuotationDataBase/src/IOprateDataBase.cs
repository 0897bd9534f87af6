/*
 * Declares the operations of the table store: each call names a base, which is one store file, and
 * a table within it, and the generic T gives the record type to read or write.
 */
using System.Collections.Generic;

namespace COM.QuotationDataBase
{
    public interface IOprateDataBase
    {
        void AddDateBase(string basename);

        void AddTable<T>(string tableName, string baseName);
        void DeleteDateBase(string baseName);// 整库删除

        void DeleteTable(string baseName, string tableName);// 删除整个表

        void InsertDataToTable<T>(T tarObject, string basename, string tablename);// 保存

        void InsertDataToTable<T>(List<T> list, string basename, string tablename);// 保存

        List<T> FindByTable<T>(string basename, string tablename);

        void DeleteData<T, V>(string propertyName, string baseName, string tableName, V value);

        void DeleteLastData<T>(string baseName, string tableName);
        void ResetDataToTable<T>(List<T> list, string basename, string tablename);

        /// <summary>
        /// Replaces a table's contents with list; DBCommonAction shows how a null list and a
        /// missing store are handled.
        /// </summary>
        void ReloadTable<T>(List<T> list, string baseName, string tableName);



    }
}
