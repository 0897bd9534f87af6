/*
 * Stores lists of objects as named tables inside LiteDB files, one file per base name under
 * Config\sys\DataBase relative to the working directory. Each public method opens the file for the
 * span of one call and disposes it, so no connection or state is kept between calls. Paths come
 * from InitDBFileByBaseName, which creates the folder, where a file may be created, and from
 * GetBasePath, which yields an empty string when the file is absent so the caller returns early.
 * Most methods log and swallow exceptions through the UCF context, so callers get no error signal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LiteDB;
using System.Diagnostics;
using System.Collections;
using System.Reflection;

namespace COM.QuotationDataBase
{
    /// <summary>
    /// Default implementation of the store, installed by the static constructor of OprateDataBase.
    /// </summary>
    internal class DBCommonAction : IOprateDataBase
    {

        /// <summary>
        /// Builds the file path and makes sure its folder exists, without checking or creating the
        /// file: basename "Quote" gives "Config\sys\DataBase\Quote.db", and a null or empty
        /// basename gives "Config\sys\DataBase\.db".
        /// </summary>
        string InitDBFileByBaseName(string basename)
        {

            if (!System.IO.Directory.Exists("Config\\sys\\DataBase"))
            {
                System.IO.Directory.CreateDirectory("Config\\sys\\DataBase");
            }

            string path = "Config\\sys\\DataBase" + "\\" + basename + ".db";
            return path;
        }

        /// <summary>
        /// Returns the same path as InitDBFileByBaseName only when both the folder and the .db file
        /// exist, otherwise an empty string; nothing is created here.
        /// </summary>
        string GetBasePath(string basename)
        {
            string path = "Config\\sys\\DataBase" + "\\" + basename + ".db";
            if (!System.IO.Directory.Exists("Config\\sys\\DataBase") || !System.IO.File.Exists(path))
            {
                return string.Empty;
            }
            return "Config\\sys\\DataBase" + "\\" + basename + ".db";
        }

        public void AddDateBase(string basename)
        {
            try
            {

                if (string.IsNullOrEmpty(basename)) return;
                string path = InitDBFileByBaseName(basename);
                // Opening a LiteDatabase on a missing file creates it, so disposing the empty
                // block leaves a new file on disk.
                using (var db = new LiteDatabase(path))
                {
                }

            }
            catch (Exception ee)
            {
                HSUCF.WPF.Core.UcfContext.LogError(ee.ToString());
            }
        }

        public void AddTable<T>(string tableName, string baseName)
        {
            try
            {
                if (string.IsNullOrEmpty(baseName)) return;
                if (string.IsNullOrEmpty(tableName)) return;
                string path = InitDBFileByBaseName(baseName);
                using (var db = new LiteDatabase(path))
                {
                    // The handle is discarded; the call only opens the file, creating it if
                    // needed, and asks LiteDB for the named collection.
                    var col = db.GetCollection<T>(tableName);
                }
            }
            catch (Exception ee)
            {
                HSUCF.WPF.Core.UcfContext.LogError(ee.ToString());
            }
        }

        /// <summary>
        /// Returns true when the file is gone afterwards, whether it was absent or deleted, and
        /// false on any exception.
        /// </summary>
        bool DeleteFile(string fileName)
        {
            try
            {
                System.IO.FileInfo file = new System.IO.FileInfo(fileName);
                if (!file.Exists)
                {
                    return true;
                }
                else
                {
                    // Resetting the attributes clears a read-only flag, which would otherwise make
                    // Delete throw.
                    file.Attributes = System.IO.FileAttributes.Normal;
                    file.Delete();
                    return true;
                }
            }
            catch
            {
                return false;
            }

        }

        public void DeleteDateBase(string baseName)
        {
            try
            {
                if (string.IsNullOrEmpty(baseName)) return;
                string path = GetBasePath(baseName);
                if (string.IsNullOrEmpty(path))
                {
                    
                    return;
                }

                // DeleteFile handles its own exceptions, so the catch below only sees errors from
                // the path lookup.
                DeleteFile(path);
            }
            catch (Exception ee)
            {
                HSUCF.WPF.Core.UcfContext.LogError(ee.ToString());
            }
        }

        public void ReloadTable<T>(List<T> list, string baseName, string tableName)
        {
            try
            {

                if (string.IsNullOrEmpty(tableName)) return;
                // A missing store is created and filled. An existing one has the table emptied and
                // refilled inside one transaction.
                string path = GetBasePath(baseName);
                if (string.IsNullOrEmpty(path))
                {
                    // With no file yet, a null list has nothing to store, so no file is created.
                    if (list == null)
                    {
                        return;
                    }
                    // Only here is the folder created and the new file opened.
                    path = InitDBFileByBaseName(baseName);
                    using (var db = new LiteDatabase(path))
                    {
                        db.BeginTrans();
                        {
                            var col = db.GetCollection<T>(tableName);
                            col.Insert(list);
                            db.Commit();
                        }

                    }
                }
                else
                {
                    using (var db = new LiteDatabase(path))
                    {
                        db.BeginTrans();
                        {
                            if (db.CollectionExists(tableName))
                            {
                                // A drop cannot run inside an open transaction: empty the table instead.
                                db.GetCollection(tableName).DeleteAll();
                            }

                            // A null list returns here, after the table is emptied and without calling Commit.
                            if (list == null)
                            {
                                return;
                            }

                            var col = db.GetCollection<T>(tableName);
                            col.Insert(list);
                            db.Commit();
                        }
                    }
                }
            }
            catch (Exception ee)
            {
                HSUCF.WPF.Core.UcfContext.LogError(ee.ToString());
            }
        }
        public void DeleteTable(string baseName, string tableName)
        {

                // Only the drop is inside the try. Errors opening the file reach the
                // caller.
                if (string.IsNullOrEmpty(tableName)) return;
            // A missing file means there is no table to drop, so nothing is opened or created.
            string path = GetBasePath(baseName);
            if (string.IsNullOrEmpty(path))
            {
                return;
            }
            using (var db = new LiteDatabase(path))
            {
                {
                    try
                    {
                        if (db.CollectionExists(tableName))
                        {
                            // No transaction is open in this method, so the collection can be
                            // dropped outright rather than emptied.
                            db.DropCollection(tableName);
                        }


                    }
                    catch (Exception ee)
                    {

                        HSUCF.WPF.Core.UcfContext.LogError(ee.ToString());
                    }
                }

            }
        }
        public void DeleteData<T, V>(string propertyName, string baseName, string tableName, V value)
        {
            try
            {
                if (string.IsNullOrEmpty(tableName)) return;
                string path = GetBasePath(baseName);
                if (string.IsNullOrEmpty(path))
                {
                    return;
                }
                using (var db = new LiteDatabase(path))
                {
                    db.BeginTrans();
                    {
                        var col = db.GetCollection<T>(tableName);
                        // All records are loaded only to learn the runtime type from the first
                        // one; an empty table skips the delete but still commits.
                        var vvddff = col.FindAll().ToList();
                        if (vvddff != null && vvddff.Count > 0)
                        {
                            var type = vvddff[0].GetType();

                            // GetProperty matches a public property by exact, case-sensitive name;
                            // if none is found propertyInfo is null, the first match throws, and
                            // the catch logs it.
                            var propertyInfo = type.GetProperty(propertyName);
                            // Equals compares boxed values, so the types must agree: a stored int
                            // 5 does not match a value of long 5. A record whose property is null
                            // also makes the match throw.
                            DeleteWhere<T>(db, tableName, x => propertyInfo.GetValue(x, null).Equals(value));
                        }

                        db.Commit();
                    }
                }
            }
            catch (Exception ee)
            {
                HSUCF.WPF.Core.UcfContext.LogError(ee.ToString());
            }
        }

        /// <summary>
        /// Deletes records whose property equals any value in listPValue, with one full table scan
        /// per value. This overload is not declared in IOprateDataBase and opens no transaction,
        /// unlike the single-value one. With a non-empty table, a null listPValue throws in the
        /// loop and is logged.
        /// </summary>
        public void DeleteData<T, V>(string propertyName, string baseName, string tableName, List<V> listPValue)
        {
            try
            {

                if (string.IsNullOrEmpty(tableName)) return;
                string path = GetBasePath(baseName);
                if (string.IsNullOrEmpty(path))
                {
                    return;
                }
                using (var db = new LiteDatabase(path))
                {

                    var col = db.GetCollection<T>(tableName);
                    var vvddff = col.FindAll().ToList();
                    if (vvddff != null && vvddff.Count > 0)
                    {
                        var type = vvddff[0].GetType();
                        PropertyInfo propertyInfo = type.GetProperty(propertyName);

                        foreach (var item in listPValue)
                        {
                            // Each lambda captures its own loop variable, so every pass compares
                            // against one value, and its deletes finish before the next value is
                            // tried.
                            DeleteWhere<T>(db, tableName, x => propertyInfo.GetValue(x, null).Equals(item));
                        }
                    }

                }
            }
            catch (Exception ee)
            {
                HSUCF.WPF.Core.UcfContext.LogError(ee.ToString());
            }
        }

        public void DeleteLastData<T>(string baseName, string tableName)
        {
            try
            {
                if (string.IsNullOrEmpty(tableName)) return;
                string path = GetBasePath(baseName);
                if (string.IsNullOrEmpty(path))
                {
                    return;
                }
                using (var db = new LiteDatabase(path))
                {
                    // The record inserted last is the last one in insertion order.
                    var last = db.GetCollection(tableName).FindAll().LastOrDefault();
                    // An empty table yields null and nothing is removed; the document is deleted
                    // by its _id key.
                    if (last != null)
                    {
                        db.GetCollection(tableName).Delete(last["_id"]);
                    }
                }
            }
            catch (Exception ee)
            {
                HSUCF.WPF.Core.UcfContext.LogError(ee.ToString());
            }
        }

        /// <summary>
        /// Deletes the records whose stored object matches; the match runs on the objects read back,
        /// so it may use reflection that a store query cannot express.
        /// </summary>
        static void DeleteWhere<T>(LiteDatabase db, string tableName, Func<T, bool> match)
        {
            // Works on the untyped collection so that each raw document can be mapped to T and
            // then deleted by its _id.
            var docs = db.GetCollection(tableName);
            // ToList collects every match before any delete runs, so the collection is not changed
            // while it is being enumerated.
            foreach (var doc in docs.FindAll().Where(d => match(db.Mapper.ToObject<T>(d))).ToList())
            {
                docs.Delete(doc["_id"]);
            }
        }

        public void InsertDataToTable<T>(T tarObject, string basename, string tablename)
        {

            try
            {
                // Only the object is checked; an empty basename still writes to a file named ".db"
                // in the folder.
                if (tarObject == null)
                {
                    return;
                }

                string path = InitDBFileByBaseName(basename);


                using (var db = new LiteDatabase(path))
                {
                    var col = db.GetCollection<T>(tablename);
                    // The single insert runs without an explicit transaction, unlike the list
                    // overload below.
                    col.Insert(tarObject);
                }


            }
            catch (Exception ee)
            {
                HSUCF.WPF.Core.UcfContext.LogError(ee.ToString());
            }
        }

        public void InsertDataToTable<T>(List<T> list, string basename, string tablename)
        {

            try
            {
                if (list == null)
                {
                    return;
                }

                string path = InitDBFileByBaseName(basename);


                using (var db = new LiteDatabase(path))
                {
                    // The whole list goes in under one transaction, committed after Insert
                    // returns.
                    db.BeginTrans();
                    {
                        var col = db.GetCollection<T>(tablename);
                        col.Insert(list);
                        db.Commit();
                    }

                }


            }
            catch (Exception ee)
            {
                HSUCF.WPF.Core.UcfContext.LogError(ee.ToString());
            }
        }

        public void ResetDataToTable<T>(List<T> list, string basename, string tablename)
        {
            try
            {
                // A null list returns before the file is opened, so the existing table is kept;
                // ReloadTable instead empties it.
                if (list == null)
                {
                    return;
                }

                string path = InitDBFileByBaseName(basename);
                using (var db = new LiteDatabase(path))
                {
                    // No transaction is open here, so the table is dropped outright and the insert
                    // below recreates it.
                    if (db.CollectionExists(tablename))
                    {
                        db.DropCollection(tablename);
                    }

                    var col = db.GetCollection<T>(tablename);
                    col.Insert(list);

                }


            }
            catch (Exception ee)
            {
                HSUCF.WPF.Core.UcfContext.LogError(ee.ToString());
            }
        }

        public List<T> FindByTable<T>(string basename, string tablename)
        {
            List<T> listv;

            // A missing file yields an empty list and nothing is created. The file is opened
            // outside the try, so errors opening it reach the caller, while read or mapping errors
            // give an empty list.
            string path = GetBasePath(basename);
            if (string.IsNullOrEmpty(path))
            {
                return new List<T>();
            }
            using (var db = new LiteDatabase(path))
            {
                var col = db.GetCollection<T>(tablename);

                try
                {
                    IEnumerable<T> listvv = col.FindAll();
                    listv = listvv.ToList();
                }
                catch
                {
                    listv = new List<T>();
                }
            }
            return listv;
        }

        /// <summary>
        /// Splits the sequence into tasks of 500 elements each and gathers their slices, in task
        /// order, into a local list. It writes two timings to the console: first the time to count
        /// the items, then the time until every slice is gathered.
        /// </summary>
        public void Power1<T>(IEnumerable<T> dfgg)
        {
            List<T> listall = new List<T>();

            var listny1 = dfgg.AsParallel().ToList();

            var sp = new Stopwatch();
            sp.Start();
            int count = dfgg.Count();
            sp.Stop();
            Console.WriteLine("{0}", sp.ElapsedMilliseconds);
            sp.Restart();

            // Number of slices, rounded up: 1201 items give ceil(2.402), so 3 tasks.
            int dfgffff = Convert.ToInt32(Math.Ceiling(count / 500.0));

            Task<List<T>>[] tasks = new Task<List<T>>[dfgffff];

            for (int i = 0; i < dfgffff; i++)
            {
                // The slice index is passed in as the state object instead of being captured, so
                // each task sees its own value of i.
                tasks[i] = Task<List<T>>.Factory.StartNew((object a) =>
                {
                    var aa = (int)a;
                    List<T> listddd = new List<T>();
                    for (int ii = 0; ii < 500; ii++)
                    {
                        // Stops at the end of the data: with 1201 items, task 2 copies indices
                        // 1000 to 1200 and breaks at ii = 201.
                        if (!(ii + 500 * aa < count))
                        {
                            break;
                        }
                        var value = dfgg.ElementAt(ii + 500 * aa);
                        listddd.Add(value);
                    }
                    return listddd;
                }, i);
            }

            // Runs once every task has finished; the method does not wait for this continuation,
            // so listall and the second timing are filled on its own schedule.
            Task.Factory.ContinueWhenAll(tasks, tasksdf =>
            {

                foreach (var item in tasksdf)
                {
                    listall.AddRange(item.Result);
                }
                sp.Stop();
                Console.WriteLine("{0}", sp.ElapsedMilliseconds);

            });




        }


    }
}
