/*
 * Lets the user pick a .hex firmware file and start a burn. Browse stores the chosen path. Execute
 * reads the whole file, and CheckHex checks the text after the last ':' and turns each line into a
 * 24-byte buffer queued in ArrSendData. A final record tagged 0xAA/0xBB is taken out of the queue
 * and instead supplies the X and Y LED counts. Both buttons are then disabled and this control is
 * passed to UsbCommunication.Current.BurnCommand. SetButtonState is public so the buttons can be
 * re-enabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using Microsoft.Win32;
using System.IO;

namespace Hid_Driver_App
{
    /// <summary>
    /// SoftWareUpdateGrid.xaml 的交互逻辑
    /// </summary>
    public partial class SoftWareUpdateGrid : UserControl
    {
        #region 全局变量
        /// <summary>
        /// Each entry is a byte[24] built by CheckHex.
        /// </summary>
        public List<object> ArrSendData = new List<object>();	//存储每一行命令	
        private string _curFileName;
        /// <summary>
        /// These three are set only by BeLedInfo, when the file's last line is the 0xAA/0xBB LED
        /// record.
        /// </summary>
        public bool HaveVersion = false;
        public int XLedNumber = 0;
        public int YLedNumber = 0;
        #endregion
        #region 构造函数
        public SoftWareUpdateGrid()
        {
            InitializeComponent();

            ChangeLanguage();
        }
        #endregion

        #region 改变语言
        /// <summary>
        /// 改变语言
        /// </summary>
        public void ChangeLanguage()
        {
            FileNameTextBlock.Text = GetContentName("FileNameTextBlock");
            BrowerButton.Content = GetContentName("BrowerButton");
            ExcuteButton.Content = GetContentName("ExcuteButton");
        }

        private string GetContentName(string strName)
        {
            return XmlOperate.GetButtonContent("SoftWareUpdateGrid", strName);
        }
        #endregion

        /// <summary>
        /// One handler serves both buttons and dispatches on the Name of e.Source.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            string strBtnName = ((Button)e.Source).Name;
            switch (strBtnName)
            {
                case "BrowerButton":
                    OpenFileDialog openFileDialog = new OpenFileDialog();
                    // Several files can be selected, but only FileName (the first selection) is
                    // kept.
                    openFileDialog.Multiselect = true;
                    openFileDialog.Filter = "MyType Files (*.hex)|*.hex|All Files (*.*)|*.*";

                    bool bResult = openFileDialog.ShowDialog().Value;
                    if (bResult)
                    {
                        DocTextBox.Text = BaseMethod.GetFileName(openFileDialog.FileName);
                        _curFileName = openFileDialog.FileName;
                    }
                    break;
                case "ExcuteButton":
                    // File.Exists returns false for a null path, so pressing Execute before
                    // browsing shows the "NotLoadHexString" tip.
                    if (!System.IO.File.Exists(_curFileName))
                    {
                        string strToolTip = GetContentName("NotLoadHexString");
                        BaseMethod.SetToolTipTextBlock(strToolTip, false);
                        return;
                    }

                    FileStream tFileStream = new System.IO.FileStream(_curFileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                    StreamReader tStreamReader = new System.IO.StreamReader(tFileStream);
                    string strHex = tStreamReader.ReadToEnd();
                    tStreamReader.Close();
                    tFileStream.Close();

                    if (!CheckHex(strHex))
                    {
                        string strToolTip = GetContentName("HexDamageString");
                        BaseMethod.SetToolTipTextBlock(strToolTip, false);
                        return;
                    }

                    SetButtonState(false);

                    UsbCommunication.Current.BurnCommand(this);
                    break;
            }
        }


        #region 检查文件Hex数据
        /// <summary>
        /// 检查文件Hex数据
        /// </summary>
        /// <param name="strContent">文件hex数据</param>
        /// <returns></returns>
        private bool CheckHex(string strContent)
        {
            // Validation looks only at the text after the last ':', which must contain "00000001"
            // (an Intel HEX end-of-file record) or "0000AA". If there is no ':', iIndex is -1 and
            // the whole string is checked.
            int iIndex = strContent.LastIndexOf(":");
            string strLastString = strContent.Substring(iIndex + 1, strContent.Length - iIndex - 1);
            if (!strLastString.Contains("00000001") && !strLastString.Contains("0000AA"))
            {
                return false;
            }

            #region 拆分hex字符串数据，存入发送队列
            char[] splitChar = { '\n', '\r' };
            // The queue is cleared only after that check passes, so a rejected file leaves the
            // previous queue untouched.
            ArrSendData.Clear();
            // Splitting on both CR and LF and dropping empty entries turns each CRLF line into
            // exactly one entry.
            string[] strContentArr = strContent.Split(splitChar, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < strContentArr.Length; i++)
            {
                List<byte> byteContent = new List<byte>();
                GetByteData(strContentArr[i], ref byteContent);
                // Decoded bytes start at offset 3, leaving the first three bytes zero; this leaves
                // room for 21 decoded bytes per line.
                byte[] bySendDate = new byte[24];
                for (int j = 0; j < byteContent.Count; j++)//构造spi命令 
                {
                    bySendDate[j + 0x03] = byteContent[j];
                }
                // The last line is queued only if it is not the LED-count record.
                if (i == strContentArr.Length - 1)
                {
                    HaveVersion = false;
                    if (!BeLedInfo(byteContent))
                    {
                        ArrSendData.Add(bySendDate);
                    }
                }
                else
                {
                    ArrSendData.Add(bySendDate);
                }
            }
            #endregion

            return true;
        }

        /// <summary>
        /// 字节转换
        /// </summary>
        /// <param name="strContent"></param>
        /// <param name="ArrByte"></param>
        private void GetByteData(string strContent, ref List<byte> ArrByte)
        {
            byte by0, by1;
            by0 = by1 = 0;

            // Skips the first character (the ':') and decodes pairs after it; a leftover odd
            // character is ignored. Example: ":10" gives (3 - 1) / 2 = 1 pair, from characters 1
            // and 2.
            int iCount = strContent.Length - 1;
            iCount /= 2;
            for (int i = 1; i <= iCount; i++)
            {
                by0 = (byte)BaseMethod.CharToHexT(strContent[i * 2 - 1]);
                by1 = (byte)BaseMethod.CharToHexT(strContent[i * 2]);
                // The high digit is shifted left four bits and the low digit added; for example
                // '1' and '0' give 0x10.
                byte byResult = Convert.ToByte((by0 << 4) + by1);

                ArrByte.Add(byResult);
            }
        }

        /// <summary>
        /// 检查AA开头的数据
        /// </summary>
        /// <param name="tArrByte"></param>
        /// <returns></returns>
        private bool BeLedInfo(List<byte> tArrByte)
        {
            // Byte 2 must be 0xAA and byte 5 must be 0xBB. Bytes 3–4 and 6–7 are big-endian
            // counts: 0x00, 0x40 gives 64.
            if (tArrByte[2] == 0xaa)
            {
                if (tArrByte[5] == 0xbb)
                {
                    XLedNumber = (tArrByte[3] << 8) + tArrByte[4];
                    YLedNumber = (tArrByte[6] << 8) + tArrByte[7];
                    HaveVersion = true;
                    return true;
                }
            }
            return false;

        }
        #endregion

        /// <summary>
        /// 设置按键的状态
        /// </summary>
        /// <param name="bState"></param>
        public void SetButtonState(bool bState)
        {
            // Both buttons are always switched together, so neither can be used while the other is
            // disabled.
            BrowerButton.IsEnabled = bState;
            ExcuteButton.IsEnabled = bState;
        }
    }
}
