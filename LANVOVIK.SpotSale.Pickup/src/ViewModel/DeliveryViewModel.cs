/*
 * Delivery view model built on the date-filtered data grid base that fetches and holds no data of
 * its own. The delivery list property always reads as null and discards assignments, and page
 * load, unload and Update have empty bodies. Refresh passes through Query, whose body is also
 * empty. Export reports itself available and succeeds with a null result message, and GetUseFor
 * supplies a null file-name suffix.
 */
using COM.Interface;
using System.Collections.ObjectModel;
using COM.Model;
using System.Data;
using System.Windows;
using COM.XmlOperate;
using LANVOVIK.SpotSale.T2;
using HSUCF.Communication;
using LANVOVIK.Controls;
using LANVOVIK.SpotSale.Pickup.Model;
using COM.TradeCore;
using System.Threading.Tasks;
using System;
using LANVOVIK.SpotSale.CtrlContent;
using LANVOVIK.SpotSale.ViewModelBase;

namespace LANVOVIK.SpotSale.Pickup.ViewModel
{
    internal class DeliveryViewModel : DatagridWithDateViewModel, IUpdataUC, IExport2FileWithName, IExport2File
    {
        /// <summary>
        /// The model argument is neither stored nor read; only the base constructor runs.
        /// </summary>
        public DeliveryViewModel(String model) : base()
        {

        }

        #region 界面弹出

        public string SearchCode { get; set; }

        /// <summary>
        /// 显示键盘
        /// </summary>
        /// <returns></returns>
        internal bool ShowKeyBoard()
        {
            // Always returns true, so callers are told to show the keyboard without any condition
            // being checked.
            return true;
        }

        #endregion

        /// <summary>
        /// Reads always give null and assignments are dropped, so anything bound to this list sees
        /// no rows.
        /// </summary>
        public ObservableCollection<DeliveryModel> LstDelivery
        {
            set {
                
            }
            get {
                return null;
            }
        }

        public string Code { get; set; }

        /// <summary>
        /// 更新页面内容
        /// </summary>
        public void Update()
        {

        }

        public override void LoadPage() { }


        public override void UnLoadPage() { }
        

        /// <param name="value"></param>
        /// <param name="args"></param>
        protected void MsgHandle(Stock value, EventArgs args)
        {
            
        }

        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="obj"></param>
        protected override void Query(Object obj) {
            
        }

        /// <summary>
        /// 查询买号
        /// </summary>
        private void QueryLuck(string code,string start,string end)
        {
            
        }


        #region 异步回调

        /// <summary>
        /// 异步回调
        /// </summary>
        /// <param name="esbmsg"></param>
        /// <param name="dataTable"></param>
        private void Callback(IT2ESBMessage esbmsg, DataTable dataTable)
        {
        }

        #endregion

        /// <summary>
        /// 数据处理
        /// </summary>
        /// <param name="dt"></param>
        private ObservableCollection<DeliveryModel> DealDt(DataTable dt, bool initAll = true) {
            
            return null;
        }

        private void OnDealDtCompleted(Task<ObservableCollection<DeliveryModel>> t) {
            // The task's result is ignored and null is assigned, which the setter discards, so
            // completion leaves the list as it was.
            LstDelivery = null;
        }

        #region 获取更多数据

        /// <summary>
        /// 刷新
        /// </summary>
        public override void RefreshCurrent()
        {
            // A fresh object is passed because Query never reads its argument; since Query's body
            // is empty, a refresh has no effect.
            Query(new object());
        }

        /// <summary>
        /// 查询更多
        /// </summary>
        public override void GetMore() {
            
        }

        /// <summary>
        /// 查询更多回调
        /// </summary>
        /// <param name="esbmsg"></param>
        private void CallbackMore(IT2ESBMessage esbmsg, DataTable dataTable)
        {
           
        }

        #endregion

        #region 导出

        /// <summary>
        /// 是否可导出
        /// </summary>
        /// <returns></returns>
        public override bool CanExport() { return true; }

        /// <summary>
        /// 获取文件名后缀信息
        /// </summary>
        /// <returns></returns>
        public string GetUseFor()
        {
            // Null is returned as the file-name suffix.
            return null;
        }

        /// <summary>
        /// 导出
        /// </summary>
        /// <param name="file"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public override bool Export2Excel(string file, out string result) {
            // No file is written: result is set to null and true is returned, so callers see
            // success with no message.
            result = null;
            return true;
        }


        #endregion

    }
}
