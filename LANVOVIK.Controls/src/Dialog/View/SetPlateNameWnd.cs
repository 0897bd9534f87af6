using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using HSUCF.WPF.Controls;

namespace LANVOVIK.Controls.Dialog.View
{
    /// <summary>
    /// SetPlateNameWnd.xaml 的交互逻辑
    /// </summary>
    public partial class SetPlateNameWnd : HsWindow
    {
        /// <summary>
        /// 保存已经存在的名称集合
        /// </summary>
        private List<string> _existsNamelist;

        /// <summary>
        /// 名称集合
        /// </summary>
        public List<string> ExistsNameList
        {
            get { return _existsNamelist; }
            set
            {
                _existsNamelist = value;
            }
        }

        private string templateName;

        /// <summary>
        /// 板块模板名称
        /// </summary>
        public string TemplateName
        {
            get
            {
                // The getter never returns null; an unset name reads as an empty string.
                if (templateName == null) { templateName = ""; }
                return templateName;
            }
            set
            {
                this.templateName = value;
            }
        }

        public SetPlateNameWnd()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 设置模板：仅仅是返回设置的模板名称，由调用的界面调用函数来执行设置工作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSetTemp_Click(object sender, RoutedEventArgs e)
        {
            // The text box binding is one-way, so the typed name is read here; TemplateName holds
            // it only after this click.
            templateName = tb_PlateName.Text;
            if (string.IsNullOrEmpty(templateName))
            {
                HsMessageBox.Show("请输入名称");
                return;
            }
            // Only the ordinary space character is rejected.
            if(templateName.Contains(' '))
            {
                HsMessageBox.Show("模板名称不允许包含空格");
                return;
            }
            // A null or empty list skips the duplicate check. The comparison is exact and
            // case-sensitive.
            if (_existsNamelist != null && _existsNamelist.Count > 0)
            {
                foreach (string item in _existsNamelist)
                {
                    if (item == templateName)
                    {
                        HsMessageBox.Show("模板名称重复，请修改");
                        return;
                    }
                }
            }

            // Reached only when all checks pass. An early return leaves DialogResult unset, so the
            // caller sees no accepted name; a window not shown as a dialog takes no DialogResult.
            if (this.IsModal)
            {
                this.DialogResult = true;
                this.Close();
            }
            else
            {
                this.Hide();
            }
        }
    }
}
