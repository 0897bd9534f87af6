/*
 * Keeps one message-center subscriber per topic in a static dictionary: the first request for a
 * topic creates the subscriber, attaches the caller's handler, subscribes with per-topic filters
 * and caches it, while later requests get the cached one back. GetPublishedMsg unpacks a received
 * binary payload into a DataTable and logs its first row. CancelTopic and CancelAllTopic cancel,
 * dispose and drop cached subscribers, so a later InitMCSubscriber for the same topic builds a new
 * one.
 */
using COM.Model;
using HSUCF.Communication;
using HSUCF.WPF.Core;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace COM.T2
{
    public class MCHelper
    {
        /// <summary>
        /// 字典缓存订阅 实类
        /// </summary>
        private static Dictionary<string, IMC2Subscriber> dicMc = new Dictionary<string, IMC2Subscriber>();

        /// <summary>
        /// 初始化订阅
        /// </summary>
        /// <param name="topic">订阅类型</param>
        /// <param name="Recieved">订阅消息响应委托函数</param>
        /// <returns></returns>
        public static IMC2Subscriber InitMCSubscriber(string topic, OnReceivedPubMsgEventHandler Recieved)
        {
            IMC2Subscriber mcS = null;
            // The handler is attached only when the topic is first seen, so a later call for a
            // cached topic returns the existing subscriber and its Recieved argument is not
            // attached.
            if (!dicMc.ContainsKey(topic))
            {
                try
                {
                    mcS = UcfContext.GetSubscriber(topic, 30000);
                    mcS.OnPublished += new OnReceivedPubMsgEventHandler(Recieved);

                    SubTopic(mcS, topic);
                    // The subscriber is cached only after SubTopic returns; if SubTopic rethrows,
                    // mcS is already set and is returned uncached, so the next call for the topic
                    // starts over, while a failure in GetSubscriber leaves mcS null.
                    dicMc.Add(topic, mcS);
                }
                catch (MC2Exception ex)
                {
                    UcfContext.LogError(ex.ToString());
                }
            }
            else
            {
                mcS = dicMc[topic];
            }

            return mcS;
        }

        /// <summary>
        /// 获取订阅数据
        /// </summary>
        /// <returns></returns>
        public static DataTable GetPublishedMsg(int subscribeID, byte[] data, SubscribeRecvData appendData)
        {
            DataTable dt = null;
            // Payloads of 20 bytes or fewer return null without being unpacked.
            if (data == null || data.Length <= 20)
            {
                return dt;
            }
                
            IT2UnPacker unPacker = new T2UnPacker(data);//通过订阅收到的二进制消息，构建返回值解包器
            if (unPacker.IsEmpty)
            {
                return dt;
            }
               
            dt = unPacker.ToDataTable();//将得到的订阅数据转换成二维表(DataTable)
            // An empty or null table is still returned to the caller, unlike the earlier exits,
            // which return null.
            if (dt == null || dt.Rows.Count < 1)
            {
                UcfContext.LogInfo("MC Return Error Msg");
            }
            else
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("MC Get Return");

                int colCount = dt.Columns.Count;
                // Only the first row is logged, its column values appended one after another with
                // no separator.
                DataRow drt = dt.Rows[0];
                for (int j = 0; j < colCount; j++)
                {
                    sb.Append(drt[j].ToString());
                }
                UcfContext.LogInfo(sb.ToString());
            }
            return dt;

        }

        /// <summary>
        /// 订阅消息
        /// </summary>
        /// <param name="subscriber">订阅者</param>
        /// <param name="topicName">订阅主题名</param>
        private static void SubTopic(IMC2Subscriber subscriber, string topicName)
        {
            int sendInterval = 0;//订阅发送间隔

            IMC2SubscribeParameter para = new MC2SubscribeParameter();

            para.TopicName = topicName;//订阅主题名
            para.FromNow = true;//是否从最新的数据开始订阅, 为true时，Replace将被忽略
            para.Replace = true;//如果此订阅是替换上一个相同的订阅，是为true
            para.SendInterval = sendInterval;//主动推送时间间隔/实时订阅时间间隔

            // Only these three topics get a filter, each on GlobalData.UserId, and they differ in
            // the field name; every other topic is subscribed unfiltered.
            if(topicName== "EXCH_ACCOUC_STATE_NOTICE" || topicName == "EXCH_TRADE_DISCONTINUOUS_NOTICE" )
            {
                para.SetFilter("positionAccount", GlobalData.UserId);//设置订阅过滤条件
            }
            if(topicName== "exchange.uft.report.fs.match")
            {
                para.SetFilter("user_id", GlobalData.UserId);//设置订阅过滤条件
            }
            

            // A failed subscribe is logged and rethrown, so the caller does not cache this
            // subscriber for the topic.
            try
            {
                subscriber.Subscribe(para, 3000u);//进行订阅，返回订阅ID
            }
            catch (MC2Exception ex)
            {
                UcfContext.LogError(ex.ToString());
                throw;
            }
            finally
            {
                // Runs whether Subscribe succeeds or throws, so the parameter is disposed before
                // the rethrow reaches InitMCSubscriber.
                para.Dispose();
            }
        }


        /// <summary>
        /// 取消所有订阅
        /// </summary>
        public static void CancelAllTopic()
        {
           
            foreach (var item in dicMc)
            {
                // Each topic has its own try, so a failing cancel is logged and the loop goes on
                // to the rest.
                try
                { 

                    item.Value.CancelSubscribe(item.Key);//取消订阅
                    item.Value.Dispose();//切断通信
                    
                }
                catch (MC2Exception ex)
                {
                    UcfContext.LogError(ex.ToString());
                }
            }
            // Clears every entry, including those whose cancel or dispose threw.
            dicMc.Clear();

        }

        /// <summary>
        /// 根据主题取消订阅
        /// </summary>
        /// <param name="topicName">订阅主题名</param>
        public static void CancelTopic(string topicName)
        {
            IMC2Subscriber sub = null;
            if (dicMc.ContainsKey(topicName))
            {
                sub = dicMc[topicName];
                // The entry is removed before cancelling, so even if CancelSubscribe or Dispose
                // throws, the topic is no longer cached and the next InitMCSubscriber call creates
                // a fresh subscriber.
                dicMc.Remove(topicName);
            }
            else
            {
                return;
            }

            try
            {
                sub.CancelSubscribe(topicName);//取消订阅
                sub.Dispose();
            }
            catch (MC2Exception ex)
            {
                UcfContext.LogError(ex.ToString());
            }
        }
    }
}
