/*
 * Turns device packets into a grid of per-board tiles. SetWaveData branches on byte 1 of each
 * packet. An 0xFF packet may rebuild the layout, then picks the tile for one board and gives it an
 * LED count. An 0xBB packet carries 16-bit values, which go to whichever tile the last 0xFF packet
 * picked. Tiles are SinglePCBoardData controls tagged "0" to "n-1", with X boards first and Y
 * boards after them, and GetSinglePCBoardData_pox finds a tile by that tag.
 */
using System.Windows;
using System.Windows.Controls;

namespace Hid_Driver_App
{
    /// <summary>
    /// ShowWaveData.xaml 的交互逻辑
    /// </summary>
    public partial class ShowWaveData : UserControl
    {
        /// <summary>
        /// Tile chosen by the latest 0xFF packet; 0xBB packets append values to it and are dropped
        /// while it is null.
        /// </summary>
        SinglePCBoardData _curSinglePCBoardData;

        /// <summary>
        /// Board counts from the last layout packet; a Y board's tag is offset by _iXBoard.
        /// </summary>
        int _iXBoard;
        int _iYBoard;
        /// <summary>
        /// Tile size computed when the layout is built and passed to each SetLedCount call.
        /// </summary>
        double _SinglePCBHeight;
        double _SinglePCBWidth;

        public ShowWaveData()
        {
            InitializeComponent();
            ChangeLanguage();
        }
        public void ChangeLanguage()
        {
            XBoardText.Text = GetContentName("XBoardText");
            YBoardText.Text = GetContentName("YBoardText");
        }

        private string GetContentName(string strName)
        {
            return XmlOperate.GetButtonContent("ShowWaveData", strName);
        }

        public void SetWaveData(byte[] tArrByte)
        {
            if (tArrByte[1] == 0xFF)
            {
                if (tArrByte[2] == 0xA0 && tArrByte[5] == 0x00) //数据传输和ＶＴＫ位置信息
                {
                    // Byte 3 and byte 4 give the X and Y board counts.
                    int iXBoard = tArrByte[3];
                    int iYBoard = tArrByte[4];
                    InitSingleBoard(iXBoard, iYBoard);
                    // Redraws every tile, even when the counts did not change and no rebuild
                    // happened.
                    ReDraw();
                }

                int iPoxBoard = 0;
                bool bAB = true;

                if (tArrByte[2] == 0xA0)
                {
                    iPoxBoard = tArrByte[5];
                }
                else if (tArrByte[2] == 0xB0)
                {
                    bAB = false;
                    // Y boards come after the X boards: with 3 X boards, byte 5 = 1 selects tag
                    // "4".
                    iPoxBoard = _iXBoard + tArrByte[5];
                }

                // If byte 2 is neither 0xA0 nor 0xB0, board 0 is used with bAB left true.
                _curSinglePCBoardData = GetSinglePCBoardData_pox(iPoxBoard);
                if (_curSinglePCBoardData != null)
                {
                    _curSinglePCBoardData.SetLedCount(tArrByte[8], bAB, _SinglePCBWidth, _SinglePCBHeight);
                }
            }
            else if (tArrByte[1] == 0xBB)
            {
                int iNum = tArrByte[2];
                for (int i = 0; i < iNum; ++i)
                {
                    int iPCBValue = 0;
                    if (i < 2)
                    {
                        // Each value is little-endian, low byte first. For i = 0 and 1 the pairs
                        // are bytes 3-4 and 5-6. From i = 2 on, each pair sits one byte further
                        // (8-9, 10-11, ...), so byte 7 is never read. Example: byte 3 = 0x10 and
                        // byte 4 = 0x02 give 2*256+16 = 528.
                        iPCBValue = tArrByte[i * 2 + 4] * 256 + tArrByte[i * 2 + 3];
                    }
                    else
                    {
                        iPCBValue = tArrByte[i * 2 + 5] * 256 + tArrByte[i * 2 + 4];
                    }
                    if (_curSinglePCBoardData != null)
                    {
                        _curSinglePCBoardData.AddPCBValue(iPCBValue);
                    }
                }
            }
        }

        private void ReDraw()
        {
            int iTotalBoard = _iXBoard + _iYBoard;
            for (int iCount = 0; iCount < iTotalBoard; ++iCount)
            {
                SinglePCBoardData singlePCBoardData = GetSinglePCBoardData_pox(iCount);
                if (singlePCBoardData != null)
                {
                    singlePCBoardData.ReDraw();
                }
            }
        }

        private void InitSingleBoard(int iXBoard, int iYBoard)
        {
            bool bChange = false;
            // Rebuilding only when the counts change keeps the existing tiles and their data when
            // the same layout packet repeats.
            if (_iXBoard != iXBoard || _iYBoard != iYBoard)
            {
                _iXBoard = iXBoard;
                _iYBoard = iYBoard;
                bChange = true;
            }
            if (bChange)
            {
                XBoardCountText.Text = _iXBoard.ToString();
                YBoardCountText.Text = _iYBoard.ToString();

                ShowContentGrid.Children.Clear();
                ShowContentGrid.RowDefinitions.Clear();
                ShowContentGrid.ColumnDefinitions.Clear();

                int iTotalBoard = _iXBoard + _iYBoard;
                int iRow = 0;
                int iColumn = 0;
                GetRowAndColumn(iTotalBoard, ref iRow, ref iColumn);

                // For totals outside 2 to 16 (see GetRowAndColumn) both stay 0, so the grid stays
                // empty and no tile is created.
                if (iRow > 0 && iColumn > 0)
                {
                    // 8 pixels is taken off each cell; the size depends on the grid's ActualHeight
                    // and ActualWidth at the moment of the rebuild.
                    _SinglePCBHeight = ShowContentGrid.ActualHeight / iRow - 8;
                    _SinglePCBWidth = ShowContentGrid.ActualWidth / iColumn - 8;

                    for (int i = 0; i < iRow; ++i)
                    {
                        RowDefinition rowDefinition = new RowDefinition();
                        ShowContentGrid.RowDefinitions.Add(rowDefinition);
                    }

                    for (int i = 0; i < iColumn; ++i)
                    {
                        ColumnDefinition columnDefinition = new ColumnDefinition();
                        ShowContentGrid.ColumnDefinitions.Add(columnDefinition);
                    }

                    for (int iCount = 0; iCount < iTotalBoard; ++iCount)
                    {
                        SinglePCBoardData singlePCBoardData = new SinglePCBoardData();
                        singlePCBoardData.Tag = iCount.ToString();
                        // Tiles fill the grid row by row: a total of 5 gives 2 rows by 3 columns,
                        // and tile 4 lands at row 1, column 1.
                        int iIniitRow = iCount / iColumn;
                        int iInitColumn = iCount % iColumn;
                        Grid.SetRow(singlePCBoardData, iIniitRow);
                        Grid.SetColumn(singlePCBoardData, iInitColumn);
                        ShowContentGrid.Children.Add(singlePCBoardData);
                    }
                }
            }
        }

        /// <summary>
        /// Each total from 2 to 16 maps to a grid with at least as many cells as boards; any other
        /// total leaves iRow and iColumn as the caller passed them.
        /// </summary>
        private void GetRowAndColumn(int iCount, ref int iRow, ref int iColumn)
        {
            switch (iCount)
            {
                case 2:
                    iRow = 2;
                    iColumn = 1;
                    break;
                case 3:
                case 4:
                    iRow = 2;
                    iColumn = 2;
                    break;
                case 5:
                case 6:
                    iRow = 2;
                    iColumn = 3;
                    break;
                case 7:
                case 8:
                case 9:
                    iRow = 3;
                    iColumn = 3;
                    break;
                case 10:
                case 11:
                case 12:
                    iRow = 4;
                    iColumn = 3;
                    break;
                case 13:
                case 14:
                case 15:
                case 16:
                    iRow = 4;
                    iColumn = 4;
                    break;
            }
        }

        /// <summary>
        /// Searches linearly, comparing each tile's Tag text with the index; returns null when no
        /// tile has that tag, for example before any layout packet arrived.
        /// </summary>
        private SinglePCBoardData GetSinglePCBoardData_pox(int iPoxBoard)
        {
            SinglePCBoardData singlePCBoardData = null;
            for (int j = 0; j < ShowContentGrid.Children.Count; j++)
            {
                if (ShowContentGrid.Children[j] is SinglePCBoardData)
                {
                    SinglePCBoardData singlePCBoard = (SinglePCBoardData)ShowContentGrid.Children[j];
                    if (singlePCBoard.Tag.ToString() == iPoxBoard.ToString())
                    {
                        singlePCBoardData = singlePCBoard;
                        break;
                    }
                }
            }
            return singlePCBoardData;
        }      
    }
}
