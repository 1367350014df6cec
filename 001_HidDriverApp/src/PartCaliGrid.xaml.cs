/*
 * Lets the user set four edge offsets on sliders, each an integer from -10 to 10, and then opens a
 * modal CalibrationWindow that is given this control. The slider values are copied into the four
 * offset fields only when the button is clicked. The Offset_ properties expose those fields, so
 * they hold the values from the last click and not the live slider positions. ChangeLanguage
 * refills every label and the button from XmlOperate under the PartCaliGrid section.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Hid_Driver_App
{
    /// <summary>
    /// PartCaliGrid.xaml 的交互逻辑
    /// </summary>
    public partial class PartCaliGrid : UserControl
    {
        /// <summary>
        /// Each offset starts at 0, matching the sliders' initial value, and changes only on a
        /// button click or through its property setter.
        /// </summary>
        private int _curLeftOffset = 0;
        private int _curRightOffset = 0;
        private int _curUpOffset = 0;
        private int _curDownOffset = 0;
        

        public PartCaliGrid()
        {        
            InitializeComponent();
            // All four sliders share the same symmetric range with 0 as the neutral position, and
            // a small change moves them by 1.
            LeftPartSlider.Minimum = -10;
            LeftPartSlider.Maximum = 10;
            LeftPartSlider.Value = 0;
            LeftPartSlider.SmallChange = 1;

            RightPartSlider.Minimum = -10;
            RightPartSlider.Maximum = 10;
            RightPartSlider.Value = 0;
            RightPartSlider.SmallChange = 1;

            TopPartSlider.Minimum = -10;
            TopPartSlider.Maximum = 10;
            TopPartSlider.Value = 0;
            TopPartSlider.SmallChange = 1;

            BottomPartSlider.Minimum = -10;
            BottomPartSlider.Maximum = 10;
            BottomPartSlider.Value = 0;
            BottomPartSlider.SmallChange = 1;
        }

        public void ChangeLanguage()
        {
            // The lookup key is the literal control name. The constructor does not call
            // ChangeLanguage, so the texts stay as the XAML defines them until it is called.
            LeftPartTextBlick.Text = GetContentName("LeftPartTextBlick");
            RightPartTextBlick.Text = GetContentName("RightPartTextBlick");
            TopPartTextBlick.Text = GetContentName("TopPartTextBlick");
            BottomPartTextBlick.Text = GetContentName("BottomPartTextBlick");

            LeftPartIlluTextBlick1.Text = GetContentName("LeftPartIlluTextBlick1");
            RightPartIlluTextBlick1.Text = GetContentName("RightPartIlluTextBlick1");
            TopPartIlluTextBlick1.Text = GetContentName("TopPartIlluTextBlick1");
            BottomPartIlluTextBlick1.Text = GetContentName("BottomPartIlluTextBlick1");

            LeftPartIlluTextBlick2.Text = GetContentName("LeftPartIlluTextBlick2");
            RightPartIlluTextBlick2.Text = GetContentName("RightPartIlluTextBlick2");
            TopPartIlluTextBlick2.Text = GetContentName("TopPartIlluTextBlick2");
            BottomPartIlluTextBlick2.Text = GetContentName("BottomPartIlluTextBlick2");

            BeginCaliButton.Content = GetContentName("BeginCaliButton");
        }

        private string GetContentName(string strName)
        {
            return XmlOperate.GetButtonContent("PartCaliGrid", strName);
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Convert.ToInt32 rounds a fractional slider value to the nearest integer, with ties
            // going to the even number: 2.5 becomes 2 and 3.5 becomes 4.
            _curLeftOffset = Convert.ToInt32(LeftPartSlider.Value);
            _curRightOffset = Convert.ToInt32(RightPartSlider.Value);
            _curUpOffset = Convert.ToInt32(TopPartSlider.Value);
            _curDownOffset = Convert.ToInt32(BottomPartSlider.Value);
            // The offsets are stored before this check, so they update even when no new window is
            // opened. ShowDialog blocks until the calibration window closes.
            if (!MainWindow.Current.BeExsitCalibraionWindow())
            {
               
                CalibrationWindow calibrationWindow = new CalibrationWindow(this);
                calibrationWindow.ShowDialog();
            }
        }

        /// <summary>
        /// Setting a property changes only the stored offset, not the slider, and the next click
        /// overwrites it from the slider.
        /// </summary>
        public int Offset_left { get => _curLeftOffset; set => _curLeftOffset = value; }
        public int Offset_Right { get => _curRightOffset; set => _curRightOffset = value; }
        public int Offset_Up { get => _curUpOffset; set => _curUpOffset = value; }
        public int Offset_Down { get => _curDownOffset; set => _curDownOffset = value; }
    }
}
