/*
 * Welcome-page and marquee view model whose methods, as written here, return fixed values (null,
 * zero or true) and leave their arguments and the static fields untouched. The save paths, file
 * names, marquee name and CRC dictionary are static, so one copy is shared by every instance. The
 * two marquee lists are public instance fields that stay null until assigned. It also declares the
 * Win32 GetPrivateProfileString import for reading INI values.
 */
using System.Collections.Generic;
using System.Text;
using HSUCF.WPF.Core;
using System.Runtime.InteropServices;
using Alnonex.Framework.H5Common;
using COM;
using COM.Layout;

namespace LANVOVIK.Controls.Dialog.ViewModel
{
    public class WelcomeInfoViewModel : ViewModelBase
    {
        private static string _welcomeFileSavePathChild = "";
        private static string _appPath = "";
        private static string _newWelcomeFileName = "";

        
        /// <summary>
        /// Stays null until assigned, since nothing shown creates it; initCRCDic, getFileCRC and
        /// editFileCRC do not touch it.
        /// </summary>
        private static Dictionary<string, int> _fileCRCDic;
        private static string _mic1 = "";

        private static string _welcomeFileSavePath = "";
        private static string _fileCRCPath = "";
        private static string _marQueeFileName = "";

        public WelcomeInfoViewModel()
        {

        }

        /// <summary>
        /// 调用h5接口获取文件字节数据
        /// </summary>
        private Alnonex.Framework.H5Common.MsgFile GetH5FileByte(uint fileType, string reqFileName, uint crc)
        {
            return null;
        }
        public string GetWelcomeFilePath(string reqFileName, uint crc)
        {
            string path = null;
            return path;
        }

        public void initCRCDic()
        {
        }

        public int getFileCRC(string name)
        {
            return 0;
        }

        /// <summary>
        /// 存储crc的值
        /// </summary>
        public static void editFileCRC(string name, int crc) 
        {
        }
        /// <summary>
        /// 显示借口
        /// </summary>
        public string ShowWeb()
        {
            return null;
        }
        /// <summary>
        /// 通知跑马灯
        /// </summary>
        public bool ShowMarquee()
        {
            return true;
        }
        /// <summary>
        /// 获取文件字节
        /// </summary>
        public string GetFileByte(uint fileType)
        {
            return null;
        }

        /// <summary>
        /// 获取跑马灯数据
        /// </summary>
        public string GetMarqueeData()
        {
            return null;
        }


        /// <summary>
        /// 公共事件,读取Ini文件中的配置信息
        /// </summary>
        /// <param name="Section">项目名称(如 [TypeName] )</param>
        /// <param name="Key">键</param>
        /// <param name="NoText">没找到时的缺省值</param>
        /// <param name="iniFilePath">联接数据库的文件的全路径,绝对路径</param>
        public string ReadIniData(string Section, string Key, string NoText, string iniFilePath)
        {
            return null;
        }

        /// <summary>
        /// Win32 call that looks up key under section in the INI file at filePath. It copies at
        /// most size characters of the value into retVal and falls back to def when the key is
        /// missing.
        /// </summary>
        [DllImport("kernel32", EntryPoint = "GetPrivateProfileString")]
        private static extern long GetPrivateProfileString(string section, string key, string def,
            StringBuilder retVal, int size, string filePath);
        

         
        /// <summary>
        /// 保存配置到本地,标识是否需要通知框架
        /// </summary>
        public void SaveConfig(bool flag)
        { 
        }

        public System.Collections.Generic.List<string> MarqueeTitleList ;
        public System.Collections.Generic.List<string> MarqueeContentList;
    }
}
