/*
 * Abstract base for main trade window view models. It holds the bound menu list and a last-page
 * ID, and declares the members that subclasses supply: page lookup by ID, layout state, whether a
 * refresh is needed, the main window, a setting string, hot-key IDs and timed entrust work.
 */
using System.Collections.Generic;
using EntrustAll.View;
using COM.Layout;
using COM.XmlOperate;
using COM.Model;
using System.Windows;
using System.Windows.Controls;
using HSUCF.WPF.Core;

namespace EntrustAll.ViewModel
{
    public abstract class TradeMainViewModelBase : ViewModelBase
    {
        /// <summary>
        /// Starts at -1 and is protected so that subclasses can read and assign it.
        /// </summary>
        protected int latestID = -1;
         private List<MenuInfo> lstMenu;
        public List<MenuInfo> LstMenu
        {
            get { return lstMenu; }
            set
            {
                // Raises LstMenu only when a different list instance is assigned.
                if (lstMenu != value)
                {
                    lstMenu = value;
                    OnPropertyChanged("LstMenu");
                }
            }
        }

        public abstract int GetLatestID();//取得最后保存的ID
        public abstract Page GetPage(int id);//取得ID对应页面
        public abstract LayoutOperation.TrendState GetTradeLayout();//获取布局状态
        public abstract bool IsNeedRefresh();//获取是否需要刷新的状态
        public abstract Window GetSysWind();//获取系统的主窗体

        public abstract string GetSetStr();//获取配置的字符串

        public abstract int GetQuickKeyId(System.Windows.Input.Key shutKey);//获取快捷键ID

        public abstract void RefreshTimeEntrust();//定时业务
    }
}
