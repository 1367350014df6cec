/*
 * Runs the main window of a HID device tool: it builds four content grids once, shows one at a
 * time according to CurcontentState, and passes language text and device-connected button state
 * down to them. The constructor creates the grids, applies the language and disables the buttons
 * before UsbCommunication is asked to open the device. Once the window has a Win32 handle, a
 * message hook is installed. On Loaded the handle goes to a native DLL, and the hook then forwards
 * WM_INPUT data to the diagnose grid according to the current USB command. Status text for
 * connection, reset, command and screenshot results all goes through
 * BaseMethod.SetToolTipTextBlock.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;  
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.IO;
using System.Windows.Threading;
using System.Windows.Interop;



namespace Hid_Driver_App
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Primary screen size in device-independent units, read once when the type is initialized
        /// and used by the constructor to centre the window.
        /// </summary>
        public static double Window_Width = System.Windows.SystemParameters.PrimaryScreenWidth;
        public static double Window_Height = System.Windows.SystemParameters.PrimaryScreenHeight;

        private UsbCommunication _curUsbCommunication = null;

        /// <summary>
        /// Set in the constructor, so Current returns the most recently constructed window and is
        /// null before that.
        /// </summary>
        private static MainWindow _curMainWindow = null;

        public ContextMenu LanguageMenu= null;
        /// <summary>
        /// Selects which grid SwitchContent shows; it starts as calibration, so the first
        /// SwitchContent call in InitContent shows the calibration grid.
        /// </summary>
        public contentState CurcontentState = contentState.calibration;

        public enum contentState
        {
            calibration = 0,
            setting = 1,
            diagnose = 2,
            help = 3             
        }

        private CalibrationGrid _curCalibrationGrid = null;
        private SettingGrid _curSettingGrid = null;
        private DiagnoseGrid _curDiagnoseGrid = null;
        private HelpGrid _curHelpGrid = null;

        public UsbCommunication CurUsbCommunication
        {
            get { return _curUsbCommunication; }
            set { _curUsbCommunication = value;}
        }

        /// <summary>
        /// _curMainWindow is set before InitializeComponent and InitContent, so code they reach
        /// through MainWindow.Current already sees this window. Centering uses the XAML size; for
        /// example, a 1920-wide screen and an 800-wide window give Left = (1920 - 800) / 2 = 560.
        /// </summary>
        public MainWindow()	//Constructor
        {
            _curMainWindow = this;
            InitializeComponent();
            this.Left = (MainWindow.Window_Width - this.Width) / 2;
            this.Top = (MainWindow.Window_Height - this.Height) / 2;

            InitContent();

            // InitShortCutDiolog needs the window handle, which exists only after source
            // initialization, so it runs from Loaded rather than from the constructor.
            this.Loaded += new RoutedEventHandler(Window_Loaded);           
            Closing += new System.ComponentModel.CancelEventHandler(Window_Closing);

        }

        private void Window_Loaded(object sender, RoutedEventArgs e)  
        {
            InitShortCutDiolog();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e) 
        {
            // Tells the USB layer to quit its test command when the window closes; the close
            // itself is never cancelled here.
            UsbCommunication.Current.QuitTestCommand();
        }

        /// <summary>
        /// The grids must exist before SwitchContent, InitLanguage and SetButtonState, because all
        /// three call into them. Buttons start disabled with the not-found status until
        /// SetButtonState(true) is called, and the device is opened last.
        /// </summary>
        private void InitContent()
        {
            // Init Calibration
            _curCalibrationGrid = new CalibrationGrid();

            // Init Setting
            _curSettingGrid = new SettingGrid();

            // Init Diagnose
            _curDiagnoseGrid = new DiagnoseGrid();

            // Init help
            _curHelpGrid = new HelpGrid();

            System.Windows.Media.SolidColorBrush mySolidColorBrush = new SolidColorBrush();
            // Opaque light grey, with alpha 255 and each colour channel at 241, used for the
            // status strip.
            mySolidColorBrush.Color = System.Windows.Media.Color.FromArgb(255, 241, 241, 241);
            this.StatePanel.Background = mySolidColorBrush;

            SwitchContent();

            InitLanguage();

            SetButtonState(false);            

            UsbCommunication.Current.OpenUsbCommand();
        }

        public static MainWindow Current
        {
            get { return _curMainWindow; }
        }

        /// <summary>
        /// Rebuilds LanguageMenu from scratch with only an English item. The loop then checks the
        /// item whose Name equals XmlOperate.CurrentLangauge, so the comparison uses item names
        /// such as MenuItem_English, and if no name matches, no item is checked.
        /// </summary>
        public void InitMenu()
        {
            // Add English
            LanguageMenu = new ContextMenu();
            MenuItem menuItem = new MenuItem();
            menuItem.Name = "MenuItem_English";
            menuItem.Header = GetContentName("English");
            menuItem.Click += new RoutedEventHandler(MenuItem_Click);
            LanguageMenu.Items.Add(menuItem);

            for (int i = 0; i < LanguageMenu.Items.Count; i++)
            {
                menuItem = (MenuItem)LanguageMenu.Items[i];
                if (menuItem.Name == XmlOperate.CurrentLangauge)
                {
                    menuItem.IsChecked = true;
                    break;
                }
            }
        }

        /// <summary>
        /// Clearing first keeps exactly one grid in the panel. The same grid instances are reused,
        /// so their state survives switches; only the calibration grid is reinitialised each time
        /// it is shown.
        /// </summary>
        public void SwitchContent()
        {
            this.ContentPanel.Children.Clear();
            switch(CurcontentState)
            {
                case contentState.calibration:
                    this.ContentPanel.Children.Add(_curCalibrationGrid);
                    _curCalibrationGrid.InitContent();
                    break;
                case contentState.diagnose:
                    this.ContentPanel.Children.Add(_curDiagnoseGrid);
                    break;
                case contentState.setting:
                    this.ContentPanel.Children.Add(_curSettingGrid);
                    break;
                case contentState.help:
                    this.ContentPanel.Children.Add(_curHelpGrid);
                    break;                                    
            }
        }

        /// <summary>
        /// Fetches the localized text for a key from the MainWindow section of the current language
        /// data.
        /// </summary>
        private string GetContentName(string strName)
        {
            return XmlOperate.GetButtonContent("MainWindow", strName);
        }

        /// <summary>
        /// Unchecks every item, then checks the clicked one and stores its language for the three
        /// known names; any other name leaves nothing checked and the language unchanged.
        /// Afterwards the menu is rebuilt and all text is refreshed. InitMenu replaces
        /// LanguageMenu, so the check set here lands on the previous menu object.
        /// </summary>
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            MenuItem curMenuItem = (MenuItem)e.Source;
            string strName = curMenuItem.Name;

            ClearMenuState();

            switch (strName)
            {
                case "MenuItem_Chinese":
                    {
                        curMenuItem.IsChecked = true;
                        XmlOperate.SetLanguageContent("Chinese");

                    } break;
                case "MenuItem_English":
                    {
                        curMenuItem.IsChecked = true;
                        XmlOperate.SetLanguageContent("English");

                    } break;
                case "MenuItem_Spanish":
                    {
                        curMenuItem.IsChecked = true;
                        XmlOperate.SetLanguageContent("Spanish");
                    } break;
            }

            // Runs after the language is stored and before InitMenu and InitLanguage read text
            // again.
            XmlOperate.GetCurLanguagePath();

            InitMenu();

            InitLanguage();
        }

        /// <summary>
        /// Expects InitMenu to have built LanguageMenu; with a null menu the loop throws.
        /// </summary>
        private void ClearMenuState()
        {
            for (int i = 0; i < LanguageMenu.Items.Count; i++)
            {
                MenuItem menuItem = (MenuItem)LanguageMenu.Items[i];
                menuItem.IsChecked = false;
            }
        }
 

        /// <summary>
        /// Sends the current language to the title and all four grids, then sets this window's own
        /// status label and screenshot button text.
        /// </summary>
        private void InitLanguage()
        {
            // Init Title
            HidDriver_Title.ChangeLanguage();
            _curCalibrationGrid.ChangeLanguage();
            _curSettingGrid.ChangeLanguage();
            _curDiagnoseGrid.ChangeLanguage();
            _curHelpGrid.ChangeLanguage();

            StatusTextBlock.Text = GetContentName("StatusInfo");

            PrintScreenButton.Content = GetContentName("PrintScreenButton");
        }

        /// <summary>
        /// Passes the state to the title and to the calibration, setting and diagnose grids, but
        /// not to the help grid. It then shows the connected or not-found message, with the
        /// matching true or false flag.
        /// </summary>
        public void SetButtonState(bool bState)
        {
            HidDriver_Title.SetDefault(bState);

            _curCalibrationGrid.SetButtonState(bState);

            _curSettingGrid.SetButtonState(bState);

            _curDiagnoseGrid.SetButtonState(bState);

            if (!bState)
            {
                string strStatus = GetContentName("DeviceNotFonnd");
                BaseMethod.SetToolTipTextBlock(strStatus, false);
            }
            else
            {
                string strStatus = GetContentName("DeviceIsConnnected");
                BaseMethod.SetToolTipTextBlock(strStatus, true);
            }
        }

        /// <summary>
        /// True if any window owned by this one, meaning its Owner was set to this window, is a
        /// CalibrationWindow.
        /// </summary>
        public bool BeExsitCalibraionWindow()
        {
            foreach (Window curWindow in this.OwnedWindows)
            {
                if (curWindow is CalibrationWindow)
                {
                    return true;
                }                    
            }
            return false;
        }

        /// <summary>
        /// Turns a reset result into a status message; errorType values other than finish and
        /// failed leave the status unchanged.
        /// </summary>
        public void SetResetState(Hid_Driver_App.errorType terrorType)
        {
            switch (terrorType)
            {
                case errorType.finish:
                    {
                        string strStatus = GetContentName("DeviceResetSuc");
                        BaseMethod.SetToolTipTextBlock(strStatus, true); 
                    } break;
                case errorType.failed:
                    {
                        string strStatus = GetContentName("DeviceResetFail");
                        BaseMethod.SetToolTipTextBlock(strStatus, false);
                    } break;
            }
        }

        /// <summary>
        /// Same mapping as SetResetState, but with the setting success and failure texts.
        /// </summary>
        public void SetCommandState(Hid_Driver_App.errorType terrorType)
        {
             switch (terrorType)
             {
                 case errorType.finish:
                     {
                         string strStatus = GetContentName("SettingSuccString");
                         BaseMethod.SetToolTipTextBlock(strStatus, true);
                     } break;
                 case errorType.failed:
                     {
                         string strStatus = GetContentName("SettingFailString");
                         BaseMethod.SetToolTipTextBlock(strStatus, false);
                     } break;
            }
         }

        /// <summary>
        /// Empties the status text, passing the false flag.
        /// </summary>
        public void ClearStatus()
        {
            BaseMethod.SetToolTipTextBlock("", false);
        }

        /// <summary>
        /// For WM_INPUT, wParam is treated as a pointer to a native buffer and lParam as its byte
        /// count; for example, lParam 64 copies 64 bytes into a new array. Scan data goes to the
        /// diagnose grid during justscan and bad-LED data during badledtest, and under any other
        /// command the message is ignored. handled is never set, so WPF still processes every
        /// message.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref Boolean handled)
        {
            if (msg == WM_INPUT)            // handle this msg
            {
                if (UsbCommunication.Current.CurUsbCommand == UsbCommand.justscan)
                {
                    int iLen = (int)lParam;
                    byte[] bData = new byte[iLen];
                    System.Runtime.InteropServices.Marshal.Copy(wParam, bData, 0, bData.Length);
                    _curDiagnoseGrid.SetWaveData(bData);
                }
                else if (UsbCommunication.Current.CurUsbCommand == UsbCommand.badledtest)
                {
                    int iLen = (int)lParam;
                    byte[] bData = new byte[iLen];
                    System.Runtime.InteropServices.Marshal.Copy(wParam, bData, 0, bData.Length);
                    _curDiagnoseGrid.SetBadTestData(bData);
                }
            }

            return hwnd;
        }

        /// <summary>
        /// The name uses the current time down to the minute, so two captures in the same minute
        /// get the same name, and File.Create replaces the earlier file.
        /// BaseMethod.GetCurrentFolder then turns the name into the save path.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)   
        {
            // 截图
            string strName = String.Format("{0:yyyyMMddhhmm}", DateTime.Now) + ".png";

            strName = BaseMethod.GetCurrentFolder(strName);

            // Drawing the panel through a VisualBrush captures it at its current actual size. At
            // 96 DPI one device-independent unit is one pixel, and the int casts truncate a
            // fractional size.
            double x = ContentPanel.ActualWidth;
            double y = ContentPanel.ActualHeight;
            DrawingVisual drawingvisual = new DrawingVisual();
            using (DrawingContext context = drawingvisual.RenderOpen())
            {
                context.DrawRectangle(new VisualBrush(ContentPanel), null, new Rect(0, 0, x, y));
                context.Close();
            }
            RenderTargetBitmap bmp = new RenderTargetBitmap((int)x, (int)y, 96, 96, PixelFormats.Pbgra32);
            bmp.Render(drawingvisual);

            {
                    PngBitmapEncoder encoder = new PngBitmapEncoder();
                    encoder.Frames.Add(BitmapFrame.Create(bmp));
                    using (Stream stream = File.Create(strName))
                    {
                        encoder.Save(stream);
                    }

                    string strStatus = GetContentName("SaveAsFile") + strName;
                    BaseMethod.SetToolTipTextBlock(strStatus, true);
              }
        }

        /// <summary>
        /// Native entry point in WavaTest.dll that receives this window's handle; it is called from
        /// InitShortCutDiolog.
        /// </summary>
        [DllImport("WavaTest.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        public static extern void InitTouchEvent(IntPtr tIntPtr);

        /// <summary>
        /// The HwndSource exists only once the source is initialized, so the hook is added here. If
        /// there is no HwndSource, no hook is added and WndProc never runs.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)   
        {
            base.OnSourceInitialized(e);
            HwndSource hWndSource = PresentationSource.FromVisual(this) as HwndSource;   // get win32 handle
            if (hWndSource != null)
            {
                hWndSource.AddHook(new HwndSourceHook(WndProc));
            }
        }

        /// <summary>
        /// Message id that WndProc reacts to; 0x00FF is the Win32 WM_INPUT value. It is a public
        /// static field, not a constant.
        /// </summary>
        public static int WM_INPUT = 0x00FF;

        /// <summary>
        /// Runs from Loaded, after source initialization, so WindowInteropHelper.Handle already
        /// refers to the created Win32 window.
        /// </summary>
        private void InitShortCutDiolog()
        {
            IntPtr my_window = new WindowInteropHelper(this).Handle;
            InitTouchEvent(my_window);
        }
    }
}
