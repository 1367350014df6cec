/*
 * Collects bad-lamp reports that arrive as byte packets, keeps statistics for each board, and
 * draws one cell row per reported board in a four-column grid. SetBadTestData decodes a packet and
 * feeds each record to AddBadTestData, which merges it into the shared _arrBadTestData list. It
 * then calls ShowData, which adds a Canvas only for boards that have none yet, matched by a
 * "Type:Number" tag. The save button writes every collected entry to a log file. Unloading the
 * control clears both the list and the drawn cells, so the two stay in step.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.IO;

namespace Hid_Driver_App
{
    /// <summary>
    /// 坏灯
    /// </summary>
    public enum BoardType
    {
        X,
        Y
    }
    /// <summary>
    /// 记录每块板子上的坏灯信息
    /// </summary>
    class BadTestData
    {
        public BoardType CurBoardType;
        public int CurBoardNumber;
        public int CurMax;
        public int CurMin;
        public int CurTime;
        public BadTestData(BoardType tBoardType, int iBoardNumber, int iValue)
        {
            CurBoardType = tBoardType;
            CurBoardNumber = iBoardNumber;
            CurMax = iValue;
            CurMin = iValue;
            CurTime = 1;
        }
    }
    public partial class BadLedTest : UserControl
    {
        /// <summary>
        /// Entries are only appended or cleared all at once, so an entry's index never changes and
        /// ShowData uses it as the grid position.
        /// </summary>
        private List<BadTestData> _arrBadTestData;
        /// <summary>
        /// 设置数据
        /// </summary>
        /// <param name="tArrByte"></param>
        public void SetBadTestData(byte[] tArrByte)
        {
            // Byte 2 picks the board type and byte 3 the record count; any other marker adds
            // nothing, but the grid is still refreshed. Each record is three bytes: board number
            // low byte, high byte, then value.
            if (tArrByte[2] == 0xAA)
            {
                int iCount = tArrByte[3];
                for (int i = 0; i < iCount; i++)
                {
                    if (i == 0)
                    {
                        // The first record sits at bytes 4–6; for example bytes 4=0x02 and 5=0x01
                        // give board 1*256+2 = 258, with its value in byte 6.
                        int iBoardNumber1 = tArrByte[5 + i * 3] * 256 + tArrByte[4 + i * 3];
                        int iGrayValue1 = tArrByte[6 + i * 3];
                        AddBadTestData(BoardType.X, iBoardNumber1, iGrayValue1);
                    }
                    else
                    {
                        // Later records start one byte further on, at 5+3i, so record 1 uses bytes
                        // 8–10 and byte 7 is not read; with a count of 2 the array must reach
                        // index 10.
                        int iBoardNumber1 = tArrByte[6 + i * 3] * 256 + tArrByte[5 + i * 3];
                        int iGrayValue1 = tArrByte[7 + i * 3];
                        AddBadTestData(BoardType.X, iBoardNumber1, iGrayValue1);
                    }
                }
            }
            else if (tArrByte[2] == 0xBB)
            {
                int iCount = tArrByte[3];
                for (int i = 0; i < iCount; i++)
                {
                    if (i == 0)
                    {
                        int iBoardNumber1 = tArrByte[5 + i * 3] * 256 + tArrByte[4 + i * 3];
                        int iGrayValue1 = tArrByte[6 + i * 3];
                        AddBadTestData(BoardType.Y, iBoardNumber1, iGrayValue1);
                    }
                    else
                    {
                        int iBoardNumber1 = tArrByte[6 + i * 3] * 256 + tArrByte[5 + i * 3];
                        int iGrayValue1 = tArrByte[7 + i * 3];
                        AddBadTestData(BoardType.Y, iBoardNumber1, iGrayValue1);
                    }
                }
            }
            // Runs once after all records are merged, so new boards get their cells in one pass.
            ShowData();
        }
        /// <summary>
        /// 显示坏灯信息
        /// </summary>
        private void ShowData()
        {
            //只显示前66的数据
            for (int i = 0; i < _arrBadTestData.Count; i++)
            {
                // Index 65 is the last one drawn, which gives 16 full rows plus two cells (66 =
                // 16*4 + 2); later entries are still kept and saved but never drawn.
                if (i > 65)
                {
                    return;
                }
                //如果不存在，则初始化canvas并添加
                if (!BeExistData(_arrBadTestData[i]))
                {
                    // A board that is already drawn is skipped, so its cell is not rebuilt when
                    // its statistics change.
                    Canvas tCanvas = InitCanvas(_arrBadTestData[i]);
                    // Columns are 200 pixels apart, the width of each Canvas built by InitCanvas;
                    // for example index 5 gives column 1 (left 200) and row 5/4 = 1 (top 30).
                    int iMod = i % 4;
                    switch (iMod)
                    {
                        case 0:
                            Canvas.SetLeft(tCanvas, 0);
                            break;
                        case 1:
                            Canvas.SetLeft(tCanvas, 200);
                            break;
                        case 2:
                            Canvas.SetLeft(tCanvas, 400);
                            break;
                        case 3:
                            Canvas.SetLeft(tCanvas, 600);
                            break;
                    }
                    int iTop = i / 4 * 30;
                    Canvas.SetTop(tCanvas, iTop);
                    ContentPanel.Children.Add(tCanvas);
                }
            }
        }
        /// <summary>
        /// 判断数据是否存在
        /// </summary>
        /// <param name="tBadTestData"></param>
        /// <returns></returns>
        private bool BeExistData(BadTestData tBadTestData)
        {
            // Scans every Canvas child of ContentPanel and compares its Tag with the same
            // "Type:Number" text that InitCanvas stores, e.g. "X:258"; children that are not
            // Canvases are ignored.
            bool bExist = false;
            for (int i = 0; i < ContentPanel.Children.Count; i++)
            {
                if (ContentPanel.Children[i] is Canvas)
                {
                    Canvas icanvas = (Canvas)ContentPanel.Children[i];
                    string strTag = icanvas.Tag.ToString();
                    string strBoard = tBadTestData.CurBoardType + ":" + tBadTestData.CurBoardNumber;
                    if (strTag == strBoard)
                    {
                        bExist = true;
                        break;
                    }
                }
            }
            return bExist;
        }
        #region Init Show Canvas
        private Canvas InitCanvas(BadTestData tBadTestData)
        {
            // Builds three bordered cells, each 30 pixels high, side by side: type at x 0 (50
            // wide), board number at x 50 (100 wide) and the fixed text "NG" at x 150 (50 wide),
            // 200 pixels in all.
            Canvas tCanvas = new Canvas();
            // BeExistData matches on this tag, so its format must stay identical in both places.
            tCanvas.Tag = tBadTestData.CurBoardType + ":" + tBadTestData.CurBoardNumber;
            Border tBorder = new Border();
            tBorder.Width = 50;
            tBorder.Height = 30;
            tBorder.BorderBrush = Brushes.Black;
            tBorder.BorderThickness = new Thickness(0, 0, 1, 1);
            Canvas.SetLeft(tBorder, 0);
            Canvas.SetTop(tBorder, 0);
            tCanvas.Children.Add(tBorder);
            TextBlock tTextBlock = new TextBlock();
            tTextBlock.HorizontalAlignment = HorizontalAlignment.Center;
            tTextBlock.VerticalAlignment = VerticalAlignment.Center;
            tBorder.Child = tTextBlock;
            tTextBlock.Text = tBadTestData.CurBoardType.ToString();
            tTextBlock.FontSize = 12;
            tBorder = new Border();
            tBorder.Width = 100;
            tBorder.Height = 30;
            tBorder.BorderBrush = Brushes.Black;
            tBorder.BorderThickness = new Thickness(0, 0, 1, 1);
            Canvas.SetLeft(tBorder, 50);
            Canvas.SetTop(tBorder, 0);
            tCanvas.Children.Add(tBorder);
            tTextBlock = new TextBlock();
            tTextBlock.HorizontalAlignment = HorizontalAlignment.Center;
            tTextBlock.VerticalAlignment = VerticalAlignment.Center;
            tBorder.Child = tTextBlock;
            tTextBlock.Text = tBadTestData.CurBoardNumber.ToString();
            tTextBlock.FontSize = 12;
            tBorder = new Border();
            tBorder.Width = 50;
            tBorder.Height = 30;
            tBorder.BorderBrush = Brushes.Black;
            tBorder.BorderThickness = new Thickness(0, 0, 1, 1);
            Canvas.SetLeft(tBorder, 150);
            Canvas.SetTop(tBorder, 0);
            tCanvas.Children.Add(tBorder);
            tTextBlock = new TextBlock();
            tTextBlock.HorizontalAlignment = HorizontalAlignment.Center;
            tTextBlock.VerticalAlignment = VerticalAlignment.Center;
            tBorder.Child = tTextBlock;
            tTextBlock.Text = "NG";
            tTextBlock.FontSize = 12;
            return tCanvas;
        }
        #endregion
        /// <summary>
        /// 添加坏灯数据
        /// </summary>
        /// <param name="iValue"></param>
        public void AddBadTestData(BoardType tBoardType, int tBoardNumber, int iValue)
        {
            // Searches linearly by board type and number. A match keeps the largest and smallest
            // value seen and adds one report; otherwise a new entry is appended. Example: values
            // 10 then 4 for X:258 leave Max 10, Min 4, Time 2.
            bool bExist = false;
            for (int i = 0; i < _arrBadTestData.Count; i++)
            {
                if (_arrBadTestData[i].CurBoardType == tBoardType && _arrBadTestData[i].CurBoardNumber == tBoardNumber)
                {
                    if (_arrBadTestData[i].CurMax < iValue)
                    {
                        _arrBadTestData[i].CurMax = iValue;
                    }
                    if (_arrBadTestData[i].CurMin > iValue)
                    {
                        _arrBadTestData[i].CurMin = iValue;
                    }
                    _arrBadTestData[i].CurTime++;
                    bExist = true;
                    break;
                }
            }
            if (!bExist)
            {
                BadTestData tBadTestData = new BadTestData(tBoardType, tBoardNumber, iValue);
                _arrBadTestData.Add(tBadTestData);
            }
        }
        public BadLedTest()
        {
            // The list must exist before any packet arrives, and the Unloaded handler resets the
            // list and the grid together.
            InitializeComponent();
            _arrBadTestData = new List<BadTestData>();
            ChangeLanguage();
            this.Unloaded += new RoutedEventHandler(Grid_UnLoaded);
        }
        #region 多语言
        public void ChangeLanguage()
        {
            BoardTypeText1.Text = GetContentName("BoardTypeText");
            BoardNumberText1.Text = GetContentName("BoardNumberText");
            BoardStateText1.Text = GetContentName("BoardStateText");
            BoardTypeText2.Text = GetContentName("BoardTypeText");
            BoardNumberText2.Text = GetContentName("BoardNumberText");
            BoardStateText2.Text = GetContentName("BoardStateText");
            BoardTypeText3.Text = GetContentName("BoardTypeText");
            BoardNumberText3.Text = GetContentName("BoardNumberText");
            BoardStateText3.Text = GetContentName("BoardStateText");
            BoardTypeText4.Text = GetContentName("BoardTypeText");
            BoardNumberText4.Text = GetContentName("BoardNumberText");
            BoardStateText4.Text = GetContentName("BoardStateText");
            SaveLogButton.Content = GetContentName("SaveLogButton");
        }
        private string GetContentName(string strName)
        {
            return XmlOperate.GetButtonContent("BadLedTest", strName);
        }
        #endregion
        /// <summary>
        /// 保存信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The name is the current time to the minute, using the 12-hour hh field, plus ".log";
            // if the name repeats, the StreamWriter replaces the existing file.
            string filename = string.Format("{0:yyyyMMddhhmm}", DateTime.Now) + ".log";
            filename = BaseMethod.GetCurrentFolder(filename);
            StreamWriter tSW = new StreamWriter(filename);
            // Every entry is written, including any beyond the 66 shown in the grid.
            for (int i = 0; i < _arrBadTestData.Count; i++)
            {
                string str = "Board Type:" + _arrBadTestData[i].CurBoardType + " Board Number:" + _arrBadTestData[i].CurBoardNumber
                    + " Max:" + _arrBadTestData[i].CurMax + " Min:" + _arrBadTestData[i].CurMin
                    + " Time:" + _arrBadTestData[i].CurTime;
                tSW.WriteLine(str);
            }
            tSW.Close();
            // Reports the saved path through BaseMethod.SetToolTipTextBlock, after the localized
            // "SaveAsFile" text.
            string str2 = GetContentName("SaveAsFile") + filename;
            BaseMethod.SetToolTipTextBlock(str2, true);
        }
        /// <summary>
        /// 界面UnLoaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Grid_UnLoaded(object sender, RoutedEventArgs e)
        {
            // Clearing both together keeps list indices and drawn cells aligned, so the next data
            // starts again at the top-left.
            _arrBadTestData.Clear();
            ContentPanel.Children.Clear();
        }
    }
}
