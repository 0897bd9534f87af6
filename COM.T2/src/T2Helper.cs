/*
 * Records outgoing T2 requests for a message view and later attaches each response table to its
 * request. AddCMDInfo, when the view model allows adding, builds a model, appends it to a static
 * pending list under lockObj and hands it to the view model. ChangeCMDDateTable looks up a pending
 * entry by function ID, sets its AcceptMsg and removes it from the list, so each recorded request
 * receives at most one response.
 */
using COM.Model;
using COM.Model.TradeModel;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace COM.T2
{
    public class T2Helper
    {
        #region 方法
        /// <summary>
        /// 取锁供添加新的消息
        /// </summary>
        private static object lockObj = new object();


        /// <summary>
        /// 添加消息记录
        /// </summary>
        /// <param name="funcPara">出参</param>
        public static void AddCMDInfo(int functionId, string descripe, List<string> funcPara, List<object> funcValue)
        {
            if (WinT2MessageViewModel.CanAddModel())
            {
                WinT2MessageModel model = new WinT2MessageModel()
                {
                    FunctionID = functionId,
                    Description = descripe,
                    SendMsg = funcPara,
                    SendMsgValue = funcValue,
                    Date = System.DateTime.Now
                };

                lock (lockObj)
                {
                    // The pending list is created lazily inside the lock, so two first calls
                    // cannot each create one.
                    if (lstT2CMD == null)
                    {
                        lstT2CMD = new List<WinT2MessageModel>();
                    }

                    lstT2CMD.Add(model);
                }

                WinT2MessageViewModel.GetInstance(null).AddModel(model);

            }
        }

        /// <summary>
        /// 添加返回体
        /// </summary>
        /// <param name="functionID">功能号</param>
        /// <param name="dt">表内容</param>
        public static void ChangeCMDDateTable(int functionID, DataTable dt)
        {
            // Until AddCMDInfo has created the list, responses are ignored.
            if (lstT2CMD != null)
            {
                lock (lockObj)
                {
                    // With several requests of one function ID pending, the earliest added gets
                    // the response; for two Login requests, the first response fills the first
                    // model and the second fills the other.
                    var model = lstT2CMD.FirstOrDefault(a => a.FunctionID == functionID);

                    if (model != null)
                    {
                        // This is the same object passed to AddModel, so the table is set on it
                        // before it leaves the pending list.
                        model.AcceptMsg = dt;
                        lstT2CMD.Remove(model);

                    }
                }
            }
        }
        #endregion
        

        private static List<WinT2MessageModel> lstT2CMD = null;
    }
}
