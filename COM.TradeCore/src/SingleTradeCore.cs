/*
 * Drives order submission in this order: check input, ask for confirmation if the sender wants it,
 * then call SendEntrust on a background task with the busy flag set around it. Afterwards it shows
 * the result, clears and refreshes as the sender's answers dictate. The single-order overloads
 * differ in checking: full code, price, amount and account checks, no checks, or one view model
 * acting as all three roles. CheckMultyEntrust and SendMultyEntrust split checking and
 * confirmation from sending, for callers that send several orders.
 */
namespace COM.TradeCore
{
    using LANVOVIK.SpotSale.CtrlContent;
    using COM.Model;
    using System.Threading.Tasks;
    using System.Windows;

    public class SingleTradeCore
    {
        public static void SendSingleEntrust(IXHTYCheckInput checker, IXHTYSetFocus focusSetter, ISendEntrust sender)
        {
            string result = string.Empty;
            // On failure, result holds the failing check's message, which is shown in the else
            // branch.
            if (CheckInputCore.CheckXHTYInput(checker, focusSetter, ref result))
            {
                if (sender.IsShowMsg())
                {
                    MessageBoxResult result2 = MsgHelper.ShowMsg(sender.GetMsg(), null);
                    if (result2 != MessageBoxResult.Yes)
                    {
                        return;
                    }
                }
                // Set before the task starts; the finally block clears it even if SendEntrust or
                // the result display throws.
                sender.SetBusy(true);
                Task.Factory.StartNew(delegate {
                    try
                    {
                        // Writes the captured result variable, replacing any text left from the
                        // checks.
                        bool re = sender.SendEntrust(out result);
                        if (sender.IsShowResult())
                        {
                            string tmpResult = sender.GetResultStr();
                            // Always joins with a line break, even when result is empty. Example:
                            // "OK" and "" give "OK\r\n", which the other overload avoids.
                            MsgHelper.ShowMsg(string.Format("{0}\r\n{1}", tmpResult, result));
                        }
                        if (sender.IsClearData())
                        {
                            sender.ClearData();
                        }
                        if (sender.IsRefresh())
                        {
                            sender.RefreshCurrent();
                        }
                    }
                    catch (System.Exception ex)
                    {
                        // ShowMsg marshals to the UI thread, so exceptions from the task are
                        // reported instead of being lost inside it.
                        MsgHelper.ShowMsg(ex.Message);
                    }
                    finally
                    {
                        sender.SetBusy(false);
                    }
                });
            }
            else
            {
                MsgHelper.ShowMsg(result);
            }
        }

        public static void SendSingleEntrust(ISendEntrust sender)
        {
            if (sender.IsShowMsg())
            {
                MessageBoxResult result3 = MsgHelper.ShowMsg(sender.GetMsg(), null);
                if (result3 != MessageBoxResult.Yes)
                {
                    return;
                }
            }
            sender.SetBusy(true);
            Task.Factory.StartNew(delegate {
                try
                {
                    string result = string.Empty;
                    bool re = sender.SendEntrust(out result);
                    if (sender.IsShowResult())
                    {
                        string tmpResult = sender.GetResultStr();
                        // Example: GetResultStr "Sent" with result "" shows "Sent"; with result
                        // "No. 12" it shows "Sent\r\nNo. 12".
                        MsgHelper.ShowMsg((result == string.Empty) ? tmpResult : string.Format("{0}\r\n{1}", tmpResult, result));
                    }
                    if (sender.IsClearData())
                    {
                        sender.ClearData();
                    }
                    if (sender.IsRefresh())
                    {
                        sender.RefreshCurrent();
                    }
                }
                catch (System.Exception ex)
                {
                    MsgHelper.ShowMsg(ex.Message);
                }
                finally
                {
                    sender.SetBusy(false);
                }
            });
        }



        public static void SendSingleEntrust(AsyncXHTYEntrustViewModel vm)
        {
            // The view model implements all three interfaces, so it validates, takes focus and
            // sends by itself.
            SendSingleEntrust(vm, vm, vm);
        }

        public static bool CheckMultyEntrust(IXHTYCheckInput checker, IXHTYSetFocus focusSetter, ISendEntrust sender)
        {
            string result = string.Empty;
            // Only code, price and amount are checked here, not the trade account that
            // SendSingleEntrust's XHTY path checks.
            if (CheckInputCore.CheckInput(checker, focusSetter, ref result))
            {
                if (sender.IsShowMsg())
                {
                    MessageBoxResult result2 = MsgHelper.ShowMsg(sender.GetMsg(), null);
                    if (result2 == MessageBoxResult.Yes)
                    {
                        // True only for Yes. When no confirmation is wanted, the method returns
                        // true without a dialog.
                        return true;
                    }
                    return false;
                }
                return true;
            }
            MsgHelper.ShowMsg(result);
            return false;
        }

        public static Task SendMultyEntrust(ISendEntrust sender)
        {
            // Exceptions are not caught here, so they surface through the returned Task. No busy
            // flag, result message, clearing or refresh happens on this path.
            return Task.Factory.StartNew(delegate {
                string result;
                sender.SendEntrust(out result);
            });
        }
    }
}
