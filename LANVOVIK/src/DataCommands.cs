/*
 * Holds the six trade commands (buy, sell, revoke, hold, order, deal) and gives each the key
 * gesture set for it in GlobalData.BtnHotKey. Each command starts as a plain RoutedUICommand with
 * no gesture. The static constructor then runs intHotKey once, which builds a new command with its
 * gesture for each entry found in the map. The public properties return whatever instance the
 * field holds at that moment. Callers must therefore read them after intHotKey has run, and read
 * them again after any later call.
 */
using COM.Model;
using HSUCF.WPF.Core;
using System;
using System.Windows;
using System.Windows.Input;

namespace LANVOVIK {
    public static class DataCommands {
        /// <summary>
        /// Replaced by intHotKey, not changed in place, when its map entry exists. With no entry it
        /// stays this command, which has no key of its own.
        /// </summary>
        private static RoutedUICommand cmdBuy = new RoutedUICommand();

        private static RoutedUICommand cmdSell = new RoutedUICommand();

        private static RoutedUICommand cmdRevoke = new RoutedUICommand();

        private static RoutedUICommand cmdHold = new RoutedUICommand();

        private static RoutedUICommand cmdOrder = new RoutedUICommand();

        private static RoutedUICommand cmdDeal = new RoutedUICommand();

        /// <summary>
        /// Reads the field on each call. After a later call to intHotKey this returns a new
        /// instance, and a CommandBinding made with the old instance does not handle the new one.
        /// </summary>
        public static RoutedUICommand CmdBuy => cmdBuy;

        public static RoutedUICommand CmdSell => cmdSell;

        public static RoutedUICommand CmdRevoke => cmdRevoke;

        public static RoutedUICommand CmdHold => cmdHold;

        public static RoutedUICommand CmdOrder => cmdOrder;

        public static RoutedUICommand CmdDeal => cmdDeal;

        /// <summary>
        /// Runs before any member is first used, so the properties already carry the configured
        /// gestures when MainWnd first binds them. Warnings stay off here, so a bad setting is only
        /// logged.
        /// </summary>
        static DataCommands() {
            intHotKey();
        }


        /// <summary>
        /// 设置配置文件中己经存在设置地方的热键
        /// </summary>
        public static bool intHotKey(bool isShowWaring = false) {
            // Turns false if any of the six gestures fails. The others are still tried, because
            // each has its own try block.
            bool isSuccess = true;

            #region 买入
            try {
                // A missing key is not a failure: the command keeps its current instance and the
                // result stays true.
                if (GlobalData.BtnHotKey.ContainsKey("btnBuy")) {
                    InputGestureCollection inputBuy = new InputGestureCollection();
                    // KeyGesture throws NotSupportedException for combinations WPF rejects. For
                    // example, a letter key with ModifierKeys.None throws, while Key.F2 with no
                    // modifier is accepted. The throw comes before the assignment below, so the
                    // earlier command stays.
                    inputBuy.Add(new KeyGesture(GlobalData.BtnHotKey["btnBuy"].HotKey, GlobalData.BtnHotKey["btnBuy"].ModiKeys, GlobalData.BtnHotKey["btnBuy"].DisplayName));
                    // The new instance carries the gesture in its InputGestures, so the key runs
                    // it wherever a CommandBinding for this instance exists.
                    cmdBuy = new RoutedUICommand("买入", "CmdBuy", typeof(DataCommands), inputBuy);
                }
            }
            catch (Exception exer) {
                if (isShowWaring) {
                    // Shown only when the caller passes true. The text names the modifier and key
                    // values read from the map.
                    MessageBox.Show("不支持设置成：组合键:[" + GlobalData.BtnHotKey["btnBuy"].ModiKeys + "] + 热键[" + GlobalData.BtnHotKey["btnBuy"].HotKey + "]");
                }
                // Logged whether or not the warning was shown.
                UcfContext.LogError(exer.Message);
                isSuccess = false;
            }
            #endregion

            #region 卖出
            try {
                // This region and the ones below repeat the buy steps, each with its own map key,
                // display text and field.
                if (GlobalData.BtnHotKey.ContainsKey("btnSell")) {
                    InputGestureCollection inputSell = new InputGestureCollection();
                    inputSell.Add(new KeyGesture(GlobalData.BtnHotKey["btnSell"].HotKey, GlobalData.BtnHotKey["btnSell"].ModiKeys, GlobalData.BtnHotKey["btnSell"].DisplayName));
                    cmdSell = new RoutedUICommand("卖出", "CmdSell", typeof(DataCommands), inputSell);
                }
            }
            catch (Exception exer) {
                if (isShowWaring) {

                    MessageBox.Show("不支持设置成：组合键:[" + GlobalData.BtnHotKey["btnSell"].ModiKeys + "] + 热键[" + GlobalData.BtnHotKey["btnSell"].HotKey + "]");
                }
                UcfContext.LogError(exer.Message);
                isSuccess = false;
            }
            #endregion

            #region 撤单
            try {
                if (GlobalData.BtnHotKey.ContainsKey("btnRevoke")) {
                    InputGestureCollection inputRevoke = new InputGestureCollection();
                    inputRevoke.Add(new KeyGesture(GlobalData.BtnHotKey["btnRevoke"].HotKey, GlobalData.BtnHotKey["btnRevoke"].ModiKeys, GlobalData.BtnHotKey["btnRevoke"].DisplayName));
                    cmdRevoke = new RoutedUICommand("撤单", "CmdRevoke", typeof(DataCommands), inputRevoke);
                }
            }
            catch (Exception exer) {
                if (isShowWaring) {

                    MessageBox.Show("不支持设置成：组合键:[" + GlobalData.BtnHotKey["btnRevoke"].ModiKeys + "] + 热键[" + GlobalData.BtnHotKey["btnRevoke"].HotKey + "]");
                }
                UcfContext.LogError(exer.Message);
                isSuccess = false;
            }
            #endregion

            #region 持仓
            try {
                if (GlobalData.BtnHotKey.ContainsKey("btnHold")) {
                    InputGestureCollection inputHold = new InputGestureCollection();
                    inputHold.Add(new KeyGesture(GlobalData.BtnHotKey["btnHold"].HotKey, GlobalData.BtnHotKey["btnHold"].ModiKeys, GlobalData.BtnHotKey["btnHold"].DisplayName));
                    cmdHold = new RoutedUICommand("持仓", "CmdHold", typeof(DataCommands), inputHold);
                }
            }
            catch (Exception exer) {
                if (isShowWaring) {

                    MessageBox.Show("不支持设置成：组合键:[" + GlobalData.BtnHotKey["btnHold"].ModiKeys + "] + 热键[" + GlobalData.BtnHotKey["btnHold"].HotKey + "]");
                }
                UcfContext.LogError(exer.Message);
                isSuccess = false;
            }
            #endregion

            #region 委托
            try {
                if (GlobalData.BtnHotKey.ContainsKey("btnOrder")) {
                    InputGestureCollection inputOrder = new InputGestureCollection();
                    inputOrder.Add(new KeyGesture(GlobalData.BtnHotKey["btnOrder"].HotKey, GlobalData.BtnHotKey["btnOrder"].ModiKeys, GlobalData.BtnHotKey["btnOrder"].DisplayName));
                    cmdOrder = new RoutedUICommand("委托", "CmdOrder ", typeof(DataCommands), inputOrder);
                }
            }
            catch (Exception exer) {
                if (isShowWaring) {

                    MessageBox.Show("不支持设置成：组合键:[" + GlobalData.BtnHotKey["btnOrder"].ModiKeys + "] + 热键[" + GlobalData.BtnHotKey["btnOrder"].HotKey + "]");
                }
                UcfContext.LogError(exer.Message);
                isSuccess = false;
            }
            #endregion

            #region 成交
            try {
                if (GlobalData.BtnHotKey.ContainsKey("btnDeal")) {
                    InputGestureCollection inputDeal = new InputGestureCollection();
                    inputDeal.Add(new KeyGesture(GlobalData.BtnHotKey["btnDeal"].HotKey, GlobalData.BtnHotKey["btnDeal"].ModiKeys, GlobalData.BtnHotKey["btnDeal"].DisplayName));
                    cmdDeal = new RoutedUICommand("成交", "CmdDeal", typeof(DataCommands), inputDeal);
                }
            }
            catch (Exception exer) {
                if (isShowWaring) {

                    MessageBox.Show("不支持设置成：组合键:[" + GlobalData.BtnHotKey["btnDeal"].ModiKeys + "] + 热键[" + GlobalData.BtnHotKey["btnDeal"].HotKey + "]");
                }
                UcfContext.LogError(exer.Message);
                isSuccess = false;
            }
            #endregion

            // True when every entry present built its gesture. False means at least one command
            // kept its earlier instance.
            return isSuccess;
        }
    }
}
