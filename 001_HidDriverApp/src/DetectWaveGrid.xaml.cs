/*
 * Hosts two diagnostic views, a wave display and a bad-LED test, inside ContentGrid and swaps
 * between them from two buttons. Each button first sends its matching USB command. Incoming data
 * is forwarded to the view objects through SetWaveData and SetBadTestData, and unloading the
 * control sends the quit-test command.
 */
using System.Windows;
using System.Windows.Controls;

namespace Hid_Driver_App
{
    public partial class DetectWaveGrid : UserControl
    {
        ShowWaveData _curShowWaveData;
        BadLedTest _curBadLedTest;
        public DetectWaveGrid()
        {
            InitializeComponent();
            this.Unloaded += Grid_Unloaded;
            // Both views are created once and reused, so each keeps whatever data was pushed into
            // it while the other view is shown.
            _curShowWaveData = new ShowWaveData();
            _curBadLedTest = new BadLedTest();
            ChangeLanguage();
        }

        public void ChangeLanguage()
        {
            PosiScanButton.Content = GetContentName("PosiScanButton");
            TestJumpLedButton.Content = GetContentName("TestJumpLedButton");
            _curShowWaveData.ChangeLanguage();
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("代码质量", "IDE0060:删除未使用的参数", Justification = "<挂起>")]
        private string GetContentName(string strName)
        {
            return XmlOperate.GetButtonContent("DetectWaveGrid", strName);
        }

        #region 事件处理函数
  
        [System.Diagnostics.CodeAnalysis.SuppressMessage("未读取左值", "CA1806:不检查方法结果", Justification = "<挂起>")]
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Clearing first means at most one view is shown at a time; an unrecognized button
            // name leaves the grid empty.
            ContentGrid.Children.Clear();
            string strSouceName = ((Button)e.Source).Name;
            switch (strSouceName)
            {
                case "PosiScanButton":
                    UsbCommunication.Current.JustScanCommand();
                    ContentGrid.Children.Add(_curShowWaveData);
                    break;

                case "TestJumpLedButton":
                    UsbCommunication.Current.BadLedTestCommand();
                    ContentGrid.Children.Add(_curBadLedTest);
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// Runs whenever the control is removed from the visual tree, so QuitTestCommand follows
        /// any scan or test started from here.
        /// </summary>
        private void Grid_Unloaded(object sender, RoutedEventArgs e)
        {
            UsbCommunication.Current.QuitTestCommand();
        }
        #endregion

        #region 功能函数
        public void SetWaveData(byte[] tArrByte)
        {
            _curShowWaveData.SetWaveData(tArrByte);
        }

        public void SetBadTestData(byte[] tArrByte)
        {
            _curBadLedTest.SetBadTestData(tArrByte);
        }
            #endregion

    }
}
