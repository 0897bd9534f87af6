/*
 * Pages a list of receipt records for one security code and exposes the current page, its header
 * figures and previous/next commands for binding. CheckReceipt(model) resets to page 0, clearing
 * the page cache when the code changes, and either reuses a cached page or sends a request whose
 * reply arrives in CallbackReceipt. The callback converts the table to models, records the order
 * unit per code in dic, and stores and shows the page through ChangeCacheCheck. PrePage and
 * NextPage move index, remembering the old value in preIndex, then show a cached page or call
 * FenY. All paths meet in Add2DicCache, which fills LstData and the header fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using LANVOVIK.Controls.Dialog.Model;
using COM.Model;
using COM.T2;
using COM.TradeCore.T2;
using COM.XmlOperate;
using HSUCF.Communication;
using HSUCF.WPF.Core;

namespace LANVOVIK.Controls.Dialog.ViewModel
{
    public class ReceiptWndViewModel : ViewModelBase
    {
        /// <summary>
        /// Page cache keyed by zero-based page index; it holds pages of a single security only,
        /// since CheckReceipt(model) clears it when the code changes.
        /// </summary>
        private Dictionary<int, IList<ReceiptModel>> dicLst;
        private Dictionary<string, string> dic; //关于不同证券公司，不同交易品种有不同的要求，这里做缓存
        private int index; //当前页数，下标
        /// <summary>
        /// Add2DicCache compares preIndex with index to decide whether the header shows the first
        /// or the last entrust number of the page.
        /// </summary>
        private int preIndex; //记录前一次的index
        private string curCode; //代码产生变化就需要再请求一次，重置页数等
        private int count; //分页每页显示多少条

        private string jqNoInfo;

        private string jqNumInfo;

        private int entrustAmount;

        private bool enableNext = true;

        private bool enablePre = true;

        private int totalPage;

        private UserCommand prePageCmd;

        private UserCommand nextPageCmd;

        /// <summary>
        /// Starts on page 0 with "--" header placeholders and sets the page size through the Count
        /// property so the range clamp applies.
        /// </summary>
        public ReceiptWndViewModel(string code, int amountPerHand)
        {
            this.dic = new Dictionary<string, string>();
            this.index = 0;
            this.preIndex = 0;
            this.curCode = string.Empty;

            this.dicLst = new Dictionary<int, IList<ReceiptModel>>();

            this.JqNoInfo = "--";
            this.JqNumInfo = "--";
            this.EntrustAmount = 0;

            this.CurPage = 0;
            this.totalPage = 0;

            this.prePageCmd = new UserCommand(this.PrePage);
            this.nextPageCmd = new UserCommand(this.NextPage);

            this.Count = 26;
        }

        public string GetCode()
        {
            return this.curCode;
        }

        /// <summary>
        /// Runs after the setter has stored the value, then writes a clamped value back through the
        /// setter, e.g. 0 becomes 1 and 40000 becomes 32767. The second call sees an in-range value
        /// and changes nothing, so the recursion stops there.
        /// </summary>
        private void OnCountChange(int value)
        {
            if (value < 1)
                this.Count = 1;
            else if (value > 32767)
                this.Count = 32767; //Int16.MaxValue
        }

        internal bool CheckReceipt(ReceiptModel model)
        {
            bool flag = false;
            // Compared before curCode is overwritten; a new code discards every cached page of the
            // previous one.
            if (this.curCode != model.SecurityCode)
                this.dicLst.Clear();
            this.curCode = model.SecurityCode;

            // Each security starts from the first page. The page cache is keyed by page index
            // only and is cleared when the security code changes, so a cached page 0 is shown
            // only for the same security.
            index = 0;
            preIndex = 0;
            if (this.dicLst.ContainsKey(this.index) == false)
            {
                //request the data
                var level1 = ComStationT2.CreateMessage(WindowsNameDefine.VSMMRECEIPT);
                level1.TradeOptions.AddChild(ServiceConst.REQLevelCode, "证券信息及相关参数");
                level1.BusinessList.AddChild(DataBaseT2.CreateData(WindowsNameDefine.VSMMRECEIPT));
                ((IT2ESBDataBase<object>) level1.BusinessList[0]).Add(ServiceConst.R1000001_Code, this.curCode);
                ((IT2ESBDataBase<object>) level1.BusinessList[0]).Add(ServiceConst.R1300001_quotecurrencyno, "01");

                level1.BusinessList[0].Setvaule("PRODUCT_CATEGORY", "0");

                // The offline execution field is added only when the configuration returns "1".
                if (XmlProxy.HS_MMMSG.GetOffEntrust() == "1")
                    ((IT2ESBDataBase<object>) level1.BusinessList[0]).Add(ServiceConst.EXECUTETYPE_OFFLINE, "1");
                level1.MessageCallback = CallbackReceipt;
                // flag is the send result; when page 0 comes from the cache no request is sent and
                // the method returns false.
                flag = CommandHelper.SendData(level1, "");
            }
            else
            {
                this.Add2DicCache(this.index, this.dicLst[this.index]);
            }

            //证券代码与股东账号本地化，留作下次打开窗口使用
            if (!string.IsNullOrEmpty(model.SecurityCode))
            {
                ClientConfigOperate.Save(WindowsNameDefine.VSMMRECEIPT + ConfigNameDefine.REG_SECURITYCODE,
                    model.SecurityCode);
            }

            if (!string.IsNullOrEmpty(model.ShareholderCode))
            {
                ClientConfigOperate.Save(WindowsNameDefine.VSMMRECEIPT + ConfigNameDefine.REG_SHAREHOLDERCODE,
                    model.ShareholderCode);
            }

            //头部信息
            if (!string.IsNullOrEmpty(model.BelongMarket))
            {
                // Trimmed before matching; only these two market values copy an info text to the
                // clipboard, any other market does nothing.
                switch (model.BelongMarket.Trim())
                {
                    case XmlOperation.ATFUND:
                        this.AddTextToClipboard(ComResComm.INFO_ATFUND);
                        break;
                    case XmlOperation.SHAREFUND:
                        this.AddTextToClipboard(ComResComm.INFO_SHAREFUND);
                        break;
                }
            }


            return flag;
        }

        /// <summary>
        /// Checks the receipt.
        /// </summary>
        /// <returns></returns>
        internal bool CheckReceipt()
        {
            // Treats the rows already in LstData as page 0: a copy is cached, redisplayed and the
            // first row's order unit recorded. LstData must hold at least one row, because
            // LstData[0] is read.
            this.index = 0;
            this.preIndex = 0;

            this.dicLst.Add(this.index, this.LstData.ToList());
            this.Add2DicCache(this.index, this.dicLst[this.index]);
            this.dic.Add(this.LstData[0].SecurityCode, this.LstData[0].OrderUnit);
            return true;
        }

        /// <summary>
        /// Callbacks the receipt.
        /// </summary>
        /// <param name="esbmsg">The message.</param>
        /// <param name="dataTable">The response data.</param>
        private void CallbackReceipt(IT2ESBMessage esbmsg, System.Data.DataTable dataTable)
        {
            string lsErr;

            // The server reports failure by returning a message column; the first row's text is
            // shown and nothing is cached or displayed.
            if (dataTable.Columns.Contains(ColumnNameDefine.MESSAGE))
            {
                lsErr = dataTable.Rows[0]["message"].ToString();
                MessageBox.Show(lsErr);
                return;
            }

            // An empty reply leaves the current page and cache unchanged.
            if (this.DealDt(dataTable).Count < 1)
                return;
            List<ReceiptModel> models = this.DealDt(dataTable);
            this.dic.Add(models[0].SecurityCode, models[0].OrderUnit);

            // The page is stored under index as it is when the reply arrives, not when the request
            // was sent.
            this.ChangeCacheCheck(this.index, models);
        }

        private List<ReceiptModel> DealDt(System.Data.DataTable dt)
        {
            return dt.DataTableToList<ReceiptModel>();
        }

        /// <summary>
        /// 871119 的翻页参数与其他接口不一样
        /// </summary>
        /// <param name="obj">The object.</param>
        private void PrePage(object obj)
        {
            // Does nothing on the first page; otherwise steps back one page and re-enables Next
            // before any request.
            if (this.index > 0)
            {
                this.preIndex = this.index;
                this.index = this.index - 1;
                if (this.dicLst.ContainsKey(this.index) == false)
                {
                    this.EnableNext = true;
                    this.FenY(this.index, this.count);
                }
                else
                {
                    this.Add2DicCache(this.index, this.dicLst[this.index]);
                }

                // Reaching page 0 disables the Pre command.
                if (this.index == 0)
                    this.EnablePre = false;
            }
        }

        /// <summary>
        /// 871119 的翻页参数与其他接口不一样
        /// </summary>
        /// <param name="obj">The object.</param>
        private void NextPage(object obj)
        {
            // NextPage has no upper bound check of its own; moving forward re-enables Pre before
            // requesting an uncached page.
            this.preIndex = this.index;
            this.index = this.index + 1;
            if (this.dicLst.ContainsKey(this.index) == false)
            {
                this.EnablePre = true;
                this.FenY(this.index, this.count);
            }
            else
            {
                this.Add2DicCache(this.index, this.dicLst[this.index]);
            }

            if (this.index == 0)
                this.EnableNext = false;
        }

        #region private

        /// <summary>
        /// Replaces LstData's contents with lstData and derives the header from it, so lstData
        /// needs at least one row. Moving forward, e.g. preIndex 0 to index 1, shows the first
        /// row's entrust number; moving back or staying, e.g. 2 to 1 or 0 to 0 as set in
        /// CheckReceipt, shows the last row's. JqNumInfo takes the zero-based index while CurPage
        /// is one-based: index 2 gives "2" and page 3. EntrustAmount is the sum over the shown
        /// rows.
        /// </summary>
        private void Add2DicCache(int index, IList<ReceiptModel> lstData)
        {
            this.LstData.Clear();
            foreach (var item in lstData)
            {
                this.LstData.Add(item);
            }

            System.Diagnostics.Debug.Print("ReceiptWndViewModel.Add2DicCache(), this.preIndex=" +
                                           this.preIndex.ToString() + ", this.index=" + this.index.ToString());

            if (this.preIndex < index)
                this.JqNoInfo = lstData[0].EntrustNo;
            else
                this.JqNoInfo = lstData[this.LstData.Count - 1].EntrustNo;

            this.JqNumInfo = index.ToString();
            this.EntrustAmount = this.LstData.Sum(a => a.EntrustAmount);

            this.CurPage = this.index + 1;
        }

        /// <summary>
        /// 两种情况下会触发：
        /// 1，从缓存取数据，显示出来后再请求；
        /// 2，直接client端请求
        /// 发送请求前，都会先根据index判断缓存或最新的数据是否已经已经提取过，如果已经提过了，就不再次这些
        /// </summary>
        /// <param name="index"></param>
        /// <param name="lstData"></param>
        private void ChangeCacheCheck(int index, IList<ReceiptModel> lstData)
        {
            // An existing entry for this index is kept, not replaced, yet the page displayed is
            // always the lstData passed in.
            if (this.dicLst.ContainsKey(index) == false)
            {
                this.dicLst.Add(index, lstData);
            }

            System.Diagnostics.Debug.Print("ReceiptWndViewModel.ChangeCacheCheck(), this.preIndex=" +
                                           this.preIndex.ToString() + ", this.index=" + this.index.ToString());

            this.Add2DicCache(index, lstData);
        }
        #endregion

        #region 类的属性

        /// <summary>
        /// Gets or sets the count per page.
        /// </summary>
        /// <value>The count per page.</value>
        private int Count
        {
            get { return this.count; }
            set
            {
                // The raw value is stored first; OnCountChange then corrects it if it is outside 1
                // to 32767.
                this.count = value;
                this.OnCountChange(value);
            }
        }

        /// <summary>
        /// Gets or sets the JQ no info.
        /// </summary>
        /// <value>The JQ no info.</value>
        public string JqNoInfo
        {
            get { return this.jqNoInfo; }
            set
            {
                this.jqNoInfo = value;
            }
        }

        /// <summary>
        /// Gets or sets the JQ num info.
        /// </summary>
        /// <value>The JQ num info.</value>
        public string JqNumInfo
        {
            get { return this.jqNumInfo; }
            set
            {
                this.jqNumInfo = value;
            }
        }

        /// <summary>
        /// Gets or sets the entrust amount.
        /// </summary>
        /// <value>The entrust amount.</value>
        public int EntrustAmount
        {
            get { return this.entrustAmount; }

            set
            {
                this.entrustAmount = value;
            }
        }

        #region 分页前后翻页属性

        public bool EnableNext
        {
            get { return this.enableNext; }
            set
            {
                this.enableNext = value;
            }
        }

        public bool EnablePre
        {
            get { return this.enablePre; }
            set
            {
                this.enablePre = value;
            }
        }
        #endregion

        /// <summary>
        /// Gets or sets the lst data.
        /// </summary>
        /// <value>The lst data.</value>
        public List<ReceiptModel> LstData { get; set; }

        /// <summary>
        /// Gets or sets the total page.
        /// </summary>
        /// <value>The total page.</value>
        private int Int32TotalPage
        {
            get { return this.totalPage; }
            set
            {
                this.totalPage = value;
            }
        }

        public string TotalPage
        {
            // Formats as a slash plus the page count, e.g. "/5"; with totalPage at 0 from the
            // constructor it reads "/0".
            get { return "/" + this.Int32TotalPage; }
        }

        public int CurPage { get; set; }
        #endregion

        #region 初始化构建对象

        public UserCommand PrePageCmd => this.prePageCmd;

        public UserCommand NextPageCmd => this.nextPageCmd;
        #endregion
    }
}
