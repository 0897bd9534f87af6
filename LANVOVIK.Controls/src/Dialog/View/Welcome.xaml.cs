using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using COM.Model;
using HSUCF.Communication;
using LANVOVIK.Controls.Converter;
using COM.T2;
using COM.XmlOperate;
using HSUCF.WPF.Controls;


namespace LANVOVIK.Controls.Dialog.View
{
    /// <summary>
    /// Welcome.xaml 的交互逻辑
    /// </summary>
    public partial class Welcome : HSUCF.WPF.Controls.HsWindow
    {
        List<NewsList> _titleList;
        NewsInfo _firstInfo;
        int _curIndex;

        private string strHtml;
        private bool isLoad = true;

        public Welcome(List<NewsList> newsList, NewsInfo firstInfo)
        {
            this.InitializeComponent();

            _firstInfo = firstInfo;
            _titleList = newsList;
            // The paging handlers index newsList by position: the first notice's place in the list
            // (-1 when it is not listed, so next shows the list's first notice).
            _curIndex = _titleList.FindIndex(item => item.NoticeCode == firstInfo.NoticeCode);
            SetNewsInfo(firstInfo);
        }

        private void WbDetail_AfterBrowserCreated(object sender, EventArgs e)
        {
            // The page is the notice's own HTML, shown again once the browser exists.
            wbDetail.HtmlContent = strHtml;
        }

        private void btnPrePage_Click(object sender, RoutedEventArgs e)
        {
            // This guard keeps _curIndex inside the list even if the button state is out of step.
            if (_curIndex - 1 < 0)
                return;

            _curIndex--;
            SetNewsInfo(new NewsInfo { NoticeTitle = _titleList[_curIndex].NoticeTitle, NoticeCode = _titleList[_curIndex].NoticeCode });
        }

        private void btnNextPage_Click(object sender, RoutedEventArgs e)
        {
            if (_curIndex + 1 >= _titleList.Count)
                return;

            _curIndex++;
            SetNewsInfo(new NewsInfo { NoticeTitle = _titleList[_curIndex].NoticeTitle, NoticeCode = _titleList[_curIndex].NoticeCode });
        }

        private void WelcomeInfo_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Only a checked box is saved: the user setting DisplayAnnounce turns "0", which the main
            // window reads before showing the announcement. Unchecking never writes the setting back.
            if (chkIsNeverShow.IsChecked == true)
            {
                XmlGlobal.OperateSystem["DisplayAnnounce"] = "0";
                XMLOperate.Instance.SaveTemParam();
            }
        }

        private void WelcomeInfo_Loaded(object sender, RoutedEventArgs e)
        {
            GetNoticeDetail(_firstInfo.NoticeCode);
        }

        
        private void GetNoticeDetail(string code)
        { 
            // The notice by its code (T2 GetNoticeInfoByCode), which also marks it read.
            T2Operate.GetNoticeInfoListByCode(code, GetNoticeDetailCallback);
        }

        private void GetNoticeDetailCallback(IT2ESBMessage esbmsg, DataTable dataTable)
        {
            DispatchService.Invoke(() =>
            {
                if (esbmsg.ErrorNo == 0)
                {
                     
                    // An empty result leaves the previous notice's text on screen.
                    if (dataTable.Rows.Count != 0)
                    {
                        strHtml = dataTable.Rows[0]["notice_content"].ToString();
                        this.wbDetail.HtmlContent = strHtml;
                    }
                }
                else 
                    DispatchService.Invoke(() =>
                    {
                        // A non-success status replaces the content with an error text.
                        wbDetail.HtmlContent = "获取通知信息失败！";
                    });
            });
        }

        void SetNewsInfo(COM.Model.NewsInfo obj)
        {
            // These flags follow _curIndex. With 3 titles and index 0, Previous is disabled and
            // Next is enabled.
            this.btnPrePage.IsEnabled = (_curIndex - 1 >= 0);
            this.btnNextPage.IsEnabled = (_curIndex + 1 < _titleList.Count);

            this.txtDetailTitle.Text = obj.NoticeTitle;
            this.GetNoticeDetail(obj.NoticeCode);
        }

        private void wbDetail_AddressChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        { 
            // The first address change is let through untouched. Every later one calls BeginInit
            // on the browser.
            if(isLoad)
            {
                isLoad = false;
                return;
            }

            this.wbDetail.BeginInit();         
            this.wbDetail.EndInit();
        }
    }
}
