/*
 * Shows a device's version record as labelled text. SetVersionInfo reads a production date from
 * bytes 14-17 and compares it with a fixed cutoff date. That comparison selects one of two byte
 * layouts, OldVersion or NewVersion, to decode the rest of the record. Both layouts read the CPU
 * code, hardware code, LED sums and LED begin values from bytes 5-12 in the same places, but they
 * treat bytes 13 and 18-23 differently. Labels come from XmlOperate under "VersionInfoGrid", and
 * an unknown CPU or hardware code leaves the previous text in place.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Hid_Driver_App
{
    /// <summary>
    /// VersionInfoGrid.xaml 的交互逻辑
    /// </summary>
    public partial class VersionInfoGrid : UserControl
    {
        public VersionInfoGrid()
        {
            InitializeComponent();
            ChangeLanguage();
        }

        public void ChangeLanguage()
        {
            CPU_Type.Text = GetContentName("CPU_Type");
            HardWare_Type.Text = GetContentName("Hardware_Type");
            FireWare_Type.Text = GetContentName("Fireware_Info");
            DateofPro_Type.Text = GetContentName("DataOfProduction");
            Expand_Type.Text = GetContentName("Expand_Info");
            XLEDSUM_Type.Text = GetContentName("XLED_SUM");
            XLEDBegin_Type.Text = GetContentName("XLED_Begin");
            XLEDEnd_Type.Text = GetContentName("XLED_End");
            YLEDSUM_Type.Text = GetContentName("YLED_SUM");
            YLEDBegin_Type.Text = GetContentName("YLED_Begin");
            YLEDEnd_Type.Text = GetContentName("YLED_End");
        }

        private string GetContentName(string strName)
        {
            return XmlOperate.GetButtonContent("VersionInfoGrid", strName);
        }

        public void SetVersionInfo(byte[] tArrByte)
        {
            // The layouts read up to index 23, so a record shorter than 24 bytes is ignored and
            // the display keeps its old values.
            if (tArrByte.Length < 24)
            {
                return;
            }           
           // Each byte is printed as two hex digits, so a byte of 0x12 shows as "12"; the first
           // two bytes together form the year, followed by month and day.
           string strDateofPro= string.Format("{0:X2}{1:X2}-{2:X2}-{3:X2}", tArrByte[14], tArrByte[15], tArrByte[16], tArrByte[17]);
           DateofPro_TypeValue.Text = strDateofPro;

           DateTime limitDataTime = new DateTime(2012, 9,15);

           DateTime modifyTime;
           // DateTime.TryParse uses the current culture; if the text does not parse, only the date
           // field is updated and neither decoder runs.
           bool bResult = DateTime.TryParse(strDateofPro, out modifyTime);
           if (bResult)
           {
               // A negative result means the production date is later than the cutoff, which
               // selects NewVersion; the same or an earlier date selects OldVersion.
               int iResult = DateTime.Compare(limitDataTime, modifyTime);
               if (iResult < 0)
               {
                   NewVersion(tArrByte);
               }
               else
               {
                   OldVersion(tArrByte);
               }
               
           }
           
        }

        /// <summary>
        /// Older layout: byte 13 is shown as a plain decimal firmware number, and bytes 18-23 as
        /// six hyphen-separated hex pairs. The X and Y LED end fields are not written here and keep
        /// any earlier text.
        /// </summary>
        private void OldVersion(byte[] tArrByte)
        {
            int iVersionInfo = 0;
            string strVersionInfo;

            byte bVersion = tArrByte[5];
            switch (bVersion)
            {
                case 0:
                    CPU_TypeValue.Text = "B_C51321";
                    break;
                case 1:
                    CPU_TypeValue.Text = "B_C51381";
                    break;
                case 2:
                    CPU_TypeValue.Text = "T_C51321";
                    break;
                case 3:
                    CPU_TypeValue.Text = "T_C51381";
                    break;
                case 4:
                    CPU_TypeValue.Text = "B_ARM103";
                    break;
                case 5:
                    CPU_TypeValue.Text = "T_ARM103";
                    break;
            }
            bVersion = tArrByte[6];
            switch (bVersion)
            {
                case 0:
                    HardWare_TypeValue.Text = "11P_S";
                    break;
                case 1:
                    HardWare_TypeValue.Text = "11P_M";
                    break;
                case 2:
                    HardWare_TypeValue.Text = "6P_S";
                    break;
                case 3:
                    HardWare_TypeValue.Text = "6P_M";
                    break;
            }
            // Big-endian: byte 7 is the high byte, so 0x01 followed by 0x2C gives 300.
            iVersionInfo = tArrByte[7] * 256 + tArrByte[8];
            XLEDSUM_TypeValue.Text = iVersionInfo.ToString();
            iVersionInfo = tArrByte[9] * 256 + tArrByte[10];
            YLEDSUM_TypeValue.Text = iVersionInfo.ToString();
            // The begin values are single bytes, so they range from 0 to 255.
            iVersionInfo = tArrByte[11];
            XLEDBegin_TypeValue.Text = iVersionInfo.ToString();
            iVersionInfo = tArrByte[12];
            YLEDBegin_TypeValue.Text = iVersionInfo.ToString();
            iVersionInfo = tArrByte[13];
            FireWare_TypeValue.Text = iVersionInfo.ToString();
            strVersionInfo = string.Format("{0:X2}-{1:X2}-{2:X2}-{3:X2}-{4:X2}-{5:X2}", tArrByte[18], tArrByte[19], tArrByte[20], tArrByte[21],
                tArrByte[22], tArrByte[23]);
            Expand_TypeValue.Text = strVersionInfo;
        }

        /// <summary>
        /// Newer layout: byte 13 goes through FirewareInfo, bytes 18 and 19 are the X and Y LED end
        /// values, and only bytes 20-23 form the expand text.
        /// </summary>
        private void NewVersion(byte[] tArrByte)
        {
            int iVersionInfo = 0;
            string strVersionInfo;

            byte bVersion = tArrByte[5];
            switch (bVersion)
            {
                case 0:
                    CPU_TypeValue.Text = "C321";
                    break;
                case 1:
                    CPU_TypeValue.Text = "C381";
                    break;
                case 2:
                    CPU_TypeValue.Text = "ARMC8"; 
                    break;
                case 3:
                    CPU_TypeValue.Text = "ARMRC"; 
                    break;
            }
            bVersion = tArrByte[6];
            switch (bVersion)
            {
                case 0:
                    // Some hardware names append a localized word looked up in the same XML
                    // section.
                    HardWare_TypeValue.Text = "11PIN " + GetContentName("NormalVersion");
                    break;
                case 1:
                    HardWare_TypeValue.Text = "7IN (" + GetContentName("sender_7pin_receiver_6pin") +")";
                    break;
                case 2:
                    HardWare_TypeValue.Text = "6PIN";
                    break;
                case 3:
                    HardWare_TypeValue.Text = "11PIN G+(Top+Bottom)";
                    break;
                case 4:
                    HardWare_TypeValue.Text = "11PIN G+(Left+Right)";
                    break;
                case 5:
                    HardWare_TypeValue.Text = "6PIN G+(Top+Bottom)";
                    break;
                case 6:
                    HardWare_TypeValue.Text = "6PIN G+(Left+Right)";
                    break;
                case 7:
                    HardWare_TypeValue.Text = "11PIN " + GetContentName("Multi_Channel");
                    break;
            }
            iVersionInfo = tArrByte[7] * 256 + tArrByte[8];
            XLEDSUM_TypeValue.Text = iVersionInfo.ToString();
            iVersionInfo = tArrByte[9] * 256 + tArrByte[10];
            YLEDSUM_TypeValue.Text = iVersionInfo.ToString();
            iVersionInfo = tArrByte[11];
            XLEDBegin_TypeValue.Text = iVersionInfo.ToString();
            iVersionInfo = tArrByte[12];
            YLEDBegin_TypeValue.Text = iVersionInfo.ToString();
            iVersionInfo = tArrByte[13];
            FirewareInfo(iVersionInfo);
            iVersionInfo = tArrByte[18];
            XLEDEnd_TypeValue.Text = iVersionInfo.ToString();
            iVersionInfo = tArrByte[19];
            YLEDEnd_TypeValue.Text = iVersionInfo.ToString();
            strVersionInfo = string.Format("{0:X2}-{1:X2}-{2:X2}-{3:X2}", tArrByte[20], tArrByte[21],
                tArrByte[22], tArrByte[23]);
            Expand_TypeValue.Text = strVersionInfo;
            
        }

        /// <summary>
        /// Values 0-15 get the "Single" label and values of 16 or more get the "Multitouch" label.
        /// Both print the number in unpadded hex, so 26 shows as "0x1A". The input comes from one
        /// byte, so a negative value, which would leave the text unchanged, cannot reach this
        /// method from NewVersion.
        /// </summary>
        private void FirewareInfo(int iNumber)
        {
            if (iNumber >= 0 && iNumber < 16)
            {
                string strResult = String.Format("{0:X}", iNumber);  
                FireWare_TypeValue.Text = GetContentName("Single") + ":0x" + strResult;
            }
            else if (iNumber >= 16)
            {
                string strResult = String.Format("{0:X}", iNumber); 
                FireWare_TypeValue.Text = GetContentName("Multitouch") + ":0x" + strResult;
            }
        }
    }
}
