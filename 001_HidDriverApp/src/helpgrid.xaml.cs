/*
 * Shows the help panel's localized text. The constructor builds the XAML-defined controls, then
 * fills four text blocks with strings looked up by key under the "HelpGrid" section through
 * XmlOperate.GetButtonContent.
 */
using System.Windows;
using System.Windows.Controls;


namespace Hid_Driver_App
{
    /// <summary>
    /// HelpGrid.xaml 的交互逻辑
    /// </summary>
    public partial class HelpGrid : UserControl
    {
        #region 构造函数
        public HelpGrid()
        {
            InitializeComponent();

            // Must run after InitializeComponent, because the text blocks it writes to are created
            // there.
            ChangeLanguage();
        }
        #endregion

        #region 改变语言
        /// <summary>
        /// 改变语言
        /// </summary>
        public void ChangeLanguage()
        {
            CompanyIntro.Text = GetContentName("CompanyIntro");
            TelephoneInfo.Text = GetContentName("TelephoneInfo");
            WebInfo.Text = GetContentName("WebInfo");
            EmailInfo.Text = GetContentName("EmailInfo");
        }

        private string GetContentName(string strName)
        {
            // The section name "HelpGrid" and the key together select the string, so each key here
            // must exist under that section.
            return XmlOperate.GetButtonContent("HelpGrid", strName);
        }
        #endregion
    }
}
