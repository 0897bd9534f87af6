/*
 * Runs a message-center window with four tabs: notices, notifications, news and in-site mail. Each
 * tab has a DataGrid bound to an ObservableCollection, plus a parallel List of the same row
 * objects that is checked before a row is marked read. Searches and page changes go through
 * T2Operate with a yyyyMMdd date range, a title filter, a page size and a page number.
 * ConvertNotice or ConvertMailList turns the returned DataTable into MsgInfo items, from which the
 * handlers rebuild the bound rows and the pager totals. Selecting a row shows its detail in the
 * labels and the embedded browser, and an unread row read there invokes Refresh. The constructor's
 * type argument picks the starting tab and the default-row rules, and Loaded must bind the grids
 * before any query fills them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using COM.Model;
using HSUCF.WPF.Controls;
using LANVOVIK.Controls.Util;
using System.Windows.Documents;
using COM.T2;
using HSUCF.Communication;
namespace LANVOVIK.Controls.Dialog.View
{
    /// <summary>
    /// 消息中心界面逻辑
    /// </summary>
    public partial class MsgCenter : HsWindow
    {

        #region 私有变量   
        /// <summary>
        /// These four collections become the grids' ItemsSource in Loaded. The handlers refill them
        /// in place with Clear and Add, so each grid keeps its binding and updates as rows change.
        /// </summary>
        private ObservableCollection<NewsList> _announceTitleList;//公告列表，界面数据
        private ObservableCollection<NewsList> _notifyTitleList;//消息通知列表，界面数据
        private ObservableCollection<NewsList> _newsTitleList;//新闻消息列表，界面数据
        private ObservableCollection<NewsList> _mailTitleList;//站内信消息，界面数据
        
        /// <summary>
        /// These lists hold the same NewsList objects as the bound collections wherever a handler
        /// adds one row object to both. The selection handlers mark a row read only when it is
        /// found in the list for its tab.
        /// </summary>
        private List<NewsList> _announceList;  //公告列表
        private List<NewsList> _notifyList;    //通知列表
        private List<NewsList> _newsList;      //信息列表
        private List<NewsList> _mailList;      //站内信消息

        /// <summary>
        /// Invoked through ?. after a row turns from unread to read, so the owner may leave it
        /// null. The tab then simply updates its own row.
        /// </summary>
        public RefreshDelegate Refresh; //回调函数

        /// <summary>
        /// "0" to "3" picks notices, notifications, news or mail. Loaded treats an empty value like
        /// "0" and any other value like "3". The Set*SelectedIndex methods send empty or unknown
        /// values to their default branch.
        /// </summary>
        private string _noticeType;  //消息中心类型
        /// <summary>
        /// Holds the last page returned by ConvertNotice. GetNoticeCallback and GetNewsCallback
        /// build their rows from this list, not from the DataTable they receive, so it must be
        /// filled before either callback runs.
        /// </summary>
        private List<MsgInfo> msgNoticeList;    //条件查询消息列表，所有的查询都取条件查询中的该列表
        private List<MsgInfo> mailList;    //条件查询消息列表，所有的查询都取条件查询中的该列表

        private string _noticeCode;   //代码，跳转到目标代码中相应的消息

        private bool _isMqFirstPopup;   //是否是mq初次弹出（当日首次弹出）

        private string strHtml;
        #endregion
        private bool isLoad = false;
        private bool _isLoaded;
        #region 消息详情属性
        /// <summary>
        /// 总记录数
        /// </summary>
        private int totalCount;
        /// <summary>
        /// 页码
        /// </summary>
        private int pageNo;
        /// <summary>
        /// 每页行数
        /// </summary>
        private int pageSize = 10;

        #endregion

        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="noticeType">弹出消息中心制定类型</param>
        /// <param name="noticeCode">代码</param>
        public MsgCenter(string noticeType = "", string noticeCode = "")
        {           
            // The XAML controls exist only after this call. Nothing here touches the grids or
            // pickers, because their sources and default values are set in Loaded.
            InitializeComponent();
            //查询时间设置默认值，在方法OnMsgBoxCenter_Loaded中设置，因为要起Datepicker加载完毕之后设置            

            _announceTitleList = new ObservableCollection<NewsList>();
            // All eight collections are created empty before Loaded binds them, so the Clear,
            // Count and Contains calls in the handlers find objects even before the first query.
            _notifyTitleList = new ObservableCollection<NewsList>();
            _newsTitleList = new ObservableCollection<NewsList>();
            _mailTitleList = new ObservableCollection<NewsList>();
            _announceList = new List<NewsList>();
            _notifyList = new List<NewsList>();
            _newsList = new List<NewsList>();
            _mailList = new List<NewsList>();

            // Only stored here. Loaded reads it to pick the tab, and the Set*SelectedIndex methods
            // read it to pick which grid gets its first row selected.
            _noticeType = noticeType;                                 
            _isMqFirstPopup = false;                        
            _noticeCode = noticeCode;

        }
        #endregion

        #region    主界面程序事件
        /// <summary>
        /// 界面Load
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMsgBoxCenter_Loaded(object sender, RoutedEventArgs e)
        {
            // Only the creation event is hooked here. The AddressChanged handler is attached once
            // the browser control reports it exists, so it is not bound to a browser that is not
            // ready yet.
            wbDetail.AfterBrowserCreated += WbDetail_AfterBrowserCreated;

            // The default range is the last seven days up to now. CheckQueryDate compares only the
            // date parts, so this gives 7 days, well inside its 90-day limit.
            dtpStart.Value = DateTime.Now.AddDays(-7);
            dtpEnd.Value = DateTime.Now;//默认查询起止时间
            // From here on each grid shows its collection directly. A later Clear or Add in a
            // query handler is what the user sees, with no rebinding.
            dgMail.ItemsSource = _mailTitleList;
            dgMESSAGE.ItemsSource = _notifyTitleList;
            dgNEWS.ItemsSource = _newsTitleList;
            dgNOTICE.ItemsSource = _announceTitleList;
            // The tab index follows the type: "" or "0" gives tab 0 (notices), "1" gives tab 1
            // (notifications), "2" gives tab 2 (news), and "3" or any other text such as "9" gives
            // tab 3 (mail).
            if (String.IsNullOrEmpty(_noticeType) || _noticeType.Equals("0"))
                tabMain.SelectedIndex = 0;
            else if (_noticeType.Equals("1"))
                tabMain.SelectedIndex = 1;
            else if (_noticeType.Equals("2"))
                tabMain.SelectedIndex = 2;
            else
                tabMain.SelectedIndex = 3;
            

        }

        private void WbDetail_AfterBrowserCreated(object sender, EventArgs e)
        {
            // Every address change in the detail browser now goes to wbDetail_AddressChanged,
            // which decides whether the page stays inside the window or opens in the system
            // browser.
            wbDetail.AddressChanged += wbDetail_AddressChanged;
        }

        /// <summary>
        /// 公告标题栏行选择事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDgNOTICE_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The grid is taken from sender, and the handler leaves when sender is not a DataGrid.
            DataGrid dataGrid = sender as DataGrid;
            if (dataGrid == null)
                return;
            // The busy indicator is shown before the row check, so it runs even when the selection
            // was only cleared.
            dgNOTICE.ShowBusyIndicator();
            // SelectedItem is null after a selection is cleared, for example by the SelectedIndex
            // = -1 resets in the tab handler and the Set*SelectedIndex methods. Those resets end
            // here without a T2 call.
            NewsList list = dataGrid.SelectedItem as NewsList;
            if (list == null)
                return;

            // Only rows held in _announceList and still flagged "0" turn read here.
            // The notice is read through T2 (its detail by code), which marks it read on the server;
            // the main window then refreshes its mail icon. The detail is shown from the reply.
            NewsInfo info = ReadNotice(list, _announceList);
            // A null result means the server returned no notice, and the detail panel keeps
            // whatever it showed before.
            if (info != null)
                SetNewsInfo(info);

        }
        
        private void CallbackDetail(IT2ESBMessage esbmsg, DataTable dataTable)
        {
            // The method returns on a nonzero ErrorNo, a null table or an empty table, so the
            // column reads below always have a first row to index.
            if (esbmsg.ErrorNo != 0 || dataTable == null || dataTable.Rows.Count < 1)
            {
                return;
            }
            // Only the first row is read. Its notice_title and notice_content go into a new
            // NewsInfo, and an empty title ends the method.
            NewsInfo info = new NewsInfo { NoticeTitle = dataTable.Rows[0]["notice_title"].ToString(), NoticeContent = dataTable.Rows[0]["notice_content"].ToString() };
            if (string.IsNullOrEmpty(info.NoticeTitle))
                return;
        }

        /// <summary>
        /// 消息标题栏行选择事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDgMESSAGE_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            
            DataGrid dataGrid = sender as DataGrid;
            // Here the busy indicator is shown before the sender check as well as before the row
            // check.
            dgMESSAGE.ShowBusyIndicator();
            if (dataGrid == null)
                return;
            NewsList list = dataGrid.SelectedItem as NewsList;
            if (list == null)
                return;
            if (list != null)
            {
                // A row with an empty InfoNo is swapped for the first notification. The grid shows
                // _notifyTitleList, so a selected row means that collection holds at least one
                // item and index 0 exists. For example, a row whose InfoNo is "" reads the code of
                // row 0 instead.
                if (string.IsNullOrEmpty(list.InfoNo))
                {
                    list = _notifyTitleList[0];
                }
            }
            // The notice is read through T2 (its detail by code), which marks it read on the server;
            // the main window then refreshes its mail icon. The detail is shown from the reply.
            NewsInfo info = ReadNotice(list, _notifyList);
            if (info != null)
                SetNewsInfo(info);
        }

        /// <summary>
        /// 新闻消息列表选择事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDgNEWS_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DataGrid dataGrid = sender as DataGrid;
            // The news tab follows the notice tab: busy indicator, row check, then a read by
            // notice code.
            dgNEWS.ShowBusyIndicator();
            if (dataGrid == null)
                return;
            NewsList list = dataGrid.SelectedItem as NewsList;
            if (list == null)
                return;
            // The notice is read through T2 (its detail by code), which marks it read on the server;
            // the main window then refreshes its mail icon. The detail is shown from the reply.
            NewsInfo info = ReadNotice(list, _newsList);
            if (info != null)
                SetNewsInfo(info);
        }



        /// <summary>
        /// 站内信消息列表选择事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDgMail_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DataGrid dataGrid = sender as DataGrid;
            // Mail rows carry their own detail, so no T2 detail call is made here. Only the read
            // mark goes to the server.
            dgMail.ShowBusyIndicator();
            if (dataGrid == null)
                return;
            NewsList list = dataGrid.SelectedItem as NewsList;
            if (list == null)
                return;
            // Opening a mail marks it read on the server (T2 mail by id); the main window then refreshes
            // its mail icon. The mail is shown from its row.
            if (_mailList.Contains(list) && list.Read == "0" && T2Operate.ReadMailInfo(list.InfoNo))
            {
                list.Read = "1";
                Refresh?.Invoke();
            }
            // NewsInfo is set only on rows built in MailPagination_PageIndexChanged. A mail row
            // without it leaves the detail panel as it was.
            if (list.NewsInfo != null)
                SetNewsInfo(list.NewsInfo);
        }

        /// <summary>
        /// 设置消息详情
        /// </summary>
        /// <param name="info"></param>
        private void SetNewsInfo(NewsInfo info)
        {
            // A null CreateOperator or GmtCreate shows only the label prefix.
            txtTitle.Content = info.NoticeTitle;
            // The two labels are the fixed prefixes for the publishing department and the publish
            // time, joined to the notice's values.
            txtCreator.Content = "发布部门：" + info.CreateOperator;
            txtTime.Content = "发布时间：" + info.GmtCreate;
            // The body is HTML and is rendered by the embedded browser. Links the user follows in
            // it reach wbDetail_AddressChanged.
            wbDetail.HtmlContent = info.NoticeContent;           
        }

        #endregion

        #region 公共方法

        /// <summary>
        /// 设置消息公告列表默认选中项
        /// </summary>
        private void SetNoticeSelectedIndex()
        {
            // Each case first sets -1 and then 0. WPF raises SelectionChanged only when the index
            // changes, so going through -1 makes a first row that was already selected load its
            // detail again. For type "0", 5 notices select row 0 and no notices give -1.
            switch (_noticeType)
            {
                case "0":
                {
                    dgNOTICE.SelectedIndex = -1;                                      
                    dgNOTICE.SelectedIndex = _announceTitleList.Count > 0 ? 0 : -1;
                    }
                    break;
                case "1":
                    {
                        dgMESSAGE.SelectedIndex = -1;
                        dgMESSAGE.SelectedIndex = _notifyTitleList.Count > 0 ? 0 : -1;
                    }
                    break;
                case "2":
                    {
                        dgNEWS.SelectedIndex = -1;
                        dgNEWS.SelectedIndex = _newsTitleList.Count > 0 ? 0 : -1;
                    }
                    break;
                case "3":
                {
                    dgMail.SelectedIndex = -1;
                    dgMail.SelectedIndex = _mailTitleList.Count > 0 ? 0 : -1;
                }
                    break;
                default:
                    {
                        // With no known type, the first non-empty tab in the order notices,
                        // notifications, news, mail gets its row 0 selected. The guard has already
                        // checked Count, so each inner test gives 0. When every list is empty, the
                        // notice grid is set to -1.
                        if (_announceTitleList.Count > 0)
                        {
                            dgNOTICE.SelectedIndex = -1;
                            dgNOTICE.SelectedIndex = _announceTitleList.Count > 0 ? 0 : -1;
                        }
                        else if (_notifyTitleList.Count > 0)
                        {
                            dgMESSAGE.SelectedIndex = -1;
                            dgMESSAGE.SelectedIndex = _notifyTitleList.Count > 0 ? 0 : -1;
                        }
                        else if (_newsTitleList.Count > 0)
                        {
                            dgNEWS.SelectedIndex = -1;
                            dgNEWS.SelectedIndex = _newsTitleList.Count > 0 ? 0 : -1;
                        }
                        else if (_mailTitleList.Count > 0)
                        {
                            dgMail.SelectedIndex = -1;
                            dgMail.SelectedIndex = _mailTitleList.Count > 0 ? 0 : -1;
                        }
                        else
                        {
                            dgNOTICE.SelectedIndex = -1;
                            dgNOTICE.SelectedIndex = _announceTitleList.Count > 0 ? 0 : -1;
                        }
                    }

                    break;
            }         
           

        }

        /// <summary>
        /// 设置消息广播列表默认选中项
        /// </summary>
        private void SetMsgSelectedIndex()
        {
            // This sets only the notification grid. Type "0" clears it. Types "1", "2" and "3"
            // select its first row when it has one, so news and mail types also select a
            // notification row.
            switch (_noticeType)
            {
                case "0":
                    dgMESSAGE.SelectedIndex = -1;
                    break;
                case "1":
                    {
                        dgMESSAGE.SelectedIndex = -1;
                        dgMESSAGE.SelectedIndex = _notifyTitleList.Count > 0 ? 0 : -1;
                    }
                    break;
                case "2":
                    {
                        dgMESSAGE.SelectedIndex = -1;
                        dgMESSAGE.SelectedIndex = _notifyTitleList.Count > 0 ? 0 : -1;
                    }
                    break;
                case "3":
                    {
                        dgMESSAGE.SelectedIndex = -1;
                        dgMESSAGE.SelectedIndex = _notifyTitleList.Count > 0 ? 0 : -1;
                    }
                    break;
                default:
                    {
                        // Default case traced: notices present gives -1. No notices but
                        // notifications present gives row 0. With only news or only mail present,
                        // the notification collection is empty, so the ternary gives -1.
                        if (_announceTitleList.Count > 0)
                        {
                            dgMESSAGE.SelectedIndex = -1;
                        }
                        else if (_notifyTitleList.Count > 0)
                        {
                            dgMESSAGE.SelectedIndex = -1;
                            dgMESSAGE.SelectedIndex = _notifyTitleList.Count > 0 ? 0 : -1;
                        }
                        else if (_newsTitleList.Count > 0)
                        {
                            dgMESSAGE.SelectedIndex = -1;
                            dgMESSAGE.SelectedIndex = _notifyTitleList.Count > 0 ? 0 : -1;
                        }
                        else if (_mailTitleList.Count > 0)
                        {
                            dgMESSAGE.SelectedIndex = -1;
                            dgMESSAGE.SelectedIndex = _notifyTitleList.Count > 0 ? 0 : -1;
                        }
                        else
                        {
                            dgMESSAGE.SelectedIndex = -1;
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// 设置站内信列表默认选中项
        /// </summary>
        private void SetMailSelectedIndex()
        {
            // Only type "3", or an unknown type with the three other collections empty and at
            // least one mail, selects mail row 0. Every other path leaves the mail grid with no
            // selection.
            switch (_noticeType)
            {
                case "0":
                {
                    dgMail.SelectedIndex = -1;
                }
                    break;
                case "1":
                    {
                        dgMail.SelectedIndex = -1;
                    }
                    break;
                case "2":
                    {
                        dgMail.SelectedIndex = -1;
                    }
                    break;
                case "3":
                    {
                        dgMail.SelectedIndex = -1;
                        dgMail.SelectedIndex = _mailTitleList.Count > 0 ? 0 : -1;
                    }
                    break;
                default:
                    {
                        // The branches test the other tabs first. For example, 2 notices and 4
                        // mails clear the mail grid, while 0 notices, 0 notifications, 0 news and
                        // 4 mails select mail row 0.
                        if (_announceTitleList.Count > 0)
                        {
                            dgMail.SelectedIndex = -1;
                        }
                        else if (_notifyTitleList.Count > 0)
                        {
                            dgMail.SelectedIndex = -1;
                        }
                        else if (_newsTitleList.Count > 0)
                        {
                            dgMail.SelectedIndex = -1;
                        }
                        else if (_mailTitleList.Count > 0)
                        {
                            dgMail.SelectedIndex = -1;
                            dgMail.SelectedIndex = _mailTitleList.Count > 0 ? 0 : -1;
                        }
                        else
                        {
                            dgMail.SelectedIndex = -1;
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// 设置消息新闻列表默认选中项
        /// </summary>
        private void SetNewsSelectedIndex()
        {
            // Type "2" selects the first news row when there is one. Types "0", "1" and "3" clear
            // the news grid.
            switch (_noticeType)
            {
                case "0":
                {
                    dgNEWS.SelectedIndex = -1;
                }
                    break;
                case "1":
                {
                    dgNEWS.SelectedIndex = -1;
                }
                    break;
                case "2":
                    {
                        dgNEWS.SelectedIndex = -1;
                        dgNEWS.SelectedIndex = _newsTitleList.Count > 0 ? 0 : -1;
                    }
                    break;
                case "3":
                {
                    dgNEWS.SelectedIndex = -1;
                }
                    break;
                default:
                    {
                        // With an unknown type, news row 0 is selected only when notices and
                        // notifications are empty and news has rows. When only mail has rows, the
                        // empty branch leaves the news selection unchanged.
                        if (_announceTitleList.Count > 0)
                        {
                            dgNEWS.SelectedIndex = -1;
                        }
                        else if (_notifyTitleList.Count > 0)
                        {
                            dgNEWS.SelectedIndex = -1;
                        }
                        else if (_newsTitleList.Count > 0)
                        {
                            dgNEWS.SelectedIndex = -1;
                            dgNEWS.SelectedIndex = _newsTitleList.Count > 0 ? 0 : -1;
                        }
                        else if (_mailTitleList.Count > 0)
                        {
                        }
                        else
                        {
                            dgNEWS.SelectedIndex = -1;
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// 选项卡选择事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnTabMain_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged is a routed event that also bubbles up from the DataGrids inside
            // the tabs. This check keeps row clicks from re-running the tab logic, so only a real
            // tab switch gets past it.
            if (!ReferenceEquals(e.OriginalSource, tabMain))
                return;
            #region 消息广播
            // Tab indexes match the _noticeType mapping in Loaded: 0 notices, 1 notifications, 2
            // news, 3 mail. The notice grid's selection is cleared, so its row is reloaded when
            // picked again.
            if (this.tabMain.SelectedIndex == 1)
            {
                dgNOTICE.SelectedIndex = -1;
                // The grid's welcome control is shown only while the notification collection is
                // empty. The watermark rule built on the LetterTitle property is checked once
                // here, on switching to the tab.
                var wl = GridViewHelper.GetWelcomeControl(dgMESSAGE);
                dgNOTICE.Visibility = Visibility.Hidden;
                dgMESSAGE.Visibility = Visibility.Visible;
                var pr = new PropertyRule(_notifyTitleList, "LetterTitle");
                var wr = new WatermarkRule(wl) { Source = pr };
                wl.Visibility = _notifyTitleList.Count > 0 ? Visibility.Hidden : Visibility.Visible;
                wr.Check();
            }
            #endregion
            #region 公告通知
            if (this.tabMain.SelectedIndex == 0)
            {
                // Clearing the notice selection on arrival means that re-picking the previous row
                // is a change again. The row's detail then reloads through
                // OnDgNOTICE_SelectionChanged.
                dgNOTICE.SelectedIndex = -1;
                var wl = GridViewHelper.GetWelcomeControl(dgNOTICE);
                dgNOTICE.Visibility = Visibility.Visible;
                dgMESSAGE.Visibility = Visibility.Hidden;
                var pr = new PropertyRule(_announceTitleList, "LetterTitle");
                var wr = new WatermarkRule(wl) { Source = pr };
                wl.Visibility = _announceTitleList.Count > 0 ? Visibility.Hidden : Visibility.Visible;
                wr.Check();
            }
            #endregion
            #region 新闻消息
            if (this.tabMain.SelectedIndex == 2)
            {
                // The same pattern applies to news: clear its selection, show its grid, and show
                // the welcome control only while _newsTitleList has no rows.
                dgNEWS.SelectedIndex = -1;
                var wl = GridViewHelper.GetWelcomeControl(dgNEWS);
                dgNEWS.Visibility = Visibility.Visible;
                dgNOTICE.Visibility = Visibility.Hidden;
                var pr = new PropertyRule(_newsTitleList, "LetterTitle");
                var wr = new WatermarkRule(wl) { Source = pr };
                wl.Visibility = _newsTitleList.Count > 0 ? Visibility.Hidden : Visibility.Visible;
                wr.Check();
            }
            #endregion
            #region 站内信
            if (this.tabMain.SelectedIndex == 3)
            {
                // The mail tab clears its selection and shows the mail grid. The welcome control
                // stays visible until MailPagination_PageIndexChanged fills _mailTitleList.
                dgMail.SelectedIndex = -1;
                var wl = GridViewHelper.GetWelcomeControl(dgMail);
                dgMail.Visibility = Visibility.Visible;
                dgNOTICE.Visibility = Visibility.Hidden;
                var pr = new PropertyRule(_mailTitleList, "LetterTitle");
                var wr = new WatermarkRule(wl) { Source = pr };
                wl.Visibility = _mailTitleList.Count > 0 ? Visibility.Hidden : Visibility.Visible;
                wr.Check();
            }
            #endregion
        }

        #endregion

        #region 查询消息信息
        /// <summary>
        /// 消息信息第x页
        /// </summary>
        /// <param name="o"></param>
        /// <param name="e"></param>
        private void MsgPagination_PageIndexChanged(DependencyObject o, PageIndexChangedEventArgs e)
        {
            int intOldValue = e.OldValue;
            int intNewValue = e.NewValue;
            // Only a real page change queries. Raising the event with the same old and new page
            // does nothing.
            if (intOldValue != intNewValue)
            {
                pageNo = msgPagination.CurrentPageIndex;

                // Both pickers must hold a date here, because .Value on an empty DateTime? throws.
                // The result is kept only in msgNoticeList and the totalCount field. No grid
                // collection is rebuilt in this handler.
                msgNoticeList = ConvertNotice(dtpStart.Value.Value.ToString("yyyyMMdd"), dtpEnd.Value.Value.ToString("yyyyMMdd"), txbTitle.Text, pageSize, pageNo, ref totalCount);


            }
        }

        /// <summary>
        /// 邮件信息第x页
        /// </summary>
        /// <param name="o"></param>
        /// <param name="e"></param>
        private void MailPagination_PageIndexChanged(DependencyObject o, PageIndexChangedEventArgs e)
        {
            int intOldValue = e.OldValue;
            int intNewValue = e.NewValue;
            if (intOldValue != intNewValue)
            {
                pageNo = mailPagination.CurrentPageIndex;
                // This local shadows the totalCount field. ConvertMailList writes the field and
                // copies it back into this local through ref, and the pager below reads the local.
                int totalCount = 0;
                List<MsgInfo> mailList = ConvertMailList(dtpStart.Value.Value.ToString("yyyyMMdd"), dtpEnd.Value.Value.ToString("yyyyMMdd"), txbTitle.Text, pageSize, pageNo, ref totalCount);

                // The bound collection is emptied even when the new page has no rows, so an empty
                // page shows an empty grid and the welcome control.
                _mailTitleList.Clear();
                if (mailList != null && mailList.Count > 0)
                {
                    // _mailList is created only if missing and otherwise emptied, so it holds
                    // exactly the rows of the current page. The Contains check in the mail
                    // selection handler depends on this.
                    if (_mailList == null)
                    {
                        _mailList = new List<NewsList>();
                    }
                    else
                    {
                        _mailList.Clear();
                    }

                    foreach (MsgInfo pendingMsgInfo in mailList)
                    {
                        if (pendingMsgInfo != null)
                        {
                            // One row object for the bound grid collection and _mailList, which the
                            // selection handler checks by reference.
                            NewsList row = new NewsList
                            {
                                Read = pendingMsgInfo.Read == "1" ? "1" : "0",
                                LetterTitle = pendingMsgInfo.Title,
                                time = pendingMsgInfo.Time,
                                InfoNo = pendingMsgInfo.Index,
                                NewsInfo = new NewsInfo { NoticeTitle = pendingMsgInfo.Title, CreateOperator = pendingMsgInfo.SenderName, GmtCreate = pendingMsgInfo.Time, NoticeContent = pendingMsgInfo.Content }
                            };
                            _mailTitleList.Add(row);
                            _mailList.Add(row);
                        }
                    }
                }


                // The pager receives the total row count from the server, not a page count.
                this.mailPagination.TotalCount = totalCount;

                var wl = GridViewHelper.GetWelcomeControl(dgMail);
                var pr = new PropertyRule(_mailTitleList, "LetterTitle");
                var wr = new WatermarkRule(wl) { Source = pr };
                // The welcome control appears only when the page produced no mail rows, and the
                // watermark rule is then checked against LetterTitle.
                wl.Visibility = _mailTitleList.Count > 0 ? Visibility.Hidden : Visibility.Visible;
                wr.Check();
            }

        }

        /// <summary>
        /// 转换查询结果中的消息列表
        /// </summary>
        /// <param name="startDate">起始日期</param>
        /// <param name="endDate">结束日期</param>
        /// <param name="noticeTitle">标题</param>
        /// <param name="pagesize">页大小</param>
        /// <param name="curpage">当前页码</param>
        /// <param name="totalcount">总记录数</param>
        private List<MsgInfo> ConvertNotice(string startDate, string endDate, string noticeTitle, int pagesize, int curpage, ref int totalcount)
        {
            // The result list is what callers keep. The titleList built alongside it stays local
            // to this method.
            List<MsgInfo> list = new List<MsgInfo>();
            ObservableCollection<NewsList> titleList = new ObservableCollection<NewsList>();

            string strStartDate = startDate;
            string strEndDate = endDate;

            // The T2 notice list of every type; T2 pages count from 1.
            DataTable y = T2Operate.GetNotice(strStartDate, strEndDate, string.Empty, noticeTitle, pagesize, curpage, "0");
            {
                // With a null or empty table, the totalCount field keeps its previous value, and
                // that value is copied to the ref parameter. For example, a search with no hits
                // after one with 37 results returns 37.
                if (y != null && y.Rows.Count > 0)
                {
                    // Every row carries the overall total, so it is read from the first row. The
                    // field is written here; the ref parameter is copied from it below.
                    totalCount = Convert.ToInt32(y.Rows[0]["total_rows"]);

                    foreach (DataRow dr in y.Rows)
                    {
                        // Every row is tagged MsgType "NOTICE", and btnQuery_Click's sorting uses
                        // that tag. The tag does not depend on the kind of notice.
                        MsgInfo msg = new MsgInfo();
                        msg.Title = dr["notice_title"].ToString();
                        // The server's read mark is Y/N; the tabs use "1" read, "0" unread.
                        msg.Read = dr["read_status"].ToString() == "Y" ? "1" : "0";
                        msg.MsgType = "NOTICE";
                        // notice_code becomes Index and then InfoNo. ReadNotice later sends it to
                        // T2Operate.GetNotice to fetch the detail.
                        msg.Index = dr["notice_code"].ToString();
                        msg.Time = dr["gmt_create"].ToString();
                        list.Add(msg);
                        NewsList nlist = new NewsList();
                        nlist.Read = msg.Read;
                        nlist.LetterTitle = msg.Title;
                        nlist.time = msg.Time;
                        nlist.InfoNo = msg.Index;
                        titleList.Add(nlist);
                       
                    }

                }

            }

            // The field is copied to the ref parameter only here, after the loop, so the caller
            // receives the total from the first row.
            totalcount = totalCount;
            return list;

        }

        /// <summary>
        /// 转换邮件信息
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="title"></param>
        /// <param name="pagesize"></param>
        /// <param name="curpage"></param>
        /// <param name="totalcount"></param>
        private List<MsgInfo> ConvertMailList(string startDate, string endDate, string title, int pagesize, int curpage, ref int totalcount)
        {
            // Unlike ConvertNotice, this method does not map read_status. The mail pager handler
            // maps it to "1" or "0" afterwards.
            List<MsgInfo> list = new List<MsgInfo>();
            ObservableCollection<NewsList> titleList = new ObservableCollection<NewsList>();

            string strStartDate = startDate;
            string strEndDate = endDate;
            string strTitle = title;

            // The T2 mail list gives the total and one page of mails.
            DataTable y = T2Operate.GetMailList(strStartDate, strEndDate, strTitle, pagesize, curpage, ref totalCount);
            {
                // A null or empty table sets the total to 0, so an empty search leaves the mail
                // pager with no pages.
                if (y != null && y.Rows.Count > 0)
                {

                    foreach (DataRow dr in y.Rows)
                    {
                        MsgInfo msg = new MsgInfo();
                        msg.Title = dr["title"].ToString();
                        msg.Read = dr["read_status"].ToString();
                        msg.MsgType = "MAIL";
                        msg.Index = dr["id"].ToString();
                        msg.Time = dr["gmt_create"].ToString();
                        // Sender and content are kept only for mail rows. They are needed because
                        // mail detail comes from the row, not from a second T2 call.
                        msg.SenderName = dr["sender"].ToString();
                        msg.Content = dr["content"].ToString();
                        list.Add(msg);
                        NewsList nlist = new NewsList();
                        nlist.Read = msg.Read;
                        nlist.LetterTitle = msg.Title;
                        nlist.time = msg.Time;
                        nlist.InfoNo = msg.Index;
                        titleList.Add(nlist);

                    }
                }
                else
                {
                    totalCount = 0;
                }

                // The pager total is set here and then set again to the same value by
                // MailPagination_PageIndexChanged.
                this.mailPagination.TotalCount = totalCount;

                // This runs before the caller clears and refills _mailTitleList, so its Count
                // checks see the rows that were there before this query.
                SetMailSelectedIndex();

            }
            totalcount = totalCount;
            return list;
        }
        #endregion

        #region 公告
        /// <summary>
        /// 公告信息第x页
        /// </summary>
        /// <param name="o"></param>
        /// <param name="e"></param>
        private void NoticePagination_PageIndexChanged(DependencyObject o, PageIndexChangedEventArgs e)
        {
            int intOldValue = e.OldValue;
            // Only the old and new page indexes are read, and no query runs from this handler.
            int intNewValue = e.NewValue;
        }

        /// <summary>
        ///获取消息公告回调（公告列表）
        /// </summary>
        /// <param name="esbmsg"></param>
        /// <param name="dataTable"></param>
        private void GetNoticeCallback(IT2ESBMessage esbmsg, DataTable dataTable)
        {
            #region 返回错误
            if (esbmsg.ErrorNo != 0)
            {
                // On a T2 error the server's message is shown and the bound notice rows are left
                // as they were.
                HsMessageBox.Show(esbmsg.ErrorInfo);                
                return;
            }
            #endregion

            // The total comes from total_rows in the first row. A null table, no rows or an empty
            // value gives 1. For example, "37" gives 37.
            var tmpstr = dataTable != null && dataTable.Rows.Count > 0 ? dataTable.Rows[0]["total_rows"].ToString() : null;
            if (!String.IsNullOrEmpty(tmpstr))
                totalCount = Convert.ToInt32(tmpstr);
            else
                totalCount = 1;

            ObservableCollection<NewsList> titleList = new ObservableCollection<NewsList>();
            // The rows come from msgNoticeList, not from dataTable. The DataTable supplies only
            // the total.
            foreach (MsgInfo msg in msgNoticeList)
            {
                NewsList list = new NewsList
                {
                    Read = msg.Read,
                    LetterTitle = msg.Title,
                    time = msg.Time,
                    InfoNo = msg.Index
                };
                titleList.Add(list);
            }

            // The grid is bound to this collection, so it is refilled, not replaced.
            _announceTitleList.Clear();
            foreach (NewsList row in titleList)
            {
                _announceTitleList.Add(row);
            }
            // _announceList becomes a new list holding the same row objects as the grid, so
            // ReadNotice's Contains check finds the row the user selects.
            _announceList = titleList.ToList();

            // The pager is capped at 500 rows. For example, a total of 1234 shows 500, while 37
            // shows 37.
            this.noticePagination.TotalCount = totalCount > 500 ? 500 : totalCount;
            // The default row is picked only after the rows and the pager total are in place, so
            // the Count checks see the new page.
            SetNoticeSelectedIndex();
        }

        /// <summary>
        ///获取消息公告回调（新闻列表）
        /// </summary>
        /// <param name="esbmsg"></param>
        /// <param name="dataTable"></param>
        private void GetNewsCallback(IT2ESBMessage esbmsg, DataTable dataTable)
        {
            #region 返回错误
            if (esbmsg.ErrorNo != 0)
            {
                HsMessageBox.Show(esbmsg.ErrorInfo);
                return;
            }
            #endregion
            
            // The total is handled as in the notice callback: total_rows from the first row, or 1
            // when there is none.
            var tmpstr = dataTable != null && dataTable.Rows.Count > 0 ? dataTable.Rows[0]["total_rows"].ToString() : null;
            if (!String.IsNullOrEmpty(tmpstr))
                totalCount = Convert.ToInt32(tmpstr);
            else
                totalCount = 1;

            ObservableCollection<NewsList> titleList = new ObservableCollection<NewsList>();
            foreach (MsgInfo msg in msgNoticeList)
            {
                NewsList list = new NewsList
                {
                    Read = msg.Read,
                    LetterTitle = msg.Title,
                    time = msg.Time,
                    InfoNo = msg.Index
                };
                titleList.Add(list);
            }

            // The grid is bound to this collection, so it is refilled, not replaced.
            _newsTitleList.Clear();
            foreach (NewsList row in titleList)
            {
                _newsTitleList.Add(row);
            }
            // The same objects go to the news grid and to _newsList, which the news selection
            // handler checks before marking a row read.
            _newsList = titleList.ToList();

            // The news pager uses the same 500-row cap as the notice pager.
            this.newsPagination.TotalCount = totalCount > 500 ? 500 : totalCount;
            SetNewsSelectedIndex();
        }

        /// <summary>
        /// 新闻消息，页该变
        /// </summary>
        /// <param name="o"></param>
        /// <param name="e"></param>
        private void NewsPagination_PageIndexChanged(DependencyObject o, PageIndexChangedEventArgs e)
        {
            int intOldValue = e.OldValue;
            int intNewValue = e.NewValue;
            if (intOldValue != intNewValue)
            {
                pageNo = newsPagination.CurrentPageIndex;
                int totalCount = 0;
                // The query is ConvertNotice, the same one the notice tab uses. The local
                // totalCount receives the field's value through ref, and it becomes the pager
                // total below without the 500 cap.
                msgNoticeList = ConvertNotice(dtpStart.Value.Value.ToString("yyyyMMdd"), dtpEnd.Value.Value.ToString("yyyyMMdd"), txbTitle.Text, pageSize, pageNo, ref totalCount);
                // The news grid is cleared before the rows are checked, so an empty page shows no
                // rows. _newsList is emptied only when new rows arrive.
                _newsTitleList.Clear();

                if (msgNoticeList != null && msgNoticeList.Count > 0)
                {
                    if (_newsList == null)
                    {
                        _newsList = new List<NewsList>();
                    }
                    else
                    {
                        _newsList.Clear();
                    }

                    // Every returned item becomes a news row without a MsgType check, and null
                    // entries are skipped.
                    foreach (MsgInfo pendingMsgInfo in msgNoticeList)
                    {
                        if (pendingMsgInfo != null)
                        {
                            // One row object for the bound grid collection and _newsList.
                            NewsList row = new NewsList
                            {
                                Read = pendingMsgInfo.Read,
                                LetterTitle = pendingMsgInfo.Title,
                                time = pendingMsgInfo.Time,
                                InfoNo = pendingMsgInfo.Index
                            };
                            _newsTitleList.Add(row);
                            _newsList.Add(row);
                        }
                    }
                }
                this.newsPagination.TotalCount = totalCount;
                var wl = GridViewHelper.GetWelcomeControl(dgNEWS);
                var pr = new PropertyRule(_newsTitleList, "LetterTitle");
                var wr = new WatermarkRule(wl) { Source = pr };
                // The welcome control shows while the news collection is empty.
                wl.Visibility = _newsTitleList.Count > 0 ? Visibility.Hidden : Visibility.Visible;
                wr.Check();

            }
        }

        #endregion

        #region btn
        /// <summary>
        /// 清空按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
            // Only the title filter is cleared. The dates, rows and pagers stay as they are until
            // the next query.
            txbTitle.Text = "";
        }
        /// <summary>
        /// 查询按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // The dates are validated first. On a warning the message is shown and no query runs,
            // so the grids keep their previous rows.
            string warning = CheckQueryDate(dtpStart.Value, dtpEnd.Value);
            if (warning != null)
            {
                HsMessageBox.Show(warning);
                return;
            }

            // The first search page is requested as 0, while the notice pager below is reset to
            // index 1.
            pageNo = 0;
            int totalcount = 0;
            // Only the date part of each picker value is sent (yyyyMMdd, as the T2 lists take it), so
            // the time of day set in Loaded does not narrow the search.
            msgNoticeList = ConvertNotice(dtpStart.Value.Value.ToString("yyyyMMdd"), dtpEnd.Value.Value.ToString("yyyyMMdd"), txbTitle.Text, pageSize, pageNo, ref totalcount);
            // Only the notice and news grids are emptied. _announceList and _newsList are appended
            // to, not cleared.
            _announceTitleList.Clear();
            _newsTitleList.Clear();

            if (msgNoticeList != null && msgNoticeList.Count > 0)
            {
                foreach (MsgInfo msgInfo in msgNoticeList)
                {
                    if (msgInfo != null)
                    {
                        // Rows are sorted into tabs by MsgType. Any type other than "NOTICE" or
                        // "NEWS" is skipped, and null items are ignored.
                        if (msgInfo.MsgType == "NOTICE")
                        {
                            NewsList row = new NewsList
                            {
                                Read = msgInfo.Read,
                                LetterTitle = msgInfo.Title,
                                time = msgInfo.Time,
                                InfoNo = msgInfo.Index
                            };
                            _announceTitleList.Add(row);
                            _announceList.Add(row);
                        }
                        else if (msgInfo.MsgType == "NEWS")
                        {
                            NewsList row = new NewsList
                            {
                                Read = msgInfo.Read,
                                LetterTitle = msgInfo.Title,
                                time = msgInfo.Time,
                                InfoNo = msgInfo.Index
                            };
                            _newsTitleList.Add(row);
                            _newsList.Add(row);
                        }
                    }                    
                }

               
            }

            // The pager is moved back to page 1 only when it is on another page.
            if (noticePagination.CurrentPageIndex != 1)
            {
                noticePagination.PageIndex = 1;
            }
  
            // The pager's page size of 10 matches the pageSize field sent with the query.
            noticePagination.PageSize = 10;
            // The total is capped at 500, as in the callbacks. For example, 620 hits show 500.
            noticePagination.TotalCount = totalcount > 500 ? 500 : totalcount;

            // The default row is selected once the rows are in.
            SetNoticeSelectedIndex();


        }

        /// <summary>
        /// The query's dates: both set, the end not before the start, at most 90 days apart. Gives the
        /// warning to show, or null.
        /// </summary>
        private static string CheckQueryDate(DateTime? start, DateTime? end)
        {
            // Both dates are required before any range checks run.
            if (start == null)
            {
                // A missing start date is reported before the end date is checked, so only one
                // warning appears at a time.
                return "查询起始时间不能为空";
            }
            if (end == null)
            {
                return "查询结束时间不能为空";
            }
            // Days from start to end. A negative value means the end date comes before the start date.
            double days = (end.Value.Date - start.Value.Date).TotalDays;
            // Only calendar days count, because .Date drops the time of day. For example, a start
            // of tomorrow and an end of today give -1, and the end-before-start warning.
            if (days < 0)
            {
                return "查询截止时间必须大于等于开始时间，请选择日期";
            }
            // Exactly 90 days is allowed. 91 days, for example from the 1st of one month to a day
            // three months later, returns the range warning.
            if (days > 90)
            {
                return "查询区间范围不能大于90天";
            }
            // null means the range is valid and the caller may query.
            return null;
        }

        /// <summary>
        /// Reads a notice through T2 (its detail by code), which marks it read on the server for this
        /// user. A row of the given tab list that was unread turns read and the main window refreshes
        /// its mail icon. Gives the notice, or null when the server has none.
        /// </summary>
        private NewsInfo ReadNotice(NewsList list, List<NewsList> rows)
        {
            // The T2 detail call runs for every selected row, read or not. Only a non-null reply
            // can flip the flag.
            NewsInfo info = T2Operate.GetNotice(list.InfoNo);
            // All three conditions must hold. For example, a row already at "1", or one not found
            // in the tab's list, returns the notice without calling Refresh.
            if (info != null && rows.Contains(list) && list.Read == "0")
            {
                list.Read = "1";
                Refresh?.Invoke();
            }
            return info;
        }
        #endregion
        /// <summary>
        /// 调用默认浏览器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void wbDetail_AddressChanged(object sender, DependencyPropertyChangedEventArgs e)
        {

            // An address containing the fixed host text, compared in lower case, stays inside the
            // window. Any other address opens in the system's default browser.
            if (e.NewValue.ToString().ToLower().Contains("msgportal.example")) //判断是否和当前网址同域
            {
                return;
            }
            // Before handing off, the embedded browser shows a loading line. After the external
            // start it returns to the old address when there was one, so the detail view does not
            // stay on the outside page.
            wbDetail.NavigateToString("<br/>加载中...");
            // Process.Start opens the address with the program the system has registered for it.
            System.Diagnostics.Process.Start(e.NewValue.ToString());
            if (e.OldValue != null)
            {
                wbDetail.Navigate(e.OldValue.ToString());
            }
        }
        /// <summary>
        /// 关闭窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void msgBoxCenter_Closed(object sender, EventArgs e)
        {
            // The notice selection is cleared and the grids are unbound before the browser is
            // disposed. wbDetail must not be used after the window closes.
            dgNOTICE.SelectedIndex = -1;
            dgNOTICE.ItemsSource = null;
            dgMESSAGE.ItemsSource = null;
            dgNEWS.ItemsSource = null;
            wbDetail.Dispose();  //销毁消息中心的浏览器内核信息

        }
    }
}
