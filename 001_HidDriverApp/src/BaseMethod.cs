/*
 * Static helpers shared by the windows: byte-array comparisons, hex-digit conversion, zeroing the
 * tail of an array, splitting paths at the last backslash, and writing a coloured status message
 * into the main window's tooltip text block. No state is kept here. Each method works only on its
 * arguments or on the running executable's path.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media;

namespace Hid_Driver_App
{
    class BaseMethod
    {
        //比较两个字符是否一样
        public static bool CompString(byte[] Data1, byte[] Data2)
        {
            // Arrays of different length never match, and two empty arrays are reported as unequal
            // rather than equal.
            if (Data1.Length != Data2.Length || Data1.Length == 0)
            {
                return false;
            }

            for (int i = 0; i < Data1.Length; i++)
            {
                if (Data1[i] != Data2[i])
                {
                    return false;
                }
            }
            return true;
        }

        //比较两个字符是否一样,用于查询当前假材料
        public static bool CompString1(byte[] Data1, byte[] Data2, int iIndex)
        {
            // Data1 is matched against the tail of Data2 that starts at iIndex, so Data2 must be
            // exactly iIndex bytes longer. For example, a 3-byte Data1 with iIndex 2 needs a
            // 5-byte Data2 and compares Data1[0..2] with Data2[2..4].
            if (Data1.Length + iIndex != Data2.Length || Data2.Length == 0)
            {
                return false;
            }

            for (int i = 0; i < Data1.Length; i++)
            {
                if (Data1[i] != Data2[i + iIndex])
                {
                    return false;
                }
            }
            return true;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("代码质量", "IDE0060:删除未使用的参数", Justification = "<挂起>")]
        public static void SetToolTipTextBlock(string strToolTip, bool bState = false)
        {
            TextBlock tToolTip = MainWindow.Current.ToolTipTextBlock;
            tToolTip.FontSize = 16;
            // Green marks a success message, and the default false gives red; the font size is
            // reset to 16 on every call.
            if (bState)
            {
                tToolTip.Foreground = Brushes.Green;
            }
            else
            {
                tToolTip.Foreground = Brushes.Red;
            }
            tToolTip.Text = strToolTip;
        }


        public static string GetFileName(string strName)
        {
            //截取当前程序的路径
            int i = strName.LastIndexOf('\\');
            // With no backslash, LastIndexOf gives -1, so the whole string is returned;
            // "a\b\c.bin" yields "c.bin".
            return strName.Substring(i + 1, strName.Length - i - 1);
        }


        public static int CharToHexT(char tch)
        {
            // Any character outside 0-9, a-f and A-F falls through and returns 0, the same as '0';
            // 'B' gives 66 - 65 + 10 = 11.
            int iAddr = 0;
            if ((tch >= '0') && (tch <= '9'))
            {
                iAddr = tch - 48;
            }

            if ((tch >= 'a') && (tch <= 'f'))
            {
                iAddr = tch - 97 + 10;
            }

            if ((tch >= 'A') && (tch <= 'F'))
            {
                iAddr = tch - 65 + 10;
            }
            return iAddr;
        }

        public static bool CompByte(byte[] tByte1, byte[] tByte2, int iLength)
        {
            // The result only turns true when the loop reaches the last index without a mismatch,
            // so an iLength of 0 or less returns false.
            bool tResult = false;
            // The compared length is clamped to tByte1, but tByte2 must still hold at least that
            // many bytes.
            if (iLength > tByte1.Length)
            {
                iLength = tByte1.Length;
            }

            for (int i = 0; i < iLength; i++)
            {
                if (tByte1[i] != tByte2[i])
                {
                    break;
                }
                if (i == iLength - 1)
                {
                    tResult = true;
                }
            }
            return tResult;
        }

        //数组 清零
        public static void ArrayClear(byte[] tArrByte, int iPos)
        {
            // Zeroes from iPos to the end; an iPos at or past the length leaves the array
            // unchanged.
            for (int i = iPos; i < tArrByte.Length; i++)
            {
                tArrByte[i] = 0;
            }
        }

        //获取文件目录
        public static string GetCurrentFolder(string strFileName)
        {
            // The result joins the executable's directory with strFileName using a backslash, e.g.
            // an exe in D:\Tools gives D:\Tools\name.
            string strCurrentPath = System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
            //截取当前程序的路径
            int i = strCurrentPath.LastIndexOf('\\');
            return strCurrentPath.Substring(0, i) + "\\" + strFileName;
        }
    }
}
