/*
 * Shows an agreement text fetched from the T2 service in a window that Escape closes. The
 * constructor sets the title from the XML text store and starts the request. When the request
 * can't be sent, the disconnect notice is shown instead. CallbackAgreement unpacks the reply and
 * posts the text to the window's dispatcher.
 */
using System.Data;
using System.Windows;
using System.Windows.Input;

#region using COM
using COM.Model;
using COM.T2;
using COM.XmlOperate;
#endregion

#region  using HSUCF
using HSUCF.Communication;
using HSUCF.WPF.Controls;
#endregion

namespace LANVOVIK.Login.Window
{
    /// <summary>
    /// 风险告知书
    /// </summary>
    public partial class AgreementWnd : HsWindow
    {
        public AgreementWnd()
        {
            InitializeComponent();

            Title = XMLForTxtHelper.GetMainContent("MainDisplay/LoginWnd/Display", ContentConst.Agreement);

            if (!T2Operate.GetAgreement(new OnReceivedDataTableDelegate(CallbackAgreement)))
            {
                txt.Text = LANVOVIKConfig.T2Disconnect;
            }
        }

        private void CallbackAgreement(IT2ESBMessage esbmsg, DataTable dt)
        {
            if ((dt != null) && (dt.Rows.Count > 0) && dt.Columns.Contains("config_list"))
            {
                // The first reply row carries a byte array in config_list that decodes to a second
                // table, and only that table's first value is shown. A missing column or an empty
                // table leaves the text unchanged.
                DataTable dtConfig = T2Operate.GetDtFromByteArray((byte[])dt.Rows[0]["config_list"]);
                if ((dtConfig != null) && (dtConfig.Rows.Count > 0) && dtConfig.Columns.Contains("value"))
                {
                    // BeginInvoke moves the text update onto the window's dispatcher thread, the
                    // only thread allowed to touch its controls.
                    Dispatcher.BeginInvoke((System.Action)delegate()
                    {
                        txt.Text = dtConfig.Rows[0]["value"].ToString();
                    });
                }
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Close();
            }
            base.OnKeyDown(e);
        }
    }
}
