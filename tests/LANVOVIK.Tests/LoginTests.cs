using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using COM.T2;
using COM.XmlOperate;
using ExchangeServer;
using HSUCF.WPF.Controls;
using HSUCF.WPF.Core;
using LANVOVIK.Login.Window;
using Xunit;

namespace LANVOVIK.Tests
{
    /// <summary>
    /// The start (LANVOVIK): the login window's rules, run through the program's own code.
    /// </summary>
    [Collection("Settings files")]
    public class LoginTests
    {
        [Fact]
        public void NewPasswordNeedsThreeKindsOfCharacters()
        {
            // changePasswordWindow's check of a new password (upper, lower, digits, symbols: three of the
            // four), on a window that is not shown (Mono has no WPF to build one).
            object window = FormatterServices.GetUninitializedObject(typeof(changePasswordWindow));
            MethodInfo isStrong = typeof(changePasswordWindow).GetMethod("isMatchPassword_strong", BindingFlags.Instance | BindingFlags.NonPublic);
            Assert.True((bool)isStrong.Invoke(window, new object[] { "Forest#2025y" }));
            Assert.False((bool)isStrong.Invoke(window, new object[] { "forest2025y" }));
        }

        [Fact]
        public void TheSmsCodeOfALoginIsCheckedWithTheServer()
        {
            // ForgetpwdWnd("1", account), the second step of a login that the server asks to confirm: its buttons
            // send the code and check the one typed, on a window that is not shown (its DispatcherObject part made).
            Exchange server = TestServer.Start();
            try
            {

                Dispatcher dispatcher = Dispatcher.CurrentDispatcher;
                ForgetpwdWnd window = (ForgetpwdWnd)FormatterServices.GetUninitializedObject(typeof(ForgetpwdWnd));
                typeof(DispatcherObject).GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, null, Type.EmptyTypes, null).Invoke(window, null);
                Action<string, object> set = (name, value) => typeof(ForgetpwdWnd).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(window, value);
                window.flag = "1";
                set("txtAccount", new HsTextBox { Text = "trader03" });
                set("txtCheckCode", new HsTextBox());
                set("txtBoxes", new HsTextBox[0]);
                set("timerCheckCode", new Timer(state => { }));
                Action<string> click = name => typeof(ForgetpwdWnd).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(window, new object[] { null, new RoutedEventArgs() });

                click("Btn_SendCheckCode_Click");
                for (int i = 0; i < 50 && !server.Outbox.Any(); i++)
                    Thread.Sleep(100);
                Sms sms = server.Outbox.Last();

                ((HsTextBox)typeof(ForgetpwdWnd).GetField("txtCheckCode", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(window)).Text = ((int.Parse(sms.Code) + 1) % 1000000).ToString("D6");
                click("Btn_NextStep_Click");
                Assert.False(window.isCheckSuc);

                ((HsTextBox)typeof(ForgetpwdWnd).GetField("txtCheckCode", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(window)).Text = sms.Code;
                click("Btn_NextStep_Click");
                Assert.True(window.isCheckSuc);
            }
            finally
            {
                UcfContext.T2.Disconnect();
                server.Dispose();
            }
        }
    }
}
