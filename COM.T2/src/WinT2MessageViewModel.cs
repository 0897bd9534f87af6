/*
 * Keeps one shared list of trade messages for a view; the first GetInstance creates it and
 * DestroyInstance clears it. AddModel posts each message to the dispatcher last passed to
 * GetInstance. The list therefore changes only on that thread, and only after AddModel has
 * returned.
 */
using COM.Model;
using COM.Model.TradeModel;
using System;
using System.Collections.ObjectModel;

namespace COM.T2
{
    /// <summary>
    /// 首页交易消息信息 类
    /// </summary>
    public class WinT2MessageViewModel : HSUCF.WPF.Core.ViewModelBase
    {
        /// <summary>
        /// Shared by all callers. A null argument to GetInstance keeps the earlier dispatcher, and
        /// DestroyInstance leaves it set.
        /// </summary>
        static System.Windows.Threading.Dispatcher currentDispather;

        private static WinT2MessageViewModel vm;

        private WinT2MessageViewModel()
        {
            LstT2Msg = new ObservableCollection<WinT2MessageModel>();
        }
        /// <summary>
        /// 获取被实例化的对象
        /// </summary>
        /// <param name="dispather"></param>
        /// <returns></returns>
        public static WinT2MessageViewModel GetInstance(System.Windows.Threading.Dispatcher dispather)
        {
            if (vm == null)
            {
                vm = new WinT2MessageViewModel();
            }
            if (dispather != null)
            {
                currentDispather = dispather;
            }
            return vm;
        }

        /// <summary>
        /// 销毁已经创建过的实例
        /// </summary>
        public static void DestroyInstance()
        {
            vm = null;
        }

        /// <summary>
        /// 交易消息
        /// </summary>
        public ObservableCollection<WinT2MessageModel> LstT2Msg
        {
            get { return GetValue(() => LstT2Msg); }
            set { SetValue(() => LstT2Msg, value); }
        }





        public void AddModel(WinT2MessageModel model)
        {
            // This checks the static instance rather than this object, so after DestroyInstance a
            // held reference drops messages without notice.
            if (vm != null && currentDispather != null)
            {
                currentDispather.BeginInvoke(new Action(() =>
                {
                    LstT2Msg.Add(model);
                }));
            }
        }

        public static bool CanAddModel()
        {
            if (vm == null)
            {
                return false;
            }
            return true;
        }
    }
}
