/*
 * Shows the calibration page: a four-step prompt panel by default, a reusable PartCaliGrid for
 * part calibration, and buttons that start whole calibration or send a reset. The constructor
 * builds the PartCaliGrid and the prompt TextBlocks before ChangeLanguage fills in their text.
 * Each click clears ContentPanel before a view is re-added, because a WPF element can sit in only
 * one parent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Hid_Driver_App
{
    public partial class CalibrationGrid : UserControl
    {
        /// <summary>
        /// Created once and re-added on each part-calibration click, so its state persists between
        /// visits.
        /// </summary>
        private PartCaliGrid _curPartCaliGrid;
        public CalibrationGrid()
        {
            InitializeComponent();
            // This must come before ChangeLanguage, which forwards to this grid, and
            // InitPromptInfo must come before InitContent and ChangeLanguage, which use the panel
            // and prompt fields.
            _curPartCaliGrid = new PartCaliGrid();
            InitPromptInfo();
            InitContent();
            ChangeLanguage();
        }
        #region 多语言
        public void ChangeLanguage()
        {
            WholeCaliButton.Content = GetContentName("WholeCalibration");
            PartCaliButton.Content = GetContentName("PartCalibration");
            ResetButton.Content = GetContentName("Reset");
            _PromptString1.Text = GetContentName("PromptString1");
            _PromptString2.Text = GetContentName("PromptString2");
            _PromptString3.Text = GetContentName("PromptString3");
            _PromptString4.Text = GetContentName("PromptString4");
            // Keeps the embedded part-calibration grid's text in step with this page.
            _curPartCaliGrid.ChangeLanguage();
        }
        private string GetContentName(string strName)
        {
            return XmlOperate.GetButtonContent("CalibrationGrid", strName);
        }
        #endregion
        #region 初始化校准页面信息
        private StackPanel _curPromptPanel;
        private TextBlock _PromptString1;
        private TextBlock _PromptString2;
        private TextBlock _PromptString3;
        private TextBlock _PromptString4;
        /// <summary>
        /// Builds four rows, each a bold "n:" label beside a 600-pixel wrapping text block whose
        /// content ChangeLanguage supplies; rows 1 and 2 are justified, while rows 3 and 4 keep the
        /// default alignment.
        /// </summary>
        private void InitPromptInfo()
        {
            _curPromptPanel = new StackPanel();
            _curPromptPanel.HorizontalAlignment = HorizontalAlignment.Center;
            _curPromptPanel.VerticalAlignment = VerticalAlignment.Center;
            //1.
            StackPanel iStackPanel = new StackPanel();
            iStackPanel.Margin = new Thickness(0, 10, 0, 10);
            iStackPanel.Orientation = Orientation.Horizontal;
            TextBlock tTextBlock = new TextBlock();
            tTextBlock.Text = "1:";
            tTextBlock.HorizontalAlignment = HorizontalAlignment.Center;
            tTextBlock.VerticalAlignment = VerticalAlignment.Center;
            tTextBlock.Margin = new Thickness(0, 0, 5, 0);
            tTextBlock.FontSize = 16;
            tTextBlock.FontWeight = FontWeights.Black;
            iStackPanel.Children.Add(tTextBlock);
            _PromptString1 = new TextBlock();
            _PromptString1.TextWrapping = TextWrapping.Wrap;
            _PromptString1.TextAlignment = TextAlignment.Justify;
            _PromptString1.Width = 600;
            _PromptString1.FontSize = 16;
            iStackPanel.Children.Add(_PromptString1);
            _curPromptPanel.Children.Add(iStackPanel);
            //2.
            iStackPanel = new StackPanel();
            iStackPanel.Margin = new Thickness(0, 10, 0, 10);
            iStackPanel.Orientation = Orientation.Horizontal;
            tTextBlock = new TextBlock();
            tTextBlock.Text = "2:";
            tTextBlock.HorizontalAlignment = HorizontalAlignment.Center;
            tTextBlock.VerticalAlignment = VerticalAlignment.Center;
            tTextBlock.Margin = new Thickness(0, 0, 5, 0);
            tTextBlock.FontSize = 16;
            tTextBlock.FontWeight = FontWeights.Black;
            iStackPanel.Children.Add(tTextBlock);
            _PromptString2 = new TextBlock();
            _PromptString2.TextWrapping = TextWrapping.Wrap;
            _PromptString2.TextAlignment = TextAlignment.Justify;
            _PromptString2.Width = 600;
            _PromptString2.FontSize = 16;
            iStackPanel.Children.Add(_PromptString2);
            _curPromptPanel.Children.Add(iStackPanel);
            //3.
            iStackPanel = new StackPanel();
            iStackPanel.Margin = new Thickness(0, 10, 0, 10);
            iStackPanel.Orientation = Orientation.Horizontal;
            tTextBlock = new TextBlock();
            tTextBlock.Text = "3:";
            tTextBlock.HorizontalAlignment = HorizontalAlignment.Center;
            tTextBlock.VerticalAlignment = VerticalAlignment.Center;
            tTextBlock.Margin = new Thickness(0, 0, 5, 0);
            tTextBlock.FontSize = 16;
            tTextBlock.FontWeight = FontWeights.Black;
            iStackPanel.Children.Add(tTextBlock);
            _PromptString3 = new TextBlock();
            _PromptString3.TextWrapping = TextWrapping.Wrap;
            _PromptString3.Width = 600;
            _PromptString3.FontSize = 16;
            iStackPanel.Children.Add(_PromptString3);
            _curPromptPanel.Children.Add(iStackPanel);
            //4.
            iStackPanel = new StackPanel();
            iStackPanel.Margin = new Thickness(0, 10, 0, 10);
            iStackPanel.Orientation = Orientation.Horizontal;
            tTextBlock = new TextBlock();
            tTextBlock.Text = "4:";
            tTextBlock.HorizontalAlignment = HorizontalAlignment.Center;
            tTextBlock.VerticalAlignment = VerticalAlignment.Center;
            tTextBlock.Margin = new Thickness(0, 0, 5, 0);
            tTextBlock.FontSize = 16;
            tTextBlock.FontWeight = FontWeights.Black;
            iStackPanel.Children.Add(tTextBlock);
            _PromptString4 = new TextBlock();
            _PromptString4.TextWrapping = TextWrapping.Wrap;
            _PromptString4.Width = 600;
            _PromptString4.FontSize = 16;
            iStackPanel.Children.Add(_PromptString4);
            _curPromptPanel.Children.Add(iStackPanel);
        }
        #endregion
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The handler is shared by the buttons: e.Source is the clicked Button, and its Name
            // selects the action; a name not listed leaves ContentPanel empty.
            MainWindow.Current.ClearStatus();
            ContentPanel.Children.Clear();
            Button tButton = (Button)e.Source;
            string str = tButton.Name;
            switch (str)
            {
                case "WholeCaliButton":
                    InitContent();
                    // The prompt panel is restored first; a new modal CalibrationWindow opens only
                    // when MainWindow reports that none exists, and ShowDialog blocks until it
                    // closes.
                    if (!MainWindow.Current.BeExsitCalibraionWindow())
                    {
                        CalibrationWindow tCalibrationWindow = new CalibrationWindow();
                        tCalibrationWindow.ShowDialog();
                    }
                    break;
                case "PartCaliButton":
                    // The Clear above detached the grid from any earlier visit, so it can be added
                    // again.
                    ContentPanel.Children.Add(_curPartCaliGrid);
                    break;
                case "ResetButton":
                    // Restores the prompts, then asks UsbCommunication to send its reset command.
                    InitContent();
                    UsbCommunication.Current.ResetCommand();
                    break;
            }
        }
        #region public
        //设置按钮状态
        public void SetButtonState(bool bState)
        {
            // Enables or disables all three action buttons together.
            WholeCaliButton.IsEnabled = bState;
            PartCaliButton.IsEnabled = bState;
            ResetButton.IsEnabled = bState;
        }
        //初始化默认内容
        public void InitContent()
        {
            // Clearing first detaches the shared prompt panel, so it can be added again without
            // gaining a second parent.
            ContentPanel.Children.Clear();
            ContentPanel.Children.Add(_curPromptPanel);
        }
        #endregion
    }
}
