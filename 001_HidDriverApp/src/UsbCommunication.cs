/*
 * Wraps the native library's command and state calls in one lazily created shared instance that
 * the UI uses to drive a touch frame over USB. Every command passes through SendCommand, which
 * records the last command sent, so QuitTestCommand can tell whether a scan or test mode is
 * active. Connection and setting commands report their results to MainWindow and start
 * TimerControl; a setting counts as applied only when the reply bytes match an expected array.
 * Calibration starts a dispatcher timer that polls the native state and moves the
 * CalibrationWindow on until finish, or aborts once CalibrationShow turns false. Firmware burning
 * is split in two: BurnCommand checks LED counts and starts a wait timer, and ContinueBurnCommand
 * sends the stored grid's data blocks.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Threading;

namespace Hid_Driver_App
{
    public class UsbCommunication
    {
        /// <summary>
        /// Created on the first read of Current and returned for every later read.
        /// </summary>
        static UsbCommunication _curUsbCommunication;
        /// <summary>
        /// Last command handed to SendCommand, whether or not it succeeded; QuitTestCommand reads
        /// it.
        /// </summary>
        UsbCommand _curUsbCommand;
        /// <summary>
        /// Written from outside through CalibrationShow; the tick handler aborts calibration once
        /// it is false.
        /// </summary>
        bool _curCalibrationShow;
        DispatcherTimer _curCalibrationTimer;
        CalibrationWindow _curCalibrationWindow;
        /// <summary>
        /// Stored by BurnCommand; ContinueBurnCommand reads its data blocks from it, so BurnCommand
        /// must run first or this is still null.
        /// </summary>
        SoftWareUpdateGrid _curSoftWareUpdateGrid;

        /// <summary>
        /// Polls the calibration progress every 200 ms on the dispatcher thread.
        /// </summary>
        private UsbCommunication()
        {
            // DispatcherTimer binds to the dispatcher of the thread that first reads Current, and
            // its ticks run there.
            _curCalibrationTimer = new DispatcherTimer();
            _curCalibrationTimer.Interval = new TimeSpan(0, 0, 0, 0, 200);
            _curCalibrationTimer.Tick += CalibrationTimer_Tick;
        }

        public static UsbCommunication Current
        {
            get
            {
                if (_curUsbCommunication == null)
                {
                    _curUsbCommunication = new UsbCommunication();
                }
                return _curUsbCommunication;
            }
        }

        public UsbCommand CurUsbCommand
        {
            get { return _curUsbCommand; }
        }

        public bool CalibrationShow
        {
            get { return _curCalibrationShow; }
            set { _curCalibrationShow = value; }
        }

        #region WavaTest.dll
        [DllImport("WavaTest.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private static extern int SendUsbCommand(int iCommand, byte[] inBuf, byte[] outBuf, int iLength);

        [DllImport("WavaTest.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private static extern int ReadUsbState();

        /// <summary>
        /// The command is recorded before the native call, so _curUsbCommand changes even when the
        /// call fails. Only inBuf's length is passed, so callers size outBuf to match.
        /// </summary>
        private errorType SendCommand(UsbCommand tUsbCommand, byte[] inBuf, byte[] outBuf)
        {
            _curUsbCommand = tUsbCommand;
            return (errorType)SendUsbCommand((int)tUsbCommand, inBuf, outBuf, inBuf.Length);
        }

        private errorType SendCommand(UsbCommand tUsbCommand)
        {
            // Empty buffers give a length of 0 for commands that carry no data.
            return SendCommand(tUsbCommand, new byte[0], new byte[0]);
        }
        #endregion

        #region 连接
        public void OpenUsbCommand()
        {
            // Buttons are enabled only when the native call returns finish.
            MainWindow.Current.SetButtonState(SendCommand(UsbCommand.open) == errorType.finish);
        }

        public void ResetCommand()
        {
            if (SendCommand(UsbCommand.reset) == errorType.finish)
            {
                MainWindow.Current.SetButtonState(false);
                TimerControl.Current.StartTimer();
                TimerControl.Current.WaitTimer(10);
            }
            else
            {
                MainWindow.Current.SetResetState(errorType.failed);
            }
        }

        public void ReOpenUsbCommand()
        {
            // The reset timer is stopped before reopening, so it no longer runs while the reopen
            // result is shown.
            TimerControl.Current.StopTimer();
            bool bResult = SendCommand(UsbCommand.reopen) == errorType.finish;
            MainWindow.Current.SetButtonState(bResult);
            MainWindow.Current.SetResetState(bResult ? errorType.finish : errorType.failed);
        }
        #endregion

        #region 设置
        /// <summary>
        /// The setting is applied when the frame's reply equals inRetBuf.
        /// </summary>
        private bool SettingCommand(UsbCommand tUsbCommand, byte[] inBuf, byte[] inRetBuf)
        {
            // The reply buffer is the same size as the request. The native return code is ignored,
            // and only the reply bytes decide success, so a reply that differs in even one byte is
            // reported as failed.
            byte[] outBuf = new byte[inBuf.Length];
            SendCommand(tUsbCommand, inBuf, outBuf);
            if (BaseMethod.CompString(outBuf, inRetBuf))
            {
                TimerControl.Current.StartTimer();
                TimerControl.Current.ContinueTimer(5);
                return true;
            }
            MainWindow.Current.SetCommandState(errorType.failed);
            return false;
        }

        public void ChangeDotCommand(byte[] inBuf, byte[] inRetBuf)
        {
            SettingCommand(UsbCommand.ChangeDot, inBuf, inRetBuf);
        }

        public void SmoothModeCommand(byte[] inBuf, byte[] inRetBuf)
        {
            SettingCommand(UsbCommand.SmoothMode, inBuf, inRetBuf);
        }

        public void SpeedModeCommand(byte[] inBuf, byte[] inRetBuf)
        {
            SettingCommand(UsbCommand.SpeedMode, inBuf, inRetBuf);
        }

        public void AutoAdCommand(byte[] inBuf, byte[] inRetBuf)
        {
            SettingCommand(UsbCommand.AutoAD, inBuf, inRetBuf);
        }

        public void EdgeProcessCommand(byte[] inBuf, byte[] inRetBuf)
        {
            SettingCommand(UsbCommand.EdgeProcess, inBuf, inRetBuf);
        }

        public void TouchDeepCommand(byte[] inBuf, byte[] inRetBuf)
        {
            SettingCommand(UsbCommand.TouchDeep, inBuf, inRetBuf);
        }

        public void LedInitCommand(byte[] inBuf, byte[] inRetBuf)
        {
            SettingCommand(UsbCommand.LedInit, inBuf, inRetBuf);
        }

        public void Touch_BoardInit(byte[] inBuf, byte[] inRetBuf)
        {
            SettingCommand(UsbCommand.Touch_BoardInit, inBuf, inRetBuf);
        }

        public void RecoveryFactoryCommand(SettingGrid tSettingGrid, byte[] inBuf, byte[] inRetBuf)
        {
            if (SettingCommand(UsbCommand.RecoveryFactory, inBuf, inRetBuf))
            {
                // Defaults are shown in the grid only after the frame acknowledges the reset.
                tSettingGrid.SetDefaultState();
            }
        }
        #endregion

        #region 校准
        /// <summary>
        /// Runs inside the window's constructor, before it is shown, so a refused command leaves
        /// the window open for Escape to close.
        /// </summary>
        public void CalibrationCommand(CalibrationWindow tCalibrationWindow)
        {
            if (SendCommand(UsbCommand.calibration) != errorType.finish)
            {
                MainWindow.Current.SetCommandState(errorType.failed);
                return;
            }
            // The window is stored and polling starts only after the command is accepted.
            _curCalibrationWindow = tCalibrationWindow;
            _curCalibrationTimer.Start();
        }

        private void CalibrationTimer_Tick(object sender, EventArgs e)
        {
            // The flag is checked before any state is read, so a cleared flag stops polling and
            // sends AbortCalib without touching the window.
            if (!_curCalibrationShow)
            {
                _curCalibrationTimer.Stop();
                SendCommand(UsbCommand.AbortCalib);
                return;
            }
            // Each state moves the window to the next target: first to position 2, second to 3,
            // third to 4. Any other value leaves the window as it is, and polling continues. On
            // finish the timer stops, the window closes and success is reported.
            switch ((errorType)ReadUsbState())
            {
                case errorType.first:
                    _curCalibrationWindow.SetShowPos(2);
                    break;
                case errorType.sencond:
                    _curCalibrationWindow.SetShowPos(3);
                    break;
                case errorType.third:
                    _curCalibrationWindow.SetShowPos(4);
                    break;
                case errorType.finish:
                    _curCalibrationTimer.Stop();
                    _curCalibrationWindow.Close();
                    MainWindow.Current.SetCommandState(errorType.finish);
                    break;
            }
        }
        #endregion

        #region 诊断
        public void ReadVersionCommand(VersionInfoGrid tVersionInfoGrid)
        {
            byte[] outBuf = new byte[64];
            // The request and reply are both 64 bytes. The reply reaches the grid only on finish.
            if (SendCommand(UsbCommand.readVersion, new byte[64], outBuf) == errorType.finish)
            {
                tVersionInfoGrid.SetVersionInfo(outBuf);
            }
            else
            {
                MainWindow.Current.SetCommandState(errorType.failed);
            }
        }

        /// <summary>
        /// A hex file that names its LED counts is burnt only into a frame with the same counts.
        /// </summary>
        public void BurnCommand(SoftWareUpdateGrid tSoftWareUpdateGrid)
        {
            _curSoftWareUpdateGrid = tSoftWareUpdateGrid;
            if (tSoftWareUpdateGrid.HaveVersion)
            {
                byte[] outBuf = new byte[64];
                SendCommand(UsbCommand.readVersion, new byte[64], outBuf);
                // The frame's counts are read high byte first from reply bytes 7–8 and 9–10. For
                // example, 0x01,0x40 gives 1*256+64 = 320. On a mismatch the grid's buttons are
                // re-enabled and nothing is burnt.
                if (outBuf[7] * 256 + outBuf[8] != tSoftWareUpdateGrid.XLedNumber
                    || outBuf[9] * 256 + outBuf[10] != tSoftWareUpdateGrid.YLedNumber)
                {
                    MainWindow.Current.SetCommandState(errorType.failed);
                    tSoftWareUpdateGrid.SetButtonState(true);
                    return;
                }
            }
            SendCommand(UsbCommand.burn);
            TimerControl.Current.StartTimer();
            TimerControl.Current.WaitingTimer_burn(10);
        }

        public void ContinueBurnCommand()
        {
            bool bResult = true;
            // Blocks are sent in order, each with a reply buffer of its own length. The first
            // result that is not finish ends the loop, and the remaining blocks are not sent.
            foreach (byte[] tArrByte in _curSoftWareUpdateGrid.ArrSendData)
            {
                if (SendCommand(UsbCommand.burn_next, tArrByte, new byte[tArrByte.Length]) != errorType.finish)
                {
                    bResult = false;
                    break;
                }
            }
            // The timer stops and the buttons are re-enabled on both outcomes.
            TimerControl.Current.StopTimer();
            MainWindow.Current.SetCommandState(bResult ? errorType.finish : errorType.failed);
            _curSoftWareUpdateGrid.SetButtonState(true);
        }

        public void JustScanCommand()
        {
            SendCommand(UsbCommand.justscan);
        }

        public void BadLedTestCommand()
        {
            SendCommand(UsbCommand.badledtest);
        }

        /// <summary>
        /// Opening the frame again ends its scan or test mode.
        /// </summary>
        public void QuitTestCommand()
        {
            // The open is sent only if the most recent command was scan or test; any command sent
            // after them changes _curUsbCommand, and the open is then skipped.
            if (_curUsbCommand == UsbCommand.justscan || _curUsbCommand == UsbCommand.badledtest)
            {
                SendCommand(UsbCommand.open);
            }
        }
        #endregion
    }
}
