/*
 * Draws a bar chart of per-LED readings for one board, plus two horizontal threshold lines.
 * SetLedCount builds one Border holding a Rectangle for each LED, adds axis number labels and
 * places the threshold lines through SetLevalValue. Readings are then queued one by one with
 * AddPCBValue. ReDraw paints them only when the queue holds exactly one value per LED, sizing each
 * bar as a fraction of MaxValue and colouring it by comparing the value with the LowValue and
 * HighValue percentages. ReDraw then empties the queue, whether or not it drew anything.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Hid_Driver_App
{
    /// <summary>
    /// SinglePCBoardData.xaml 的交互逻辑
    /// </summary>
    public partial class SinglePCBoardData : UserControl
    {
	/// <summary>
	/// Full-scale reading shared by every instance: bar heights and both colour limits are
	/// fractions of this value.
	/// </summary>
	public static int MaxValue = 2896;
        /// <summary>
        /// Both thresholds are percentages of MaxValue, not raw readings; the defaults are 25 and
        /// 35.
        /// </summary>
        private double _dLowValue = 25;
        private double _dHighValue = 35;
        /// <summary>
        /// Fill for bars at or above the high limit on an X board (opaque blue); the Y board uses
        /// the black brush below it.
        /// </summary>
        private SolidColorBrush _curHighSolidColorBrush_x;
        private SolidColorBrush _curHighSolidColorBrush_y;
        /// <summary>
        /// Gray fill for values at or above the low limit and below the high limit; the red brush
        /// below is for values under the low limit.
        /// </summary>
        private SolidColorBrush _curMiddleSolidColorBrush;
        private SolidColorBrush _curLowSolidColorBrush;
        /// <summary>
        /// Starts at 0, so the first SetLedCount call with a positive count always builds the
        /// layout.
        /// </summary>
        private int _iLedCount;
        private bool _bXBoard;
        /// <summary>
        /// Reset to 0 on every SetLedCount call, even when the layout is not rebuilt.
        /// </summary>
        public int _curPCB;
        /// <summary>
        /// Readings queued for the next ReDraw; the list index is the LED position.
        /// </summary>
        private List<int> _ArrPCBValue;
        #region 构造函数
        public SinglePCBoardData()
        {
            InitializeComponent();

            // The threshold lines and their labels are created once and added to PCBGrid;
            // SetLevalValue only moves them and updates their text.
            _curLowLine = new Line();
            _curLowLine.Stroke = System.Windows.Media.Brushes.LightYellow;
            _curLowLine.StrokeThickness = 2;
            this.PCBGrid.Children.Add(_curLowLine);

            _curHighLine = new Line();
            _curHighLine.Stroke = System.Windows.Media.Brushes.Yellow;
            _curHighLine.StrokeThickness = 2;
            this.PCBGrid.Children.Add(_curHighLine);

            _curLowText = new TextBlock();
            _curLowText.FontSize = 10;
            this.PCBGrid.Children.Add(_curLowText);

            _curHighText = new TextBlock();
            _curHighText.FontSize = 10;
            this.PCBGrid.Children.Add(_curHighText);

            // The "%" label marks the threshold labels as percentages.
            _curYTipText = new TextBlock();
            _curYTipText.Text = "%";
            _curYTipText.FontSize = 10;
            this.PCBGrid.Children.Add(_curYTipText);

            _curLowSolidColorBrush = new SolidColorBrush();
            _curLowSolidColorBrush.Color = Color.FromArgb(255, 255, 0, 0);

            _curHighSolidColorBrush_x = new SolidColorBrush();
            _curHighSolidColorBrush_x.Color = Color.FromArgb(255, 0, 0, 255);

            _curHighSolidColorBrush_y = new SolidColorBrush();
            _curHighSolidColorBrush_y.Color = Color.FromArgb(255, 0, 0, 0);

            _curMiddleSolidColorBrush = new SolidColorBrush();
            _curMiddleSolidColorBrush.Color = Color.FromArgb(255, 128, 128, 128);

            _ArrPCBValue = new List<int>();

            ChangeLanguage();
        }
        #endregion

        #region 改变语言
        /// <summary>
        /// 改变语言
        /// </summary>
        public void ChangeLanguage()
        {
            TypeText.Text = GetContentName("TypeText");
            CountText.Text = GetContentName("CountText");
        }

        private string GetContentName(string strName)
        {
            return XmlOperate.GetButtonContent("SinglePCBoardData", strName);
        }
        #endregion

        #region 设置板上LED数量
        /// <summary>
        /// 设置板上LED数量
        /// </summary>
        /// <param name="iCount"></param>
        public void SetLedCount(int iCount, bool bXBoard, double tWidth, double tHeight)
        {
            _curPCB = 0;
            // The layout is rebuilt only when the count changes and is positive. A repeat call
            // with the same count keeps the old type letter and size even if bXBoard, tWidth or
            // tHeight differ. A zero count is ignored, which also keeps the division below from
            // being by zero.
            if (_iLedCount != iCount && iCount > 0)
            {
                _iLedCount = iCount;
                _bXBoard = bXBoard;

                if (bXBoard)
                {
                    TypeTextValue.Text = "X";
                }
                else
                {
                    TypeTextValue.Text = "Y";
                }

                this.Width = tWidth;
                this.Height = tHeight;

                CountTextValue.Text = iCount.ToString();

                // Example: tWidth 654 with 64 LEDs gives (654 - 14) / 64 = 10, so each border is 9
                // wide plus a 1-pixel left margin.
                double tPCBWidth = (tWidth - 14) / iCount;
                SinglePCBContent.Children.Clear();
                for (int i = 0; i < _iLedCount; i++)
                {
                    Border tBorder = new Border();

                    // GetRectangle_pox finds a bar by comparing this string index, so the tag must
                    // stay the LED position.
                    tBorder.Tag = i.ToString();
                    // 27 pixels of height are kept free for the labels; SetLevalValue subtracts
                    // the same amount.
                    tBorder.Height = tHeight - 27;
                    tBorder.Width = tPCBWidth - 1;
                    tBorder.Margin = new System.Windows.Thickness(1, 0, 0, 0);

                    Rectangle tRectangle = new Rectangle();
                    // Bottom alignment makes each bar grow upward from the base of its border.
                    tRectangle.VerticalAlignment = VerticalAlignment.Bottom;
                    tBorder.Child = tRectangle;
                    SinglePCBContent.Children.Add(tBorder);
                }

                SinglePCBContent.Margin = new System.Windows.Thickness(10, 0, 2, 0);

                NumberLabelGrid.Children.Clear();
                // Labels go every 16 LEDs up to 64; GetText_left drops any position past the LED
                // count, so a 32-LED board shows only 0, 16 and 32.
                SetTextPos(0, tWidth);
                SetTextPos(16, tWidth);
                SetTextPos(32, tWidth);
                SetTextPos(48, tWidth);
                SetTextPos(64, tWidth);


                // Must come after Width and Height are set above, because SetLevalValue reads
                // this.Width and this.Height.
                SetLevalValue();
            }
        }

        /// <summary>
        /// Nothing is checked here; if more values are queued than there are LEDs, the next ReDraw
        /// draws nothing.
        /// </summary>
        public void AddPCBValue(int iValue)
        {
            _ArrPCBValue.Add(iValue);
        }

        public void ReDraw()
        {
            bool bCanDraw = false;

            // Only a batch whose size equals the LED count is drawn; a partial or oversized batch
            // is discarded at the end.
            if (_ArrPCBValue.Count == _iLedCount)
            {
                bCanDraw = true;
            }

            if (bCanDraw)
            {
                for (int i = 0; i < _ArrPCBValue.Count; i++)
                {
                    int iValue = _ArrPCBValue[i];
                    Rectangle tRectangle = GetRectangle_pox(i);
                    if (tRectangle != null)
                    {
                        // Example: with MaxValue 2896, LowValue 25 gives 724 and HighValue 35
                        // gives 1013 (1013.6 truncated).
                        int iLimit_Low = (int)(MaxValue * LowValue / 100);
                        int iLimit_High = (int)(MaxValue * HighValue / 100);

                        SolidColorBrush tSolidColorBrush = null;

                        // The X and Y branches differ only in the brush used at or above the high
                        // limit.
                        if (_bXBoard)
                        {
                            if (iValue < iLimit_Low)
                            {
                                tSolidColorBrush = _curLowSolidColorBrush;
                            }
                            else if (iValue >= iLimit_Low && iValue < iLimit_High)
                            {
                                tSolidColorBrush = _curMiddleSolidColorBrush;
                            }
                            else
                            {
                                tSolidColorBrush = _curHighSolidColorBrush_x;
                            }
                        }
                        else
                        {
                            if (iValue < iLimit_Low)
                            {
                                tSolidColorBrush = _curLowSolidColorBrush;
                            }
                            else if (iValue >= iLimit_Low && iValue < iLimit_High)
                            {
                                tSolidColorBrush = _curMiddleSolidColorBrush;
                            }
                            else
                            {
                                tSolidColorBrush = _curHighSolidColorBrush_y;
                            }
                        }

                        // Uses the panel's laid-out height, so before the first layout pass
                        // ActualHeight is 0 and every bar gets zero height. Example: a panel 200
                        // high and a value of 1448 give a bar 100 high.
                        double dHeight = SinglePCBContent.ActualHeight * iValue / MaxValue;
                        tRectangle.Height = dHeight;
                        tRectangle.Fill = tSolidColorBrush;
                    }
                }
            }

            // Cleared whether or not the batch was drawn, so every ReDraw call starts a new batch.
            _ArrPCBValue.Clear();

        }

        /// <summary>
        /// Setting either threshold only stores the value: ReDraw uses it at once, but the lines
        /// stay where they are until SetLevalValue runs again.
        /// </summary>
        public double LowValue
        {
            set
            {
                _dLowValue = value;
            }
            get
            {
                return _dLowValue;
            }
        }

        public double HighValue
        {
            set
            {
                _dHighValue = value;
            }
            get
            {
                return _dHighValue;
            }
        }

        private Line _curLowLine;
        private Line _curHighLine;
        private TextBlock _curLowText;
        private TextBlock _curHighText;
        private TextBlock _curYTipText;
        /// <summary>
        /// Converts each threshold percentage into a y position measured from the top: the plot is
        /// this.Height - 27 tall, a line sits (100 - p)% of the way down, plus a 15-pixel offset.
        /// Example: Height 227 gives tH 200; low 25 lands at 150 + 15 = 165 and high 35 at 130 + 15
        /// = 145. Both lines start at x = 12 and run to the control's width.
        /// </summary>
        public void SetLevalValue()
        {
            double tH = this.Height - 27;
            double tTop = tH * (100 - _dLowValue) / 100;
            tTop += 15;
            _curLowLine.X1 = 12;
            _curLowLine.Y1 = tTop;
            _curLowLine.X2 = this.Width;
            _curLowLine.Y2 = tTop;

            double tHigh = tH * (100 - _dHighValue) / 100;
            tHigh += 15;
            _curHighLine.X1 = 12;
            _curHighLine.Y1 = tHigh;
            _curHighLine.X2 = this.Width;
            _curHighLine.Y2 = tHigh;

            _curLowText.Text = _dLowValue.ToString();
            _curLowText.Margin = new Thickness(0, tTop, 0, 0);
            _curHighText.Text = _dHighValue.ToString();
            _curHighText.Margin = new Thickness(0, tHigh, 0, 0);

            // The "%" label sits at offset 15, the same height as a 100% line.
            _curYTipText.Margin = new Thickness(3, 15, 0, 0);
        }

        /// <summary>
        /// Adds a label only when GetText_left accepts the position, placing it left-aligned at the
        /// computed offset.
        /// </summary>
        private void SetTextPos(int iPos, double tWidth)
        {
            double tLeft = 0;
            bool bContain = GetText_left(iPos, ref tLeft, tWidth);
            if (bContain)
            {
                TextBlock tTextBlock = new TextBlock();
                tTextBlock.Text = iPos.ToString();
                tTextBlock.Margin = new Thickness(tLeft, 0, 0, 0);
                tTextBlock.FontSize = 10;
                NumberLabelGrid.Children.Add(tTextBlock);
            }
        }

        /// <summary>
        /// A position equal to the LED count is still accepted, which puts a label at the right
        /// end. Offset 10 matches the bar panel's 10-pixel left margin. Example: tWidth 640, 64
        /// LEDs, iPos 16 gives 10 + 16 * 640 / 64 = 170.
        /// </summary>
        private bool GetText_left(int iPos, ref double tLeft, double tWidth)
        {
            if (iPos > _iLedCount)
            {
                return false;
            }
            else
            {
                tLeft = 10 + (iPos) * (tWidth) / _iLedCount;
                return true;
            }
        }
        #endregion

        #region 获取板子rectangle
        /// <summary>
        /// 获取板子rectangle
        /// </summary>
        /// <param name="iPCB"></param>
        /// <returns></returns>
        private Rectangle GetRectangle_pox(int iPCB)
        {
            // Linear search by tag; returns null when no border matches, and ReDraw then skips
            // that value.
            Rectangle tRectangle = null;
            for (int i = 0; i < SinglePCBContent.Children.Count; i++)
            {
                if (SinglePCBContent.Children[i] is Border)
                {
                    Border tBorder = (Border)SinglePCBContent.Children[i];
                    if (tBorder.Tag.ToString() == iPCB.ToString() && tBorder.Child is Rectangle)
                    {
                        tRectangle = (Rectangle)tBorder.Child;
                        break;
                    }
                }
            }
            return tRectangle;
        }
        #endregion
    }
}
