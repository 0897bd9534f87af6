/*
 * Tracks which plugin and panel the main window shows and raises change events, keeps the saved
 * layout list, and holds two navigation histories. LayoutOperation is one shared instance reached
 * through CurLayout; its constructor loads the layout list from UcfContext.PluginOper, and
 * SaveCurrentLayout reloads it after each save so later name checks and LoadLayout see the new
 * entry. AddFallbackItem records plugin/panel switches into fallbacks and DeleteFallbackItem pops
 * them, writing CurPluginId and CurPanelId so their events fire. MenuLinkage keeps a run of menu
 * IDs without adjacent repeats, and HistoryMenuAction keeps a capped back/forward list of
 * HistoryMenu items, newest first, with a movable current node.
 */
using HSUCF.WPF.Core;
using HSUCF.WPF.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using COM.Model;

namespace COM.Layout
{
    /// <summary>
    /// 界面模块
    /// </summary>
    public class LayoutOperation
    {
        #region 属性列表

        /// <summary>
        /// Created once in the static constructor and exposed through CurLayout; the instance
        /// constructor is public, so any other instance has its own layouts and fallbacks.
        /// </summary>
        private static LayoutOperation _Instance;
        private ObservableCollection<LayoutInfo> layouts = new ObservableCollection<LayoutInfo>();
        /// <summary>
        /// Back list of plugin/panel pairs, oldest first; AddFallbackItem keeps it at 9 entries at
        /// most and never drops index 0 except when plugin 1000 resets the whole list.
        /// </summary>
        public ObservableCollection<FallBack> fallbacks = new ObservableCollection<FallBack>();
        public bool IsFallBackFlag = false;//回退列表的标志位
        /// <summary>
        /// Starts at PANELTYPE.None (-1), so the first assignment of any real panel counts as a
        /// change and raises curPanelIdChanged.
        /// </summary>
        private int curPanelId = (int)PANELTYPE.None;
        /// <summary>
        /// Holds the most recent TimeChart or KLine value set through CurPanelId; setting any other
        /// panel leaves it unchanged.
        /// </summary>
        private PANELTYPE lastKineTimeChrtId = PANELTYPE.None;
        private int curPluginId = 0;
        private TrendState isTrendOpen = TrendState.TrendClose;//PTS PLUGIN 是否近飞屏的变量

        public PANELTYPE LastKineTimeChrtId
        {
            get { return lastKineTimeChrtId; }
        }
        /// <summary>
        /// LayoutOperation的单列
        /// </summary>
        public static LayoutOperation CurLayout
        {
            get { return LayoutOperation._Instance; }
        }
        static LayoutOperation()
        {
            _Instance = new LayoutOperation();
        }

        /// <summary>
        /// 当前Panel的Id
        /// </summary>
        public int CurPanelId
        {
            get { return curPanelId; }
            set
            {
                // Assigning the same value is ignored: neither lastKineTimeChrtId nor the event is
                // touched, so handlers run only on real changes.
                if (curPanelId != value)
                {
                    curPanelId = value;
                    // Example: setting 2 (KLine) stores it and makes LastKineTimeChrtId KLine;
                    // then setting 3 (FTen) changes curPanelId but LastKineTimeChrtId stays KLine.
                    if (value == Convert.ToInt32(PANELTYPE.TimeChart) || value == Convert.ToInt32(PANELTYPE.KLine))
                    {
                        lastKineTimeChrtId = (PANELTYPE)value;
                    }
                    // Handlers run synchronously inside the setter after the new value is stored,
                    // so a handler reading CurPanelId sees the new panel.
                    if (curPanelIdChanged != null)
                    {
                        curPanelIdChanged();
                    }
                }
            }
        }
        /// <summary>
        /// 当前Plugin的Id
        /// </summary>
        public int CurPluginId
        {
            get { return curPluginId; }
            set
            {
                // Same rule as CurPanelId: an unchanged value raises no event.
                if (curPluginId != value)
                {
                    curPluginId = value;
                    if (curPluginIdChanged != null)
                    {
                        curPluginIdChanged();
                    }
                }
            }
        }

        /// <summary>
        /// PTS PLUGIN判断TREND是否近飞屏或max等的变量
        /// </summary>
        public TrendState IsTrendOpen
        {
            get { return isTrendOpen; }
            // Plain store with no change event, unlike CurPanelId and CurPluginId.
            set { isTrendOpen = value; }
        }


        #endregion
        #region 事件列表


        /// <summary>
        /// 切换当前Panel的代理
        /// </summary>
        public delegate void CurPanelIdChanged();

        /// <summary>
        /// 切换当前Panel的事件
        /// </summary>
        public event CurPanelIdChanged curPanelIdChanged;

        /// <summary>
        /// 切换当前Plugin的代理
        /// </summary>
        public delegate void CurPluginIdChanged();

        /// <summary>
        /// 切换当前Plugin的事件
        /// </summary>
        public event CurPluginIdChanged curPluginIdChanged;

        #endregion

        #region 枚举

        /// <summary>
        /// Panel类型
        /// </summary>
        public enum PANELTYPE : int
        {
            // the names the main window uses: the quote drawing (the plugin's own view), the K-line and the time chart
            QUOTATION_DRAWING = 0,
            /// <summary>
            /// These aliases share numbers with later members (KLINE and kChart equal KLine, TIME
            /// and fenshichart equal TimeChart, fenTenDays FTen, fenRightDays FOne), so they
            /// compare equal and cannot both be case labels in one switch.
            /// </summary>
            KLINE = KLine,
            TIME = TimeChart,
            TimeChart = 1,
            KLine = 2,
            FTen = 3,
            FOne = 4,
            SepratePrice = 5,
            None = -1,
            fenshichart = TimeChart,
            kChart = KLine,
            fenTenDays = FTen,
            fenRightDays = FOne,
        }

        /// <summary>
        /// Trend状态
        /// </summary>
        public enum TrendState : int
        {
            // the main window's and the trade views' names: the trade panel open, closed, largest, smallest (the
            // first four), at its normal height, hidden, without its tab menu, full screen, shown, half height, and
            // the trade panel placed below or above the quotes
            Open = TrendOpen,
            Close = TrendClose,
            MAX = TrendMax,
            Min = TrendMin,
            Normal = 4,
            Hide = 5,
            HideTabMenu = 6,
            FullScreen = 7,
            // the trade panel (EntrustAll TradeMain) at full screen
            Full = FullScreen,
            Show = 8,
            Half = 9,
            opbottom = 10,
            optop = 11,
            /// <summary>
            /// Open, Close, MAX and Min are aliases of these four (0 to 3) and Full of FullScreen
            /// (7); casting 2 gives a value equal to both MAX and TrendMax.
            /// </summary>
            TrendOpen = 0,
            TrendClose = 1,
            TrendMax = 2,
            TrendMin = 3,
            None = -1,
        }

        #endregion

        #region 初始化
        public LayoutOperation()
        {
            // The list is filled as soon as the static constructor runs; a load failure is logged
            // and leaves it empty.
            this.GetLayouts();
        }
        #endregion

        #region 布局导入&导出
        /// <summary>
        /// 获取布局信息集合
        /// </summary>
        public void GetLayouts()
        {
            try
            {
                // If this call throws, Clear is not reached and the previous contents stay; a
                // failure inside the loop leaves the list partly filled.
                List<LayoutInfo> ls = UcfContext.PluginOper.GetLayoutInfos();
                // The same ObservableCollection is cleared and refilled rather than replaced, so
                // anything observing it receives change notifications.
                layouts.Clear();
                foreach (LayoutInfo l in ls)
                {
                    layouts.Add(l);
                }
            }
            catch (Exception ex)
            {
                UcfContext.LogError(ex.ToString(), "加载布局信息集合时出错");
            }
        }

        /// <summary>
        /// 保存当前布局
        /// </summary>
        /// <param name="name"></param>
        public void SaveCurrentLayout(string name)
        {
            // An empty name does nothing at all: no prompt, no save, no reload.
            if (!name.Equals(string.Empty))
            {
                // Duplicates are checked against the cached list, which is only as current as the
                // last GetLayouts; answering No leaves everything unchanged.
                if (layouts.Any(s => s.Name == name))
                {
                    MessageBoxResult mr = HsMessageBox.Show(Application.Current.MainWindow, "名称已存在，是否覆盖？", LANVOVIKConfig.MsgInfo, MessageBoxButton.YesNo, MessageBoxImage.Asterisk, MessageBoxResult.Yes);
                    if (mr == MessageBoxResult.No)
                    {
                        return;
                    }
                }
                try
                {
                    IEnumerable<string> l = UcfContext.PluginOper.SaveLayouts(name);
                    // Reloads so the new or overwritten layout appears in layouts for later name
                    // checks and LoadLayout.
                    GetLayouts();
                }
                catch (Exception ex)
                {
                    // A failed save is only logged, and the list is not reloaded in that case.
                    UcfContext.LogError(ex.ToString(), null);
                }
            }
        }
        /// <summary>
        /// 加载指定名称的布局
        /// </summary>
        /// <param name="name">布局名称</param>
        public void LoadLayout(string name, bool prompt)
        {
            try
            {
                // Matching is by exact, case-sensitive name; a name not in the list throws from
                // First and ends in the catch, which logs it without opening anything.
                LayoutInfo layoutInfo = this.layouts.Where(s => s.Name == name).First();
                if (layoutInfo != null)
                {
                    // prompt lets callers skip the confirmation; answering No returns before
                    // anything is opened.
                    if (prompt)
                    {
                        MessageBoxResult mr = HsMessageBox.Show(Application.Current.MainWindow, "是否载入布局\"" + layoutInfo.Name + "\"？", LANVOVIKConfig.MsgInfo, MessageBoxButton.YesNo, MessageBoxImage.Asterisk, MessageBoxResult.Yes);
                        if (mr == MessageBoxResult.No)
                        {
                            return;
                        }
                    }
                    // The delegate passed here returns null for every plugin ID it is asked about.
                    UcfContext.PluginOper.OpenLayouts(name, new Func<string, object[]>(pluginID => { return null; }));
                }
            }
            catch (Exception ex)
            {
                UcfContext.LogError(ex.ToString(), null);
            }
        } 
        #endregion

        #region   回退列表
       
        /// <summary>
        /// 添加回退列表的一条记录
        /// </summary>
        /// <param name="pluginID"></param>
        /// <param name="panelID"></param>
        public void AddFallbackItem(int pluginID, int panelID)
        {
            // Cases: an empty list takes the entry; a plugin different from the last entry is
            // appended (plugin 1000 instead replaces the whole list); the same plugin as last is
            // ignored unless it is 1003 on a different panel.
            FallBack fb = new FallBack();
            fb.PluginId = pluginID;
            fb.PanelId = panelID;
            if (fallbacks.Count == 0)
            {
                fallbacks.Add(fb);
            }
            else if (fallbacks.Last().PluginId == pluginID)
            {
                // Only plugin 1003 records panel changes within itself; a repeat of any other last
                // plugin adds nothing.
                if (fallbacks.Last().PluginId == 1003)
                {  //Panel切换需要和上次Panel进行比较
                    if (fallbacks.Last().PanelId != panelID)
                    {   //而且必须是分时k线切换过去的
                        // If the last 1003 entry is on a panel other than TimeChart, KLine or
                        // FTen, or the new panel is FOne, SepratePrice or None, nothing is
                        // recorded.
                        if (fallbacks.Last().PanelId == Convert.ToInt32(PANELTYPE.KLine) || fallbacks.Last().PanelId == Convert.ToInt32(PANELTYPE.TimeChart))
                        {
                            if (panelID == Convert.ToInt32(PANELTYPE.KLine) || panelID == Convert.ToInt32(PANELTYPE.TimeChart))
                            {
                                // Moving between TimeChart and KLine rewrites the last entry in
                                // place. Example: last (1003,1), add (1003,2) gives last (1003,2)
                                // with the count unchanged.
                                fallbacks.Last().PanelId = panelID;
                            }
                            else if (panelID == Convert.ToInt32(PANELTYPE.FTen))
                            {
                                // A full list of 9 drops index 1, not 0, so the oldest entry
                                // survives and the count stays 9.
                                if (fallbacks.Count < 9)
                                {
                                    fallbacks.Add(fb);
                                }
                                else
                                {
                                    fallbacks.RemoveAt(1);
                                    fallbacks.Add(fb);
                                }
                            }
                        }
                        else if (fallbacks.Last().PanelId == Convert.ToInt32(PANELTYPE.FTen))
                        {
                            // From FTen only a move back to TimeChart or KLine is recorded.
                            if (panelID == Convert.ToInt32(PANELTYPE.KLine) || panelID == Convert.ToInt32(PANELTYPE.TimeChart))
                            {
                                if (fallbacks.Count < 9)
                                {
                                    fallbacks.Add(fb);
                                }
                                else
                                {
                                    fallbacks.RemoveAt(1);
                                    fallbacks.Add(fb);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Plugin 1000 restarts the history: the list becomes this one entry.
                if (pluginID == 1000)
                {   //行情界面不进行比较，一定是加的
                    fallbacks.Clear();
                    fallbacks.Add(fb);
                }
                else
                {
                    if (fallbacks.Count < 9)
                    {
                        //PluginID和panelID不需要比较
                        fallbacks.Add(fb);
                    }
                    else
                    {
                        fallbacks.RemoveAt(1);
                        fallbacks.Add(fb);
                    }
                }
            }
        }
        /// <summary>
        /// 删除回退列表的一条记录
        /// </summary>
        /// <returns></returns>
        public bool DeleteFallbackItem()
        {
            // The view shown now; popped entries equal to it are skipped, so a stale record of the
            // current view does not cost an extra back step.
            int pluginId = CurPluginId;   //原PluginID
            int panelId = CurPanelId;     //原PanelID
            bool isFallback = true;//判断回退列表是否空了
            while (true)
            {
                if (fallbacks.Count > 1)
                {
                    // Each pop assigns through the properties, so change events can fire for
                    // skipped entries too; the panel is restored only for plugin 1003, other
                    // plugins keep the current panel.
                    CurPluginId = fallbacks.Last().PluginId;
                    if (CurPluginId == 1003)
                    {
                        CurPanelId = fallbacks.Last().PanelId;
                    }
                    fallbacks.RemoveAt(fallbacks.Count - 1);
                    // Example: now (1005,p), list [(1000,-1),(1003,1),(1005,p)]: the first pass
                    // takes 1005, matches and pops; the second takes (1003,1), pops, differs,
                    // leaves [(1000,-1)] and returns true.
                    if (pluginId != CurPluginId || panelId != CurPanelId)
                    {
                        break;
                    }
                    else
                    {
                        continue;
                    }
                }
                else if (fallbacks.Count == 1)
                {
                    // 回退列表减为1
                    //PluginID生效界面回退到行情界面
                    CurPluginId = fallbacks.Last().PluginId;
                    // The last entry is kept, not removed, and only its plugin is applied; false
                    // tells the caller nothing older remains.
                    isFallback = false;
                    break;
                }
                else  //退到行情界面，CurPluginId和CurPanelId不变
                {
                    // An empty list changes nothing and still returns true.
                    break;
                }
            }
            return isFallback;
        }
       
        #endregion

    }

    /// <summary>
    /// AddMainMenuItem appends an ID unless it equals the last one, so 5,5,7,5 is stored as 5,7,5.
    /// </summary>
    public static class MenuLinkage
    {
        private static int curMenuItem;
        /// <summary>
        /// Plain static value; AddMainMenuItem does not update it.
        /// </summary>
        public static int CurMenuItem
        {
            get { return curMenuItem; }
            set { curMenuItem = value; }
        }

        /// <summary>
        /// 菜单路径链表计算中心
        /// </summary>
        private static List<int> menuItems = new List<int>();

        /// <summary>
        /// 保存菜单路径链表
        /// </summary>
        /// <param name="menuId"></param>
        public static void AddMainMenuItem(int menuId)
        {
            if (menuItems.Count == 0 || menuItems.Last() != menuId)
            {
                menuItems.Add(menuId);
            }
        }


    }
    /// <summary>
    /// 历史菜单的方法类
    /// </summary>
    public class HistoryMenuAction
    {
        //操作类
        private static LinkedListNode<HistoryMenu> HistoryCurrentNode = null;//历史菜单的链表当前结点
        /// <summary>
        /// The newest item is First; Next leads to older items and Previous to newer ones, which is
        /// why IsBack checks Next and IsGo checks Previous.
        /// </summary>
        private static LinkedList<HistoryMenu> HistoryList = new LinkedList<HistoryMenu>();
        /// <summary>
        /// Once adding would exceed this count the oldest (Last) item is dropped, so the list holds
        /// at most 10; a value of 0 or less turns the cap off.
        /// </summary>
        private static int MaxList = 10;//最大历史菜单数量
        public static HistoryMenu CurrentHistory
        {
            // HistoryCurrentNode is null until the first Add, so reading this, IsBack or IsGo
            // before then throws NullReferenceException.
            get { return HistoryCurrentNode.Value; }
        }
        public static bool IsBack
        {
            get
            {
                if (HistoryCurrentNode.Next == null)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }
        public static bool IsGo
        {
            get
            {
                if (HistoryCurrentNode.Previous == null)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }

        }
        /// <summary>
        /// 增加一条历史菜单,同时删除当前项前面的数据
        /// </summary>
        /// <param name="h"></param>
        public static void Add(HistoryMenu h)
        {
            LinkedListNode<HistoryMenu> LLNode;
            LLNode = HistoryList.First;
            if (LLNode != null)
            {
                // Only the newest item is compared: the same MenuID again is ignored even when the
                // current node has moved back, while a repeat of an older item is added anew.
                if (LLNode.Value.MenuID == h.MenuID)
                {
                    return;
                }
            }
            // When the current node is not First, every newer item is discarded before adding.
            // Example: list C,B,A with current B: C is removed, then D is added, giving D,B,A.
            if (HistoryCurrentNode != null && HistoryCurrentNode.Previous != null)
            {
                DelNode(HistoryCurrentNode);//更换位置，里面是往前走的删除，否则报空指针异常；若在删除里也往后走的话数据会丢掉
            }


            if (MaxList > 0)
            {
                // Checked after the truncation above, so discarded newer items make room first.
                if (HistoryList.Count + 1 > MaxList)
                {
                    HistoryList.RemoveLast();
                }
            }
            // The new item becomes both First and current, so IsGo is false after every Add.
            HistoryCurrentNode = new LinkedListNode<HistoryMenu>(h);
            HistoryList.AddFirst(HistoryCurrentNode);//必须放在第一位
        }
        /// <summary>
        /// 往后退一下
        /// </summary>
        public static void Back()
        {
            // Callers should check IsBack first: stepping past the oldest node sets the current
            // node to null and later reads throw.
            HistoryCurrentNode = HistoryCurrentNode.Next;

        }
        /// <summary>
        /// 往前走一下
        /// </summary>
        public static void Go()
        {
            // Callers should check IsGo first, for the same reason as Back.
            HistoryCurrentNode = HistoryCurrentNode.Previous;
        }
        /// <summary>
        /// 删除历史菜单递归
        /// </summary>
        /// <param name="node"></param>
        private static void DelNode(LinkedListNode<HistoryMenu> node)
        {
            // Removes the neighbour newer than node one at a time until node is First; recursion
            // depth equals the number removed, at most 9 under the cap.
            if (node.Previous != null)
            {
                HistoryList.Remove(node.Previous);
                DelNode(node);
            }
            else
            {
                return;
            }
        }

    }
    /// <summary>
    /// 历史记录项
    /// </summary>
    public class HistoryMenu
    {
        //存储类，记录信息点
        private string menuName = string.Empty;
        public string MenuName
        {
            get { return menuName; }
            set { menuName = value; }
        }
        private int menuID;
        /// <summary>
        /// Add compares items only by this ID; MenuName plays no part in duplicate checks.
        /// </summary>
        public int MenuID
        {
            get { return menuID; }
            set { menuID = value; }
        }
        public HistoryMenu()
        {
        }
        /// <summary>
        /// This form leaves MenuName as the empty string.
        /// </summary>
        public HistoryMenu(int w)
        {
            this.menuID = w;
        }
        public HistoryMenu(string t, int w)
        {
            this.menuName = t;
            this.menuID = w;
        }

    }

}
