/*
 * Hosts the diagnose page. Three buttons each put one of three pre-built child panels into
 * ContentPanel: wave detection, software update or version info. Incoming device data is passed on
 * to the wave panel. The child panels are created once and reused, so whatever they hold survives
 * switching between them. ChangeLanguage relabels this page's buttons and then each child panel.
 */
using System.Windows;
using System.Windows.Controls;

namespace Hid_Driver_App
{
    /// <summary>
    /// DiagnoseGrid.xaml 的交互逻辑
    /// </summary>
    public partial class DiagnoseGrid : UserControl
    {
        /// <summary>
        /// Created in the constructor and never replaced; ChangeLanguage, Button_Click and the data
        /// forwarders all assume these are non-null.
        /// </summary>
        VersionInfoGrid _curVersionInfoGrid;
        SoftWareUpdateGrid _curSoftWareUpdateGrid;
        DetectWaveGrid _curDetectWaveGrid;

        public DiagnoseGrid()
        {
            InitializeComponent();
            _curVersionInfoGrid = new VersionInfoGrid();
            _curSoftWareUpdateGrid = new SoftWareUpdateGrid();
            _curDetectWaveGrid = new DetectWaveGrid();
            // Must come after the three constructions above, because it calls ChangeLanguage on
            // each child panel.
            ChangeLanguage();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Clearing first means at most one child panel is shown; a click from a button name
            // not listed below leaves the panel empty.
            ContentPanel.Children.Clear();

            string strName = ((Button)e.Source).Name;
            switch (strName)
            {
                case "DetectButton":     		  //试波
                    ContentPanel.Children.Add(_curDetectWaveGrid);
                    break;
                case "SoftwareButton":    		  //软件升级
                    ContentPanel.Children.Add(_curSoftWareUpdateGrid);
                    break;
                case "VersionButton":             //读取设备信息
                    ContentPanel.Children.Add(_curVersionInfoGrid);
                    // The panel is shown first, then the info grid instance itself is handed to
                    // UsbCommunication.Current.ReadVersionCommand.
                    UsbCommunication.Current.ReadVersionCommand(_curVersionInfoGrid);
                    break;
            }
        }

        public void ChangeLanguage()
        {
            DetectButton.Content = GetContentName("DetectButton");
            SoftwareButton.Content = GetContentName("SoftwareButton");
            VersionButton.Content = GetContentName("VersionButton");
            _curVersionInfoGrid.ChangeLanguage();
            _curSoftWareUpdateGrid.ChangeLanguage();
            _curDetectWaveGrid.ChangeLanguage();
        }

        private string GetContentName(string strName)
        {
            return XmlOperate.GetButtonContent("DiagnoseGrid", strName);
        }

        public void SetButtonState(bool bState)
        {
            DetectButton.IsEnabled = bState;
            SoftwareButton.IsEnabled = bState;
            VersionButton.IsEnabled = bState;
        }

        public void SetWaveData(byte[] tArrByte)
        {
            // Forwards the data even when the wave panel is not the one currently displayed.
            _curDetectWaveGrid.SetWaveData(tArrByte);
        }
        public void SetBadTestData(byte[] tArrByte)
        {
            _curDetectWaveGrid.SetBadTestData(tArrByte);
        }
        
    }
}
