/*
 * Passes every call to one IOprateDataBase held in a static field, so all instances and the static
 * Instance property share the same backing store. The static constructor installs DBCommonAction
 * as the default. Constructing an OprateDataBase with another implementation replaces it for every
 * caller from then on.
 */
using System.Collections.Generic;


namespace COM.QuotationDataBase
{
    public class OprateDataBase
    {

        /// <summary>
        /// Shared by all instances; it is written by both the static and the instance constructor.
        /// </summary>
        static  IOprateDataBase instance;
        public static IOprateDataBase Instance => instance;
        /// <summary>
        /// There is no null check: passing null makes every later call through any instance, or
        /// through Instance, throw.
        /// </summary>
        public OprateDataBase(IOprateDataBase opratedatabase)
        {
            instance = opratedatabase;
           
        }
        static OprateDataBase()
        {
            instance = new DBCommonAction();
        }

        public void AddDateBase(string basename)
        {
            instance.AddDateBase(basename);
        }

        public void AddTable<T>(string tableName, string baseName)
        {
            instance.AddTable<T>(tableName, baseName);
        }

        public void DeleteDateBase(string baseName)
        {
            instance.DeleteDateBase(baseName);
        }
        public void DeleteTable(string baseName, string tableName)
        {
            instance.DeleteTable(baseName, tableName);
        }
        public void InsertDataToTable<T>(T tarObject, string basename, string tablename)
        {

            instance.InsertDataToTable(tarObject, basename, tablename);

        }

        public void InsertDataToTable<T>(List<T> list, string basename, string tablename)
        {

            instance.InsertDataToTable(list, basename, tablename);

        }
        public List<T> FindByTable<T>(string basename, string tablename)
        {

            return instance.FindByTable<T>(basename, tablename);
        }


        public void DeleteData<T, V>(string propertyName, string baseName, string tableName, V value)
        {
            instance.DeleteData<T, V>(propertyName, baseName, tableName, value);
        }
        public void DeleteLastData<T>(string baseName, string tableName)
        {
            instance.DeleteLastData<T>(baseName, tableName);

        }

        public void ResetDataToTable<T>(List<T> list, string basename, string tablename)
        {

            instance.ResetDataToTable(list, basename, tablename);
        }

        public void ReloadTable<T>(List<T> list, string baseName, string tableName)
        {
            instance.ReloadTable(list, baseName, tableName);
        }

      

    }
}
