/*
 * Lists the orders that can still be revoked, fetched from the T2 service in pages, and lets the
 * user tick rows and cancel them one at a time, in a batch, by buy/sell direction, or all at once.
 * QueryData starts again at offset 0 and CallbackQuery replaces LstApply, while GetMore moves the
 * offset on by one page and CallbackMore appends to the list on the UI dispatcher. Double-clicking
 * a row stores it in clickModel and hands this view model to SingleTradeCore, which calls the
 * ISendEntrust methods that read clickModel and isOK. Batch cancels copy LstApply and submit each
 * order through CancelOneOrder on a worker task. On a failure the worker waits on a retry dialog,
 * and isAllSuccess and str carry the outcome into the final summary.
 */
using COM.Interface;
using COM.Interface.TradeSP;
using COM.Model;
using COM.T2;
using COM.TradeCore;
using COM.XmlOperate;
using LANVOVIK.Controls.BizHelper;
using LANVOVIK.SpotSale.T2;
using LANVOVIK.SpotSale.ViewModelBase;
using HangSettings = COM.XmlOperate.TradeSettings;
using EntrustAll.Model;
using HSUCF.Communication;
using HSUCF.WPF.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace EntrustAll.ViewModel
{
	public class HangCancelOrder : DataGridViewModelBase, IDoubleClick, ISendEntrust, IExport2FileWithName, IExport2File
	{
		#region IExport2File接口实现

		/// <summary>
		/// Writes the current LstApply rows through ExcelHelper. It uses the same query function
		/// constant and grid name as DealDt's column map, and the helper fills result.
		/// </summary>
		public bool Export2Excel(string file, out string result)
		{
			return ExcelHelper.GetExprotLst(T2FuncCons.QueryCancelOrder, "dgvHangCancelOrder", LstApply, file, out result);
		}

		#endregion

		#region IExport2FileWithName接口实现

		public string GetUseFor()
		{
			return "撤单";
		}

		#endregion

		#region IGetMore接口实现

		/// <summary>
		/// A failed or empty query sets LstApply to null, so export is offered only after at least
		/// one row has loaded.
		/// </summary>
		public override bool CanExport()
		{
			return LstApply != null && LstApply.Count > 0;
		}

		public override void GetMore()
		{
			isMoreGetting = true;
			// The offset moves forward before the request is sent. For example, with
			// OnceQueryAmount 50 and index 0, the request asks for rows from offset 50.
			index += T2Data.OnceQueryAmount;
			Visloading = System.Windows.Visibility.Visible;
			// If the request cannot be sent, the offset is rolled back so the next GetMore asks
			// for the same page again. The in-progress flag and loading indicator are also reset
			// here.
			if (!T2Func.QueryCanRevoke(CallbackMore, index, "10"))
			{
				index -= T2Data.OnceQueryAmount;
				this.isLast = false;
				isMoreGetting = false;
				Visloading = System.Windows.Visibility.Collapsed;
			}
		}

		private void CallbackMore(IT2ESBMessage esbmsg, DataTable dataTable)
		{
			// The raw page is passed to T2Helper before any checks, so T2Helper receives it even
			// when it is empty.
			T2Helper.ChangeCMDDateTable(T2FuncPara.QueryCancelOrder, dataTable);
			// An empty page marks the end of the data. The existing list is left untouched and
			// only the flags are cleared.
			if (dataTable == null || dataTable.Rows.Count < 1)
			{
				this.isLast = true;
				isMoreGetting = false;
				Visloading = System.Windows.Visibility.Collapsed;
				return;
			}
			// A page shorter than a full page is the last one. For example, with 50 per page, a
			// page of 37 rows sets isLast, and a page of exactly 50 leaves more to fetch.
			if (dataTable.Rows.Count < T2Data.OnceQueryAmount)
			{
				this.isLast = true;
			}
			else
			{
				this.isLast = false;
			}
			ObservableCollection<CancelModel> tmp = DealDt(dataTable);
			// Rows are appended only when a list exists to take them.
			if (tmp != null && LstApply != null)
			{
				// Captures the list that exists now, so the appends go to it even if LstApply is
				// replaced before the dispatcher runs the action.
				var srcLst = LstApply;
				// The bound ObservableCollection is changed on the UI thread. The loading flags
				// are cleared only after every row has been added.
				Application.Current.Dispatcher.BeginInvoke(new Action(() =>
				{
					foreach (var item in tmp)
					{
						srcLst.Add(item);
					}
					Visloading = System.Windows.Visibility.Collapsed;
					isMoreGetting = false;
				}));
			}
		}

		#endregion

		#region IRefreshCurrent接口实现

		/// <summary>
		/// A refresh restarts from the first page and drops any pages already appended.
		/// </summary>
		public override void RefreshCurrent()
		{
			this.QueryData();
		}

		#endregion

		/// <summary>
		/// 查询
		/// </summary>
		/// <param name="obj"></param>
		protected override void Query(object obj)
		{
			QueryData();
		}

		/// <summary>
		/// 查询数据从服务端
		/// </summary>
		private void QueryData()
		{
			Visloading = System.Windows.Visibility.Visible;
			// The offset is reset so that a later GetMore counts on from the first page.
			index = 0;
			// If the request cannot be sent, T2Helper is given null and the list is cleared, so
			// the grid shows nothing.
			if (!T2Func.QueryCanRevoke(CallbackQuery, 0, "10"))
			{
				Visloading = System.Windows.Visibility.Collapsed;
				T2Helper.ChangeCMDDateTable(T2FuncCons.QueryCancelOrder, null);
				LstApply = null;
			}
		}

		/// <summary>
		/// Unlike CallbackMore, this replaces the whole list rather than appending to it.
		/// </summary>
		private void CallbackQuery(IT2ESBMessage esbmsg, DataTable dataTable)
		{
			T2Helper.ChangeCMDDateTable(T2FuncCons.QueryCancelOrder, dataTable);
			if (dataTable == null || dataTable.Rows.Count < 1)
			{
				// An empty result leaves LstApply null rather than an empty collection. CanExport
				// and the cancel commands both treat null as nothing loaded.
				LstApply = null;
				this.isLast = true;
				Visloading = System.Windows.Visibility.Collapsed;
				return;
			}
			if (dataTable.Rows.Count < T2Data.OnceQueryAmount)
			{
				this.isLast = true;
			}
			else
			{
				this.isLast = false;
			}
			LstApply = DealDt(dataTable);
			Visloading = System.Windows.Visibility.Collapsed;
		}

		/// <summary>
		/// 处理服务端数据
		/// </summary>
		/// <param name="dt"></param>
		/// <returns></returns>
		private ObservableCollection<CancelModel> DealDt(DataTable dt)
		{
			// Builds one unticked CancelModel per row. A null table gives an empty collection.
			ObservableCollection<CancelModel> itemResult = new ObservableCollection<CancelModel>();
			if (dt != null)
			{
				// The column map is built on the first call and reused for every later page. Each
				// dic[...] lookup below needs its key in this list.
				if (dic == null)
				{
					dic = FormatterHelper.GetT2OutParaDic(T2FuncCons.QueryCancelOrder, "dgvHangCancelOrder", new List<string> { "OrderNo", "EntrustNo", "OrderStatus", "StockCode", "StockName", "OrderTime", "EntrustBs", "OrderPrice", "OrderAmount", "DealPrice", "DealAmount", "TradeAccount", "EntrustWay", "MarketId" });
				}
				foreach (DataRow dr in dt.Rows)
				{
					CancelModel item = new CancelModel();
					// New rows always start unticked, so freshly loaded pages never join a ticked
					// batch cancel by default.
					item.IsCheck = false;
					item.OrderNo = FormatterHelper.GetColStringValue(dt, dr, dic["OrderNo"]);
					item.OrderTime = FormatterHelper.DealTime(FormatterHelper.GetColStringValue(dt, dr, dic["OrderTime"]));
					item.EntrustNo = FormatterHelper.GetColStringValue(dt, dr, dic["EntrustNo"]);
					item.EntrustBs = FormatterHelper.GetColStringValue(dt, dr, dic["EntrustBs"]);
					item.OrderStatus = FormatterHelper.GetColStringValue(dt, dr, dic["OrderStatus"]);
					item.StockCode = FormatterHelper.GetColStringValue(dt, dr, dic["StockCode"]);
					item.StockName = FormatterHelper.GetColStringValue(dt, dr, dic["StockName"]);
					// Only OrderPrice is scaled. A raw value of 1234 becomes 12.34, and the other
					// amounts and DealPrice are taken as read.
					item.OrderPrice = FormatterHelper.GetColDecimalValue(dt, dr, dic["OrderPrice"]) / 100;
					item.OrderAmount = FormatterHelper.GetColDecimalValue(dt, dr, dic["OrderAmount"]);
					item.DealPrice = FormatterHelper.GetColDecimalValue(dt, dr, dic["DealPrice"]);
					item.DealAmount = FormatterHelper.GetColDecimalValue(dt, dr, dic["DealAmount"]);
					item.TradeAccount = FormatterHelper.GetColStringValue(dt, dr, dic["TradeAccount"]);
					item.EntrustWay = FormatterHelper.GetColStringValue(dt, dr, dic["EntrustWay"]);
					item.MarketId = FormatterHelper.GetColStringValue(dt, dr, dic["MarketId"]);
					itemResult.Add(item);
				}
			}
			return itemResult;
		}

		#region "双击"

		/// <summary>
		/// 记录单击的结果集.
		/// </summary>
		CancelModel clickModel;

		public void MouseDoubleClick(object obj)
		{
			// Objects that are not CancelModel are ignored. Otherwise the row is kept in
			// clickModel for GetMsg and SendEntrust.
			clickModel = obj as CancelModel;
			if (clickModel == null)
			{
				return;
			}
			SingleTradeCore.SendSingleEntrust(this);
		}

		public bool IsShowMsg()
		{
			return HangSettings.SumbitEntrustInfo;
		}

		public string GetMsg()
		{
			// The labels come from the ini page part "CancelOrder". LinkString joins them into a
			// format template whose placeholders take the account, order number, code, name, price
			// and amount in that order. A missing section gives an empty message.
			List<Tuple<string, string>> lstTuple = IniOperate.GetPagePartList(enumBizType.委托, "CancelOrder");
			if (lstTuple == null)
			{
				return string.Empty;
			}
			return string.Format(PriceHelper.LinkString(new string[] { IniOperate.GetContentStr(lstTuple, "Way"), IniOperate.GetContentStr(lstTuple, "Account"), IniOperate.GetContentStr(lstTuple, "OrderNo"), IniOperate.GetContentStr(lstTuple, "Code"), IniOperate.GetContentStr(lstTuple, "Name"), IniOperate.GetContentStr(lstTuple, "OrderPrice"), IniOperate.GetContentStr(lstTuple, "ConfirmEntrust") }), clickModel.TradeAccount, clickModel.OrderNo, clickModel.StockCode, clickModel.StockName, clickModel.OrderPrice, clickModel.OrderAmount);
		}

		public bool SendEntrust(out string result)
		{
			// The cancel is sent by EntrustNo, not OrderNo. The outcome is kept in isOK, which
			// GetResultStr reads afterwards.
			isOK = T2Func.HangSubmitRevoke(clickModel.TradeAccount, clickModel.EntrustNo, out result, "");
			return isOK;
		}

		public void SetBusy(bool isBusy)
		{
			Visloading = isBusy ? Visibility.Visible : Visibility.Collapsed;
		}

		public bool IsShowResult()
		{
			return HangSettings.DisplayResult;
		}

		public string GetResultStr()
		{
			if (!isOK)
			{
				return IniOperate.GetDisplaySetting("CancelOrder", "EntrustFail", enumBizType.委托);
			}
			else
			{
				return IniOperate.GetDisplaySetting("CancelOrder", "EntrustOK", enumBizType.委托);
			}
		}

		/// <summary>
		/// Returning false means there is no input to reset after a send, so ClearData does
		/// nothing.
		/// </summary>
		public bool IsClearData()
		{
			return false;
		}

		public void ClearData()
		{
		}

		public bool IsRefresh()
		{
			return HangSettings.IsRefresh;
		}
		#endregion

		#region 撤销委托相关

		/// <summary>
		/// Reset to true before each batch and set to false by any failed submission, including one
		/// later retried with success. It decides whether the success summary is shown.
		/// </summary>
		private bool isAllSuccess = true;

		private COM.Model.UserCommand selectCmd;
		/// <summary>
		/// The command is created on first access and the same instance is returned afterwards.
		/// </summary>
		public COM.Model.UserCommand SelectCmd
		{
			get
			{
				if (selectCmd == null)
				{
					selectCmd = new COM.Model.UserCommand(SelectCancel);
				}
				return selectCmd;
			}
		}

		private COM.Model.UserCommand cancelCmd;
		public COM.Model.UserCommand CancelCmd
		{
			get
			{
				if (cancelCmd == null)
				{
					cancelCmd = new COM.Model.UserCommand(CancelOrder);
				}
				return cancelCmd;
			}
		}
		/// <summary>
		/// 撤单
		/// </summary>
		/// <param name="obj"></param>
		private void CancelOrder(object obj)
		{
			// An empty or unloaded list is reported before any ticks are checked.
			if (LstApply == null || LstApply.Count < 1)
			{
				HsMessageBox.Show(Application.Current.MainWindow, "没有可以撤销的委托！", LANVOVIKConfig.MsgInfo, MessageBoxButton.OK, MessageBoxImage.Asterisk, MessageBoxResult.OK);
				return;
			}
			int counter = 0;
			CancelModel singleModel = null;
			// counter counts the ticked rows. singleModel keeps the last ticked row, which is used
			// only for the one-order confirmation.
			foreach (var item in LstApply)
			{
				if (item.IsCheck)
				{
					counter++;
					singleModel = item;
				}
			}
			if (singleModel == null)
			{
				HsMessageBox.Show(Application.Current.MainWindow, "请选择需要撤销的委托！", LANVOVIKConfig.MsgInfo, MessageBoxButton.OK, MessageBoxImage.Asterisk, MessageBoxResult.OK);
				return;
			}

			if (counter < 1)
			{
				HsMessageBox.Show(Application.Current.MainWindow, LANVOVIKConfig.NotSelect, LANVOVIKConfig.MsgInfo, MessageBoxButton.OK);
				return;
			}
			//撤销确认
			else if (counter == 1)
			{
				//提交委托时提示
				if (HangSettings.SumbitEntrustInfo)
				{
					// The single-order confirmation appears only when SumbitEntrustInfo is set. It
					// uses the same template as GetMsg, filled from the ticked row.
					List<Tuple<string, string>> lstTuple = IniOperate.GetPagePartList(enumBizType.委托, "CancelOrder");
					string tips;
					if (lstTuple == null)
					{
						tips = string.Empty;
					}
					else
					{
						tips = PriceHelper.LinkString(new string[] { IniOperate.GetContentStr(lstTuple, "Way"), IniOperate.GetContentStr(lstTuple, "Account"), IniOperate.GetContentStr(lstTuple, "OrderNo"), IniOperate.GetContentStr(lstTuple, "Code"), IniOperate.GetContentStr(lstTuple, "Name"), IniOperate.GetContentStr(lstTuple, "OrderPrice"), IniOperate.GetContentStr(lstTuple, "ConfirmEntrust") });
					}
					string msg = string.Format(tips, singleModel.TradeAccount, singleModel.OrderNo, singleModel.StockCode, singleModel.StockName, singleModel.OrderPrice, singleModel.OrderAmount);
					if (MessageBoxResult.Yes != HsMessageBox.Show(Application.Current.MainWindow, msg, LANVOVIKConfig.MsgInfo, MessageBoxButton.YesNo, MessageBoxImage.Asterisk, MessageBoxResult.Yes))
					{
						return;
					}
				}
			}
			else
			{
				// With several rows ticked, the SelectMulty text is formatted with the count. For
				// example, three ticked rows put 3 into the prompt.
				string msg = string.Format(IniOperate.GetDisplaySetting("CancelOrder", "SelectMulty", enumBizType.委托), counter);
				if (MessageBoxResult.Yes != HsMessageBox.Show(Application.Current.MainWindow, msg, LANVOVIKConfig.MsgInfo, MessageBoxButton.YesNo, MessageBoxImage.Asterisk, MessageBoxResult.Yes))
				{
					return;
				}
			}
			isAllSuccess = true;
			// The worker iterates this snapshot, so a refresh that replaces LstApply mid-run does
			// not disturb the loop. IsCheck is still read at the time each item is reached.
			var batchItems = new List<CancelModel>(LstApply);
			Task.Factory.StartNew(() =>
			{
				foreach (var item in batchItems)
				{
					if (item.IsCheck)
					{
						// The loop stops at the first failure the user declines to retry, and the
						// remaining ticked orders are not submitted.
						if (!CancelOneOrder(item))
						{
							break;
						}
					}
				}
				// For a single order, the success text is followed by str, the response text from
				// the last HangSubmitRevoke.
				if (isAllSuccess)
				{
					if (counter > 1)
					{
						Application.Current.Dispatcher.Invoke(() =>
						{
							HsMessageBox.Show(Application.Current.MainWindow, IniOperate.GetDisplaySetting("CancelOrder", "CancelAllOK", enumBizType.委托), LANVOVIKConfig.MsgInfo, MessageBoxButton.OK);
						});
					}
					else
					{
						Application.Current.Dispatcher.Invoke(() =>
						{
							HsMessageBox.Show(Application.Current.MainWindow, IniOperate.GetDisplaySetting("CancelOrder", "CancelOk", enumBizType.委托) + "\r\n" + str, LANVOVIKConfig.MsgInfo, MessageBoxButton.OK);
						});
					}
				}
				LoadingHelper.IsBusy = false;
				// The list is re-queried here only when the IsRefresh setting is on.
				if (HangSettings.IsRefresh)
				{
					this.RefreshCurrent();
				}
			});
		}

		/// <summary>
		/// This event is static, so it is shared by every instance. An AutoResetEvent releases one
		/// waiter per Set and then resets itself.
		/// </summary>
		private static AutoResetEvent areWork = new AutoResetEvent(false);

		/// <summary>
		/// Holds the response text from the most recent HangSubmitRevoke. CancelOneOrder writes it
		/// and the single-order summary reads it.
		/// </summary>
		private string str = string.Empty;

		/// <summary>
		/// Cancels one order and returns true if the submission or a chosen retry succeeds. On failure the
		/// worker thread shows a retry dialog on the UI thread and blocks on areWork until the
		/// answer is in. A Yes resubmits the same order once more through a recursive call.
		/// </summary>
		private bool CancelOneOrder(CancelModel model)
		{
			bool isContinue = false;
			if (!T2Func.HangSubmitRevoke(model.TradeAccount, model.EntrustNo, out str, ""))
			{
				isAllSuccess = false;
				Application.Current.Dispatcher.Invoke(() =>
				{
					string tmp = IniOperate.GetDisplaySetting("CancelOrder", "EntrustFail", enumBizType.委托);
					if (MessageBoxResult.Yes == HsMessageBox.Show(Application.Current.MainWindow, tmp + "\r\n" + str + "\r\n" + IniOperate.GetDisplaySetting("CancelOrder", "IsContinue", enumBizType.委托), LANVOVIKConfig.MsgInfo, MessageBoxButton.YesNo))
					{
						isContinue = true;
					}
					areWork.Set();
				});
				areWork.WaitOne();
				if (isContinue)
				{
					// Each Yes retries the same order through a further nested call, so repeated
					// agreement retries it repeatedly.
					return CancelOneOrder(model);
				}
				return false;
			}
			return true;
		}

		private void CancelPropOrder(object obj)
		{
			// obj is a direction code that is compared with each row's EntrustBs. An empty or null
			// value does nothing.
			if (obj == null || obj.ToString() == string.Empty)
			{
				return;
			}
			if (LstApply == null || LstApply.Count < 1)
			{
				return;
			}
			int count = 0;
			string way = obj.ToString();
			foreach (var item in LstApply)
			{
				if (item.EntrustBs == way)
				{
					count++;
				}
			}
			// When no loaded order matches, the message is looked up in the ini settings using the
			// direction value itself as the key.
			if (count < 1)
			{
				string content = IniOperate.GetDisplaySetting("CancelOrder", way, enumBizType.委托);
				HsMessageBox.Show(Application.Current.MainWindow, content, LANVOVIKConfig.MsgInfo, MessageBoxButton.OK);
				return;
			}
			string msg = string.Empty;
			// Only "1" and "2" get a fixed prompt text. Any other value asks the user with an
			// empty message.
			if (way == "1")
			{
				msg = "是否撤销全部买入委托？";
			}
			if (way == "2")
			{
				msg = "是否撤销全部卖出委托？";
			}
			//提示确认
			if (MessageBoxResult.Yes != HsMessageBox.Show(Application.Current.MainWindow, msg, LANVOVIKConfig.MsgInfo, MessageBoxButton.YesNo, MessageBoxImage.Asterisk, MessageBoxResult.Yes))
			{
				return;
			}
			// The busy flag is set before the worker starts and cleared once it has finished.
			LoadingHelper.IsBusy = true;
			isAllSuccess = true;
			var batchItems = new List<CancelModel>(LstApply);
			Task.Factory.StartNew(() =>
			{
				foreach (var item in batchItems)
				{
					// Rows are chosen by direction alone, and ticks are ignored.
					if (item.EntrustBs == way)
					{
						if (!CancelOneOrder(item))
						{
							break;
						}
					}
				}
				if (isAllSuccess)
				{
					Application.Current.Dispatcher.Invoke(() =>
					{
						HsMessageBox.Show(Application.Current.MainWindow, IniOperate.GetDisplaySetting("CancelOrder", "CancelAllOK", enumBizType.委托), LANVOVIKConfig.MsgInfo, MessageBoxButton.OK);
					});
				}
				LoadingHelper.IsBusy = false;
				// Unlike CancelOrder, this always re-queries, whatever the IsRefresh setting.
				this.RefreshCurrent();
			});


		}

		private COM.Model.UserCommand cancelPropCmd;
		public COM.Model.UserCommand CancelPropCmd
		{
			get
			{
				if (cancelPropCmd == null)
				{
					cancelPropCmd = new COM.Model.UserCommand(CancelPropOrder);
				}
				return cancelPropCmd;
			}
		}
		private COM.Model.UserCommand cancelAllCmd;
		public COM.Model.UserCommand CancelAllCmd
		{
			get
			{
				if (cancelAllCmd == null)
				{
					cancelAllCmd = new COM.Model.UserCommand(CancelAll);
				}
				return cancelAllCmd;
			}
		}
		//全撤按钮
		private void CancelAll(object obj)
		{
			// Cancels every loaded row, whatever its tick or direction. Rows on pages not yet
			// fetched by GetMore are not included.
			if (LstApply == null || LstApply.Count < 1)
			{
				return;
			}
			string msg = "是否撤销全部委托？";
			//提示确认
			if (MessageBoxResult.Yes != HsMessageBox.Show(Application.Current.MainWindow, msg, LANVOVIKConfig.MsgInfo, MessageBoxButton.YesNo, MessageBoxImage.Asterisk, MessageBoxResult.Yes))
			{
				return;
			}
			LoadingHelper.IsBusy = true;
			isAllSuccess = true;
			var batchItems = new List<CancelModel>(LstApply);
			Task.Factory.StartNew(() =>
			{
				foreach (var item in batchItems)
				{
					if (!CancelOneOrder(item))
					{
						break;
					}
				}
				if (isAllSuccess)
				{
					Application.Current.Dispatcher.Invoke(() =>
					{
						HsMessageBox.Show(Application.Current.MainWindow, IniOperate.GetDisplaySetting("CancelOrder", "CancelAllOK", enumBizType.委托), LANVOVIKConfig.MsgInfo, MessageBoxButton.OK);
					});
				}
				LoadingHelper.IsBusy = false;
				this.RefreshCurrent();
			});
		}


		private void SelectCancel(object obj)
		{
			if (obj == null)
			{
				return;
			}
			if (LstApply == null || LstApply.Count < 1)
			{
				return;
			}
			// 1 ticks every row, 0 clears every tick and 10 inverts each tick. Any other number
			// leaves the rows unchanged.
			switch (Convert.ToInt32(obj))
			{
				case 1:
					SelectAll();
					break;
				case 0:
					UnSelectAll();
					break;
				case 10:
					ReverseAll();
					break;
				default:
					break;
			}
		}
		private void UnSelectAll()
		{
			foreach (var io in LstApply)
			{
				io.IsCheck = false;
			}
		}
		private void ReverseAll()
		{
			foreach (var io in LstApply)
			{
				io.IsCheck = !io.IsCheck;
			}
		}
		private void SelectAll()
		{
			foreach (var io in LstApply)
			{
				io.IsCheck = true;
			}
		}

		private ObservableCollection<CancelModel> lstApply;
		/// <summary>
		/// Change notification fires only when the reference changes, such as a fresh query result
		/// or null. Appends made through GetMore rely on the collection's own notifications
		/// instead.
		/// </summary>
		public ObservableCollection<CancelModel> LstApply
		{
			get { return lstApply; }
			set
			{
				if (lstApply != value)
				{
					lstApply = value;
					OnPropertyChanged("LstApply");
				}
			}
		}


		#endregion

		/// <summary>
		/// Written by SendEntrust and read by GetResultStr to choose between the success text and
		/// the failure text.
		/// </summary>
		private bool isOK;
		/// <summary>
		/// 键：服务端值，展示的字段名 值：界面显示字段
		/// </summary>
		Dictionary<string, string> dic;
	}
}
