/*
 * Builds 8-byte command buffers from the settings controls and sends them through
 * UsbCommunication.Current, one command per button, each with a reply buffer that has the same
 * two-byte prefix. The shared Button_Click handler picks the command by the clicked button's Name
 * and encodes slider positions, check boxes and radio buttons into bytes 2 and 3.
 * Slider_ValueChanged and the two private flags link the sliders to their options: moving a slider
 * clears the related radio buttons or check box, so byte 3 then reflects the slider.
 * SetDefaultState restores default choices, SetButtonState enables or disables the controls as a
 * group, and ChangeLanguage reloads texts from XmlOperate.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Hid_Driver_App
{
    /// <summary>
    /// SettingGrid.xaml 的交互逻辑
    /// </summary>
    public partial class SettingGrid : UserControl
    {
        /// <summary>
        /// Set to true once the smoothing slider moves, and only ever set to true here. When it is
        /// true and neither smoothing radio button is checked, SmoothButton sends 0xCC in byte 3.
        /// </summary>
        bool _curSmoothState;
        /// <summary>
        /// The same flag for the speed slider and SpeedButton.
        /// </summary>
        bool _curSpeedState;
        public SettingGrid()
        {
            InitializeComponent();
            // InitContent runs before ChangeLanguage, and both rely on the named controls that
            // InitializeComponent creates.
            InitContent();
            ChangeLanguage();
        }

        private void InitContent()
        {
            // The combo box holds the integers 1 to 4, and index 1 selects the value 2 as the
            // starting choice.
            DotComboBox.Items.Add(1);
            DotComboBox.Items.Add(2);
            DotComboBox.Items.Add(3);
            DotComboBox.Items.Add(4);
            DotComboBox.SelectedIndex = 1;

            // With the ±21 range, the send code's 0x8E ± 5 × value spans 142 - 105 = 37 to 142 +
            // 105 = 247, so the byte cast never wraps.
            SmoothChangeControl.Maximum = 21;
            SmoothChangeControl.Minimum = -21;
            SmoothChangeControl.Value = 0;
            SpeedChangeControl.Maximum = 21;
            SpeedChangeControl.Minimum = -21;
            SpeedChangeControl.Value = 0;

            // Touch depth spans -20 to 20, which gives 10 to 50 after the send code adds 30.
            TouchDeepControl.Maximum = 20;
            TouchDeepControl.Minimum = -20;
            TouchDeepControl.Value = 0;
        }


        private void Button_Click(object sender, RoutedEventArgs e)
        {
           // Every button shares this handler and is told apart by its XAML Name. e.Source must be
           // a Button, and a name not listed here does nothing.
           string strName = ((Button)e.Source).Name;
            switch (strName)
            {
                case "ApplyButton":
                    // Each command is an 8-byte buffer that starts with 0x10 followed by a byte
                    // that differs per command. The reply buffer carries the same two bytes, with
                    // 0xFF placeholders in bytes 2 and 3, and is passed along with the command.
                    Byte[] inBuf = new Byte[8] { 0x10, 0x11, 0x01, 0xBB, 0x00, 0x00, 0x00, 0x00 };
                    Byte[] inRetBuf = new Byte[8] { 0x10, 0x11, 0xFF, 0xFF, 0x00, 0x00, 0x00, 0x00 };
                    // With no selection, SelectedItem is null and Convert.ToInt32 yields 0, so no
                    // case matches and byte 2 keeps its initial 0x01.
                    int index = Convert.ToInt32(DotComboBox.SelectedItem);
                    switch (index)
                    {
                        case 1: inBuf[2] = 0x01;
                             break;
                        case 2: inBuf[2] = 0x02;
                            break;
                        case 3: inBuf[2] = 0x03;
                            break;
                        case 4: inBuf[2] = 0x04;
                            break;
                    }
                    // IsChecked is read through .Value, so the check box must not be in its null
                    // state. Byte 3 becomes 0xCC when the box is checked and 0xEE otherwise.
                    if (PermCheckBox.IsChecked.Value)
                    {
                        inBuf[3] = 0xCC;
                    }
                    else
                    {
                        inBuf[3] = 0xEE;
                    }
                    UsbCommunication.Current.ChangeDotCommand(inBuf, inRetBuf);
                    break;
                case "SmoothButton":
                    Byte[] smoothBuf = new Byte[8] { 0x10, 0x22, 0x55, 0xBB, 0x00, 0x00, 0x00, 0x00 };
                    Byte[] smoothRetBuf = new Byte[8] { 0x10, 0x22, 0xFF, 0xFF, 0x00, 0x00, 0x00, 0x00 };
                    int smoothIndex = Convert.ToInt32(SmoothChangeControl.Value);
                    // Example: slider value 3 gives 0x8E + 15 = 0x9D (157), and value -4 gives 142
                    // - 20 = 122 (0x7A).
                    smoothBuf[2] = (Byte)(0x8E + smoothIndex * 5);
                    // Byte 3 is decided in order: 0xBB by default, 0xCC if the slider was moved,
                    // then a checked Default radio forces 0xBB and a checked Disabled radio forces
                    // 0xEE, so the radio buttons win over the slider flag.
                    if (_curSmoothState)
                    {
                        smoothBuf[3] = 0xCC;
                    }
                    if (DefaultSmoothRadioButton.IsChecked.Value)
                    {
                        smoothBuf[3] = 0xBB;
                    }
                    if (DisabledSmoothRadioButton.IsChecked.Value)
                    {
                        smoothBuf[3] = 0xEE;
                    }
                    UsbCommunication.Current.SmoothModeCommand(smoothBuf, smoothRetBuf);
                    break;
                case "SpeedButton":
                    Byte[] speedBuf = new Byte[8] { 0x10, 0x33, 0x55, 0xBB, 0x00, 0x00, 0x00, 0x00 };
                    Byte[] speedRetBuf = new Byte[8] { 0x10, 0x33, 0xFF, 0xFF, 0x00, 0x00, 0x00, 0x00 };
                    int speedIndex = Convert.ToInt32(SpeedChangeControl.Value);
                    // Speed runs the opposite way to smoothing: value 3 gives 142 - 15 = 127
                    // (0x7F) and value -21 gives 247 (0xF7). Byte 3 follows the same order of
                    // precedence as smoothing.
                    speedBuf[2] = (Byte)(0x8E - speedIndex * 5);
                    if (_curSpeedState)
                    {
                        speedBuf[3] = 0xCC;
                    }
                    if (DefaultSpeedRadioButton.IsChecked.Value)
                    {
                        speedBuf[3] = 0xBB;
                    }
                    if (DisabledSpeedRadioButton.IsChecked.Value)
                    {
                        speedBuf[3] = 0xEE;
                    }
                    UsbCommunication.Current.SpeedModeCommand(speedBuf,speedRetBuf);
                    break;
                case "AutoADButton":
                    Byte[] autoADBuf = new Byte[8] { 0x10, 0x44, 0xBB, 0x00, 0x00, 0x00, 0x00, 0x00 };
                    Byte[] autoADRetBuf = new Byte[8] { 0x10, 0x44, 0xFF, 0xFF, 0x00, 0x00, 0x00, 0x00 };
                    // Byte 2 stays 0xBB unless Enable (0xCC) or Disabled (0xEE) is checked. If
                    // both were checked, Disabled wins because it is tested last.
                    if (EnableAutoADRadioButton.IsChecked.Value)
                    {
                        autoADBuf[2] = 0xCC;
                    }
                    if (DisabledAutoADRadioButton.IsChecked.Value)
                    {
                        autoADBuf[2] = 0xEE;
                    }
                    UsbCommunication.Current.AutoAdCommand(autoADBuf, autoADRetBuf);
                    break;
                case "EdgeProcessButton":
                    Byte[] edgeProcessBuf = new Byte[8] { 0x10, 0x55, 0xBB, 0x00, 0x00, 0x00, 0x00, 0x00 };
                    Byte[] edgeProcessRetBuf = new Byte[8] { 0x10, 0x55, 0xFF, 0xFF, 0x00, 0x00, 0x00, 0x00 };
                    // No branch reads DefaultEdgeProcessRadioButton. It yields 0xBB only by
                    // leaving both other options unchecked.
                    if (EnableEdgeProcessRadioButton.IsChecked.Value)
                    {
                        edgeProcessBuf[2] = 0xCC;
                    }
                    if (DisabledEdgeProcessRadioButton.IsChecked.Value)
                    {
                        edgeProcessBuf[2] = 0xEE;
                    }
                    UsbCommunication.Current.EdgeProcessCommand(edgeProcessBuf, edgeProcessRetBuf);
                    break;
                case "TouchDeepButton":
                    Byte[] TouchDeepBuf = new Byte[8] { 0x10, 0x66, 0x00, 0xBB, 0x00, 0x00, 0x00, 0x00 };
                    Byte[] TouchDeepRetBuf = new Byte[8] { 0x10, 0x66, 0xFF, 0xFF, 0x00, 0x00, 0x00, 0x00 };
                    int TouchIndex = Convert.ToInt32(TouchDeepControl.Value);
                    // Example: slider -5 gives 25, and slider 20 gives 50.
                    TouchDeepBuf[2] = (Byte)(30 + TouchIndex);
                    // Byte 3 keeps 0xBB only while the check box is checked. Moving the
                    // touch-depth slider unchecks it, so after a slider change 0x00 is sent unless
                    // the box is checked again.
                    if (!TouchDeepCheckBox.IsChecked.Value)
                    {
                        TouchDeepBuf[3] = 0x00;
                    }
                    UsbCommunication.Current.TouchDeepCommand(TouchDeepBuf, TouchDeepRetBuf);
                    break;
                case "LedInitTextButton":
                    // The remaining three commands carry no settings, only the fixed two-byte
                    // prefix followed by zeros.
                    Byte[] ledInitBuf = new Byte[8] { 0x10, 0x77, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00};
                    Byte[] ledInitRetBuf = new Byte[8] { 0x10, 0x77, 0xFF, 0xFF, 0x00, 0x00, 0x00, 0x00 };
                    UsbCommunication.Current.LedInitCommand(ledInitBuf, ledInitRetBuf);
                    break;
                case "Touch_WhiteBoardInitTextButton":
                    Byte[] initBuf = new Byte[8] { 0x10, 0x88, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
                    Byte[] initRetBuf = new Byte[8] { 0x10, 0x88, 0xFF, 0xFF, 0x00, 0x00, 0x00, 0x00 };
                    UsbCommunication.Current.Touch_BoardInit(initBuf, initRetBuf);
                    break;
                case "RecoveryFactoryButton":
                    Byte[] RecoveryFactoryBuf = new Byte[8] { 0x10, 0x99, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
                    Byte[] RecoveryFactoryRetBuf = new Byte[8] { 0x10, 0x99, 0xFF, 0xFF, 0x00, 0x00, 0x00, 0x00 };
                    // Unlike the other commands, this call also receives the SettingGrid itself.
                    UsbCommunication.Current.RecoveryFactoryCommand(this, RecoveryFactoryBuf, RecoveryFactoryRetBuf);
                    break;

            }
        }
        private void Check_Click(object sender, RoutedEventArgs e)
        {

        }
        private void Combox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            
        }
        private void Radio_Check(object sender, RoutedEventArgs e)
        {
            
        }
        public void ChangeLanguage()
        {

            // Texts come from XmlOperate under the SettingGrid section, keyed by the literal
            // control name.
            ChangeDotTextBlock.Text = GetContentName("ChangeDotTextBlock");
            PermCheckBox.Content = GetContentName("PermCheckBox");
            ApplyButton.Content = GetContentName("ApplyButton");
            SmoothTextBlock.Text = GetContentName("SmoothTextBlock");
            DefaultSmoothRadioButton.Content = GetContentName("DefaultSmoothRadioButton");
            DisabledSmoothRadioButton.Content = GetContentName("DisabledSmoothRadioButton");
            SmoothButton.Content = GetContentName("SmoothButton");
            SpeedTextBlock.Text = GetContentName("SpeedTextBlock");
            DefaultSpeedRadioButton.Content = GetContentName("DefaultSpeedRadioButton");
            DisabledSpeedRadioButton.Content = GetContentName("DisabledSpeedRadioButton");
            SpeedButton.Content = GetContentName("SpeedButton");
            EdgeProcessTextBlock.Text = GetContentName("EdgeProcessTextBlock");
            DefaultEdgeProcessRadioButton.Content = GetContentName("DefaultEdgeProcessRadioButton");
            EnableEdgeProcessRadioButton.Content = GetContentName("EnableEdgeProcessRadioButton");
            DisabledEdgeProcessRadioButton.Content = GetContentName("DisabledEdgeProcessRadioButton");
            EdgeProcessButton.Content = GetContentName("EdgeProcessButton");
            AutoADTextBlock.Text = GetContentName("AutoADTextBlock");
            EnableAutoADRadioButton.Content = GetContentName("EnableAutoADRadioButton");
            DisabledAutoADRadioButton.Content = GetContentName("DisabledAutoADRadioButton");
            AutoADButton.Content = GetContentName("AutoADButton");
            TouchDeepTextBlock.Text = GetContentName("TouchDeepTextBlock");
            TouchDeepCheckBox.Content = GetContentName("TouchDeepCheckBox");
            TouchDeepButton.Content = GetContentName("TouchDeepButton");
            LedInitTextButton.Content = GetContentName("LedInitTextButton");
            Touch_WhiteBoardInitTextButton.Content = GetContentName("Touch_WhiteBoardInitTextButton");
            RecoveryFactoryButton.Content = GetContentName("RecoveryFactoryButton");

        }

        private string GetContentName(string strName)
        {
            return XmlOperate.GetButtonContent("SettingGrid", strName);
        }

        public void SetButtonState(bool bState)
        {
            // Enables or disables the labels, check boxes, radio buttons and send buttons
            // together. The three sliders and DotComboBox are left as they are.
            ChangeDotTextBlock.IsEnabled = bState;
            PermCheckBox.IsEnabled = bState;
            ApplyButton.IsEnabled = bState;
            SmoothTextBlock.IsEnabled = bState;
            DefaultSmoothRadioButton.IsEnabled = bState;
            DisabledSmoothRadioButton.IsEnabled = bState;
            SmoothButton.IsEnabled = bState;
            SpeedTextBlock.IsEnabled = bState;
            DefaultSpeedRadioButton.IsEnabled = bState;
            DisabledSpeedRadioButton.IsEnabled = bState;
            SpeedButton.IsEnabled = bState;
            EdgeProcessTextBlock.IsEnabled = bState;
            DefaultEdgeProcessRadioButton.IsEnabled = bState;
            EnableEdgeProcessRadioButton.IsEnabled = bState;
            DisabledEdgeProcessRadioButton.IsEnabled = bState;
            EdgeProcessButton.IsEnabled = bState;
            AutoADTextBlock.IsEnabled = bState;
            EnableAutoADRadioButton.IsEnabled = bState;
            DisabledAutoADRadioButton.IsEnabled = bState;
            AutoADButton.IsEnabled = bState;
            TouchDeepTextBlock.IsEnabled = bState;
            TouchDeepCheckBox.IsEnabled = bState;
            TouchDeepButton.IsEnabled = bState;
            LedInitTextButton.IsEnabled = bState;
            Touch_WhiteBoardInitTextButton.IsEnabled = bState;

            RecoveryFactoryButton.IsEnabled = bState;

        }

        private void Slider_ValueChanged(object sender,RoutedPropertyChangedEventArgs<double> e)
        {
            // Smoothing and speed clear both their radio buttons and set their flag, so the next
            // send uses 0xCC in byte 3 unless a radio button is checked again. The touch-depth
            // slider clears its check box, so byte 3 becomes 0x00.
            string strName = ((Slider)e.Source).Name;
            switch (strName)
            {
                case "SmoothChangeControl":
                    DefaultSmoothRadioButton.IsChecked = false;
                    DisabledSmoothRadioButton.IsChecked = false;
                    _curSmoothState = true;
                    break;
                case "SpeedChangeControl":
                    DefaultSpeedRadioButton.IsChecked = false;
                    DisabledSpeedRadioButton.IsChecked = false;
                    _curSpeedState = true;
                    break;
                case "TouchDeepControl":
                    TouchDeepCheckBox.IsChecked = false;
                    break;
            }
        }

        /// <summary>
        /// The sliders are reset before the radio buttons are checked, since resetting a slider
        /// whose value actually changes fires ValueChanged and unchecks its radio buttons.
        /// </summary>
        public void SetDefaultState()
        {
         
            SmoothChangeControl.Value = 0;
            SpeedChangeControl.Value = 0;
            // The smoothing and speed flags stay true after a reset, but the checked Default radio
            // buttons still make byte 3 0xBB.
            DefaultSmoothRadioButton.IsChecked = true;
            DefaultSpeedRadioButton.IsChecked = true;
            // EdgeProcessButton then sends 0xBB and AutoADButton sends 0xCC, provided the opposite
            // radio buttons are unchecked.
            DefaultEdgeProcessRadioButton.IsChecked = true;
            EnableAutoADRadioButton.IsChecked = true;
        }
    }
}
