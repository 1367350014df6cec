/*
 * Title bar of the main window. It attaches MainWindow's language menu to the language button,
 * minimizes or closes the window, and lets the user drag the window by the bar. Its four radio
 * buttons set MainWindow.Current.CurcontentState and call SwitchContent to change the main page.
 * Every action goes through the static MainWindow.Current, so that window must exist before this
 * control is constructed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using UIResource;


namespace Hid_Driver_App
{
    /// <summary>
    /// TitleGrid.xaml 的交互逻辑
    /// </summary>
    public partial class TitleGrid : UserControl
    {
        public TitleGrid()
        {
            InitializeComponent();
            // InitMenu runs before LanguageMenu is read, so the menu is prepared before it is
            // attached as the button's context menu.
            MainWindow.Current.InitMenu();
            LanguageButton.ContextMenu = MainWindow.Current.LanguageMenu;
            LanguageButton.Click += new RoutedEventHandler((obj, e) =>
            {
                // Opens the same menu on a plain left click, since a context menu otherwise only
                // opens on right-click.
                MainWindow.Current.LanguageMenu.IsOpen = true;
            });
            ChangeLanguage();

            ImageBrush _bitmapImageBrush = new ImageBrush();
            // FindResource throws if no application resource is named "TitleBackGround", and the
            // resource must be a BitmapImage for the cast to succeed.
            _bitmapImageBrush.ImageSource = (System.Windows.Media.Imaging.BitmapImage)Application.Current.FindResource("TitleBackGround");
            TitleAll.Background = _bitmapImageBrush;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            string strName = ((Button)e.Source).Name;
            switch (strName)
            {
                case "MinimaxButton":
                    MainWindow.Current.WindowState = WindowState.Minimized;
                    break;
                case "CloseButton":
                    MainWindow.Current.Close();
                    break;
            }
        }

        private string GetContentName(string strName)
        {
            return XmlOperate.GetButtonContent("TitleGrid", strName);
        }

        private void Grid_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                // DragMove only works while the left mouse button is down, which is why the check
                // comes first; moving the mouse without it does nothing.
                MainWindow.Current.DragMove();
            }                       
        }

        public void ChangeLanguage()
        {
            LanguageButton.ToolTip = GetContentName("ChangeLanguage");
            MinimaxButton.ToolTip = GetContentName("MinimaxToolTip");
            CloseButton.ToolTip = GetContentName("CloseToolTip");
            CaliButton.Content = GetContentName("Calibration");
            SetButton.Content = GetContentName("Setting");
            DiagnoseiButton.Content = GetContentName("Diagnose");
            HelpButton.Content = GetContentName("Helping");
        }

        /// <summary>
        /// Enables or disables all four page buttons together, and when enabling it checks the
        /// calibration button again. Setting IsChecked in code does not raise Click, so Radio_Click
        /// and SwitchContent do not run from here.
        /// </summary>
        public void SetDefault(bool bState)
        {
            CaliButton.IsEnabled = bState;
            SetButton.IsEnabled = bState;
            DiagnoseiButton.IsEnabled = bState;
            HelpButton.IsEnabled = bState;
            if (bState)
            {
                CaliButton.IsChecked = true;
            }
        }

        private void Radio_Click(object sender, RoutedEventArgs e)
        {
            string strName = ((RadioButton)e.Source).Name;
            switch (strName)
            {
                case "CaliButton":
                    // The state is set before SwitchContent is called, so that call sees the newly
                    // chosen page.
                    MainWindow.Current.CurcontentState = MainWindow.contentState.calibration;
                    MainWindow.Current.SwitchContent();
                    break;
                case "SetButton":
                    MainWindow.Current.CurcontentState = MainWindow.contentState.setting;
                    MainWindow.Current.SwitchContent();
                    break;
                case "DiagnoseiButton":
                    MainWindow.Current.CurcontentState = MainWindow.contentState.diagnose;
                    MainWindow.Current.SwitchContent();
                    break;
                case "HelpButton":
                    MainWindow.Current.CurcontentState = MainWindow.contentState.help;
                    MainWindow.Current.SwitchContent();
                    break;
            }
        }
    }
}
