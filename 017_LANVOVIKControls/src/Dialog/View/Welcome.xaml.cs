using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using COM.Model;
using HSUCF.Communication;
using LANVOVIK.Controls.Converter;
using COM.Interface.Control;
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
            this.MyInitialize();

            _firstInfo = firstInfo;
            _titleList = newsList;
            // The paging handlers index newsList with S3, so the item whose S1 equals firstInfo.S2
            // must exist and its S3 must be its zero-based position in the list.
            _curIndex = _titleList.Find(item => item.S1 == firstInfo.S2).S3;
            SetNewsInfo(firstInfo);
        }

        private void WbDetail_AfterBrowserCreated(object sender, EventArgs e)
        {
            wbDetail.NavigateTo(GlobalUnity.HTTP_HOST_NAME_FC + "//CM/CB102/INDEX.HTM");
        }

        private void btnPrePage_Click(object sender, RoutedEventArgs e)
        {
            // This guard keeps _curIndex inside the list even if the button state is out of step.
            if (_curIndex - 1 < 0)
                return;

            _curIndex--;
            SetNewsInfo(_titleList[_curIndex].NewsInfo);
        }

        private void btnNextPage_Click(object sender, RoutedEventArgs e)
        {
            if (_curIndex + 1 >= _titleList.Count)
                return;

            _curIndex++;
            SetNewsInfo(_titleList[_curIndex].NewsInfo);
        }

        private void WelcomeInfo_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Only a checked box is saved, and it is saved as "True". Unchecking never writes the
            // setting back.
            if (chkIsNeverShow.IsChecked == true)
            {
                GlobalCache.GlobalConfigCache.UpdateGlobalConfigCitable("ShowWelcome", chkIsNeverShow.IsChecked.ToString());
            }
        }

        private void WelcomeInfo_Loaded(object sender, RoutedEventArgs e)
        {
            GetNoticeDetail(_firstInfo.S4);
        }

        
        private void GetNoticeDetail(string code)
        { 
            var t2Bll = new T2SuperDAL();
            var parameters = new Dictionary<string, object>()
            {
                { "C1",code },
            };
            t2Bll.CallT2Service(T2RequestType.DG, "010004", parameters, GetNoticeDetailCallback);
        }

        private void GetNoticeDetailCallback(IT2ESBMessage esbmsg, DataTable dataTable)
        {
            DispatchService.Invoke(() =>
            {
                if (esbmsg.MessageHead.TStatus == TStatus.Success)
                {
                     
                    // An empty result leaves the previous notice's text on screen.
                    if (dataTable.Rows.Count != 0)
                    {
                        this.wbDetail.HtmlContent = dataTable.Rows[0]["S12"].ToString(); 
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

            this.txtDetailTitle.Text = obj.S2;
            this.GetNoticeDetail(obj.S4);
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
        }
    }
}
