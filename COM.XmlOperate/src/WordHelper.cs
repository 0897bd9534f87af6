/*
 * Fills Word agreement templates with trade details through Word COM automation and either exports
 * a PDF or saves a document copy. OpenWord decides which party fills the "my" fields and which
 * fills the "opposite" fields, and builds a placeholder-to-value map. It then has DecWordFile
 * restore the protected template into a working .doc under FileOut, and ReplaceToExcel replaces
 * the placeholders and exports a PDF named after the agreement number before the PDF is launched.
 * DecWordFile reads the template's first paragraph and uses its first eight characters, reversed,
 * as the DES key and IV. It decrypts the hex text that follows, reverses the result and
 * Base64-decodes it into the working file's bytes. Export is a separate path that fills ${key}
 * markers in a template under the application base directory and saves the result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using COM.Model;
using HSUCF.WPF.Core;

namespace COM.XmlOperate
{
    /// <summary>
    /// All members are static and each call starts its own Word instance, so no state is kept
    /// between calls apart from files under FileOut.
    /// </summary>
    public class WordHelper
    {
        /// <summary>
        /// 模板文件
        /// </summary>
        private const string templeteFilePath = @"\Config\sys\Resources\挂牌协议电子协议书.doc";

        /// <summary>
        /// Relative folder that is appended to the current directory; OpenWord creates it if it is
        /// missing before any file is written there.
        /// </summary>
        private const string exportFilePath = @"\FileOut\";

        /// <summary>
        /// 生成文件
        /// </summary>
        public const string exportFile = @"\FileOut\挂牌协议电子协议书.doc";

        /// <summary>
        /// 信任申请证据报告模板文件
        /// </summary>
        public const string templeteExchangeEvidenceFilePath = @"\Config\sys\Resources\exchange_evidence_template.docx";

        public const string exportExchangeEvidenceFilePath = @"\FileOut\";

        /// <summary>
        /// 打开word
        /// </summary>
        /// <returns></returns>
        public static bool OpenWord(string otc_prop, string code, string name, string price, string amount, string balance,
            string dateTime, string date, string no, string oppName, string oppAccount, out string result)
        {
            // Becomes true only when a new PDF is produced during this call, so an already
            // existing PDF still returns false even though the message below can end up as
            // success.
            bool bResult = false;
            string myName = string.Empty;
            string oppoAccount = string.Empty;
            string oppoName = string.Empty;
            string myAccount = string.Empty;

            // Any otc_prop that contains the character 1, for example "1" or "10", swaps the
            // parties: the counterparty goes into the my* slots and the logged-in user goes into
            // the oppo* slots.
            if (otc_prop.Contains("1"))
            {
                myName = oppName;
                myAccount = oppAccount;
                oppoName = GlobalData.Account;
                oppoAccount = GlobalData.UserId;
            }
            else
            {
                myName = GlobalData.Account;
                myAccount = GlobalData.UserId;
                oppoName = oppName;
                oppoAccount = oppAccount;
            }

            // Keys are searched as literal text in the working document, and every occurrence is
            // replaced. Add would throw on a repeated key, so each placeholder appears here once.
            // dateTime3 takes the date argument, while dateTime1 and dateTime2 take dateTime.
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("myName1", myName);
            dic.Add("oppoName1", oppoName);
            dic.Add("myAccount1", myAccount);
            dic.Add("oppoAccount1", oppoAccount);
            dic.Add("otcCode1", code);
            dic.Add("otcCode2", code);
            dic.Add("otcName1", name);
            dic.Add("otcName2", name);
            dic.Add("amount1", amount);
            dic.Add("amount2", amount);
            dic.Add("price1", price);
            dic.Add("price2", price);
            dic.Add("balance1", balance);
            dic.Add("balance2", balance);
            dic.Add("dateTime1", dateTime);
            dic.Add("dateTime2", dateTime);
            dic.Add("dateTime3", date);

            ////生成文件夹
            string exportDirectory = Directory.GetCurrentDirectory() + exportFilePath;
            // The PDF export and the decrypted working copy both write into this folder, so it
            // must exist before either step runs.
            if (!Directory.Exists(exportDirectory))
            {
                Directory.CreateDirectory(exportDirectory);
            }

            // The PDF is named only by the agreement number, so calling again with the same number
            // reuses the earlier PDF instead of regenerating it.
            string savePath = Directory.GetCurrentDirectory() + @"\FileOut\" + no + ".pdf";
            string templeteFile = Directory.GetCurrentDirectory() + templeteFilePath;
            string exportFile = Directory.GetCurrentDirectory() + WordHelper.exportFile;

            if (File.Exists(savePath) == false)
            {
                ////判断文件是否存在
                if (File.Exists(templeteFile) == true)
                {
                    // DecWordFile always rewrites the working copy here, so ReplaceToExcel opens a
                    // freshly decrypted template rather than a leftover file.
                    if (DecWordFile(templeteFile, exportFile))
                    {
                        // ReplaceToExcel signals failure with an empty string and success with the
                        // PDF path it was given.
                        if (ReplaceToExcel(no, dic, savePath) == string.Empty)
                        {
                            result = "生成电子协议书失败";
                        }
                        else
                        {
                            result = "生成电子协议书成功";
                            bResult = true;
                        }
                    }
                    else
                    {
                        result = "生成电子协议书失败";
                    }
                }
                else
                {
                    result = "配置文件损坏！";
                }
            }
            else
            {
                result = "文件已存在！";
            }

            //打开文件
            try
            {
                // This block runs whether the PDF was just made or already existed, so an existing
                // file is still opened. In that case the result message is replaced by the success
                // text.
                if (File.Exists(savePath))
                {
                    // Once a PDF exists, the decrypted working .doc is deleted, so later calls
                    // decrypt the template again.
                    if (File.Exists(exportFile))
                    {
                        //文件存在则删除
                        File.Delete(exportFile);
                    }

                    // Launches the PDF through the shell, so it opens in whichever program is
                    // associated with .pdf files.
                    System.Diagnostics.Process.Start(savePath);
                    result = "生成电子协议书成功";
                }
            }
            catch (Exception ex)
            {
                // An error while deleting or launching changes only the message; the return value
                // already reflects whether generation succeeded.
                UcfContext.LogError(ex.ToString(), null);
                result = "读取文件出错";
            }

            return bResult;
        }

        /// <summary>
        /// 解密word
        /// </summary>
        /// <param name="oldFile">需要解密文件</param>
        /// <param name="newFile">解密后存储文件</param>
        /// <returns></returns>
        private static bool DecWordFile(string oldFile, string newFile)
        {
            // Every failure along the chain, such as a missing paragraph, text shorter than eight
            // characters, bad hex, a wrong key or invalid Base64, ends up in the catch and returns
            // false.
            try
            {
                //取word内容
                string strContext = GetFileStream(oldFile);

                // GetFileStream returns an empty string when Word cannot open or read the file.
                if (strContext == string.Empty)
                {
                    return false;
                }
                //截取密钥
                string searchKey = strContext.Substring(0, 8);
                //反转密钥
                searchKey = StrReverse(searchKey);
                //解密字符串
                string base64Str = StrReverse(DecryptString(strContext.Substring(8, strContext.Length - 8), searchKey));

                // Example trace: if the paragraph text is "abcdefgh" followed by hex, the key is
                // "hgfedcba", and the decrypted text is reversed before Base64 decoding.
                if (base64Str != string.Empty)
                {
                    //存储新文件
                    return ByteConvertWord(Convert.FromBase64String(base64Str), newFile);
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary> 
        /// 解密字符串
        /// </summary> 
        /// <param name="inPutString">需要解密的字符串</param> 
        /// <param name="sKey">密钥</param> 
        /// <returns></returns> 
        private static string DecryptString(string inPutString, string sKey)
        {
            //创建加密对象   
            DESCryptoServiceProvider provider = new DESCryptoServiceProvider();

            // Each pair of hex digits becomes one byte, so "0A1B" gives {0x0A, 0x1B}. With an odd
            // length, the last single digit is ignored, and a non-hex pair makes Convert.ToInt32
            // throw.
            byte[] btInput = new byte[inPutString.Length / 2];

            for (int x = 0; x < inPutString.Length / 2; x++)
            {
                int i = (Convert.ToInt32(inPutString.Substring(x * 2, 2), 16));
                btInput[x] = (byte)i;
            }

            //设置密钥及密钥向量   
            provider.Key = Encoding.ASCII.GetBytes(sKey);
            // DES needs an 8-byte key and IV. The same eight ASCII bytes serve as both, and a key
            // of any other length throws when it is assigned.
            provider.IV = Encoding.ASCII.GetBytes(sKey);
            MemoryStream ms = new MemoryStream();
            // The provider's default mode and padding apply (CBC and PKCS7). FlushFinalBlock
            // strips the padding and throws if the key does not match the data.
            CryptoStream cs = new CryptoStream(ms, provider.CreateDecryptor(), CryptoStreamMode.Write);
            cs.Write(btInput, 0, btInput.Length);
            cs.FlushFinalBlock();
            StringBuilder ret = new StringBuilder();

            // The decrypted bytes are decoded with the system's default ANSI code page before the
            // caller reverses and Base64-decodes them.
            return System.Text.Encoding.Default.GetString(ms.ToArray());
        }

        /// <summary>
        /// 字节转换为word文件
        /// </summary>
        /// <param name="data"></param>
        /// <param name="FileName"></param>
        /// <returns></returns>
        private static bool ByteConvertWord(Byte[] data, String FileName)
        {
            FileStream fs = null;
            BinaryWriter bw = null;
            try
            {
                // An empty target path is rejected before any stream is opened.
                if (FileName.Length < 1)
                {
                    return false;
                }
                // An existing file is truncated so that no old bytes remain past the new data.
                // Otherwise CreateNew makes the file and would throw if another process created it
                // in between.
                if (File.Exists(FileName))
                {
                    fs = new FileStream(FileName, FileMode.Truncate);
                }
                else
                {
                    fs = new FileStream(FileName, FileMode.CreateNew);
                }
                bw = new BinaryWriter(fs);
                bw.Write(data, 0, data.Length);
                return true;
            }
            catch (Exception ex)
            {
                UcfContext.LogError(ex.ToString(), null);
                return false;
            }
            finally
            {
                // Closing the writer also closes the underlying stream. The second Close on fs is
                // harmless and still releases the file when the writer was never created.
                if (bw != null)
                {
                    ////关闭BinaryWriter
                    bw.Close();
                }
                if (fs != null)
                {
                    fs.Close();
                }
            }
        }

        /// <summary>
        /// 取word文件内容
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private static string GetFileStream(object fileName)
        {
            // fileName is typed as object because Documents.Open takes its path by ref object.
            Microsoft.Office.Interop.Word.Document doc = null;
            Microsoft.Office.Interop.Word.Application app = null;
            object missing = System.Type.Missing;
            try
            {
                //创建word application
                //实例化word application并打开一个word 文档 
                app = (Microsoft.Office.Interop.Word.Application)System.Activator.CreateInstance(System.Runtime.InteropServices.Marshal.GetTypeFromCLSID(new Guid("000209FF-0000-0000-C000-000000000046")));

                doc = app.Documents.Open(ref fileName,
                ref missing, ref missing, ref missing, ref missing, ref missing,
                ref missing, ref missing, ref missing, ref missing, ref missing,
                ref missing, ref missing, ref missing, ref missing, ref missing);


                // Paragraphs is 1-based, so only the first paragraph is read. The whole encrypted
                // payload must therefore sit in it, and Trim removes the trailing paragraph mark.
                return doc.Paragraphs[1].Range.Text.Trim();
            }
            catch (Exception ex)
            {
                UcfContext.LogError(ex.ToString(), null);
                return string.Empty;
            }
            finally
            {
                // Closes the document and quits this Word instance on success and failure alike.
                if (doc != null)
                {
                    //关闭文档
                    doc.Close(ref missing, ref missing, ref missing);
                }
                if (app != null)
                {
                    //退出word
                    app.Quit(ref missing, ref missing, ref missing);
                }
            }
        }

        private static string ReplaceToExcel(string flag, Dictionary<string, string> dic, string physicNewFile)
        {
            Microsoft.Office.Interop.Word.Application app = null;
            Microsoft.Office.Interop.Word.Document doc = null;

            DateTime now = DateTime.Now;
            string newFile = now.ToString("yyyyMMddHHmmssss") + ".doc";
            try
            {
                //创建word application
                //实例化word application并打开一个word 文档 
                app = (Microsoft.Office.Interop.Word.Application)System.Activator.CreateInstance(System.Runtime.InteropServices.Marshal.GetTypeFromCLSID(new Guid("000209FF-0000-0000-C000-000000000046")));

                // The path is held as object for the ref parameter of Open and also as a string
                // for the File.Exists check.
                object tem = Directory.GetCurrentDirectory() + exportFile;

                string tmpPath = Directory.GetCurrentDirectory() + exportFile;

                // The working copy is rebuilt only when it is missing. If the template is missing
                // too, Open below throws and the method returns an empty string.
                if (!File.Exists(tmpPath))
                {
                    string templeteFile = Directory.GetCurrentDirectory() + templeteFilePath;
                    //判断文件是否存在
                    if (File.Exists(templeteFile) == true)
                    {
                        if (!DecWordFile(templeteFile, tmpPath))
                        {
                            return string.Empty;
                        }
                    }
                }

                object missing = System.Reflection.Missing.Value;

                doc = app.Documents.Open(ref tem,
                     ref missing, ref missing, ref missing, ref missing, ref missing,
                     ref missing, ref missing, ref missing, ref missing, ref missing,
                     ref missing, ref missing, ref missing, ref missing, ref missing);

                // wdReplaceAll is passed as the Replace argument of Execute, so each key is
                // replaced everywhere in the document in a single call.
                object replace = Microsoft.Office.Interop.Word.WdReplace.wdReplaceAll;
                //遍历replace字典中的键  
                foreach (var item in dic)
                {

                    // Formatting criteria left from a previous search would otherwise limit what
                    // matches, so they are cleared before every key.
                    app.Selection.Find.Replacement.ClearFormatting();
                    app.Selection.Find.ClearFormatting();
                    //查找到key替换成value
                    app.Selection.Find.Text = item.Key;
                    app.Selection.Find.Replacement.Text = item.Value;
                    app.Selection.Find.Execute(ref missing
                    , ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing
                    , ref missing, ref missing, ref replace, ref missing, ref missing, ref missing, ref missing);
                }

                // Save this document in PDF format. 
                doc.ExportAsFixedFormat(
                    outputFileName: physicNewFile,
                    exportFormat: Microsoft.Office.Interop.Word.WdExportFormat.wdExportFormatPDF);
                return physicNewFile;
            }
            catch (ThreadAbortException ex)
            {
                UcfContext.LogError(ex.ToString(), null);
                return string.Empty;
            }
            catch (System.Exception ex)
            {
                UcfContext.LogError(ex.ToString(), null);
                return string.Empty;
            }
            finally
            {
                // Closing without saving keeps the working copy as the plain decrypted template,
                // so placeholders from one agreement never leak into the next.
                if (doc != null)
                {
                    //关闭文档
                    object saveChanges = Microsoft.Office.Interop.Word.WdSaveOptions.wdDoNotSaveChanges;
                    object missing = System.Reflection.Missing.Value;
                    doc.Close(ref saveChanges, ref missing, ref missing);
                }
                if (app != null)
                {
                    //退出word
                    app.Quit();
                }
            }
        }

        /// <summary> 
        /// 字符串反序 
        /// </summary> 
        /// <param name="strText"></param> 
        /// <returns>反序后的字符串</returns> 
        private static string StrReverse(string strText)
        {
            // Reverses the text one UTF-16 char at a time; for example, "abc" becomes "cba".
            char[] charAry = strText.ToCharArray();
            Array.Reverse(charAry);
            return new string(charAry);
        }

        /// <summary>
        ///  导出文件
        /// </summary>
        /// <param name="tempFilePath">模板文件路径</param>
        /// <param name="outPath">导出文件名</param>
        /// <param name="data">变量</param>
        public static bool Export(string tempFilePath, string outPath, Dictionary<string, string> data)
        {
            // Becomes true only after SaveAs2 returns; any exception leaves it false after
            // logging.
            bool bResult = false;
            // Unlike OpenWord, the template path here is resolved against the application base
            // directory, not the current directory.
            string baseDirectory = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;

            Microsoft.Office.Interop.Word.Application app = null;
            Microsoft.Office.Interop.Word.Document doc = null;
            try
            {
                //创建word application
                //实例化word application并打开一个word 文档 
                app = (Microsoft.Office.Interop.Word.Application)System.Activator.CreateInstance(System.Runtime.InteropServices.Marshal.GetTypeFromCLSID(new Guid("000209FF-0000-0000-C000-000000000046")));
                // tempFilePath is appended to the base directory unchanged, so it is expected to
                // start with a separator, like the path constants above.
                object tem = baseDirectory + tempFilePath;
                object missing = System.Reflection.Missing.Value;
                doc = app.Documents.Open(ref tem,
                 ref missing, ref missing, ref missing, ref missing, ref missing,
                 ref missing, ref missing, ref missing, ref missing, ref missing,
                 ref missing, ref missing, ref missing, ref missing, ref missing);



                object replace = Microsoft.Office.Interop.Word.WdReplace.wdReplaceAll;
                //遍历replace字典中的键  
                foreach (var item in data)
                {

                    app.Selection.Find.Replacement.ClearFormatting();
                    app.Selection.Find.ClearFormatting();

                    // Each key is wrapped as a marker, so the key "name" replaces every "${name}"
                    // in the document.
                    string key = "${" + item.Key + "}";
                    //查找到${key}替换成value
                    app.Selection.Find.Text = key;
                    app.Selection.Find.Replacement.Text = item.Value;
                    app.Selection.Find.Execute(ref missing
                   , ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing
                   , ref missing, ref missing, ref replace, ref missing, ref missing, ref missing, ref missing);
                }

                //保存doc文档
                object saveAsPath = outPath;
                // Saves to outPath exactly as given, without prefixing any directory, and leaves
                // the template file unchanged.
                doc.SaveAs2(ref saveAsPath, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing
                    , ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing);
                bResult = true;
            }
            catch (ThreadAbortException ex)
            {
                UcfContext.LogError(ex.ToString(), null);
            }
            catch (System.Exception ex)
            {
                UcfContext.LogError(ex.ToString(), null);
            }
            finally
            {
                // The document and Word are released in every case, including after a failed open
                // or save.
                if (doc != null)
                {
                    //关闭文档
                    doc.Close();
                }
                if (app != null)
                {
                    //退出word
                    app.Quit();
                }
            }

            return bResult;
        }
    }
}
