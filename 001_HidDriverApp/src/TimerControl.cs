/*
 * Runs one shared 200 ms DispatcherTimer that animates a red waiting message with a growing row of
 * dots and drives three independent countdowns. StartTimer resets all state and starts ticking.
 * WaitTimer, ContinueTimer and WaitingTimer_burn each arm a countdown measured in ticks. On expiry
 * these reopen the USB connection, stop the timer and report a finished command, or continue
 * burning, respectively. Countdowns advance only on ticks, so nothing happens while the timer is
 * stopped.
 */
using System;
using System.Windows.Threading;

namespace Hid_Driver_App
{
    public class TimerControl
    {
        DispatcherTimer _curDispatcherTimer;
        int _curCount;
        static TimerControl _curTimerControl;

        private TimerControl()
        {
            _curDispatcherTimer = new DispatcherTimer();
            // 200 ms per tick, so a countdown of N ticks lasts about N/5 seconds.
            _curDispatcherTimer.Interval = new TimeSpan(0, 0, 0, 0, 200);
            _curDispatcherTimer.Tick += Timer_Tick;
        }

        public void Timer_Tick(object sender, EventArgs e)
        {
            // The text is rebuilt each tick: an optional prefix from the MainWindow language
            // section plus four spaces, then the WaitingString entry, then _curCount dots. The
            // first tick after StartTimer shows one dot, and the third shows three.
            string strContent = "";
            if (_curStrPox != "")
            {
                strContent = XmlOperate.GetButtonContent("MainWindow", _curStrPox) + "    ";
            }
            strContent += XmlOperate.GetButtonContent("MainWindow", "WaitingString");
            for (int i = 0; i < _curCount; i++)
            {
                strContent += ".";
            }
            _curCount++;
            BaseMethod.SetToolTipTextBlock(strContent);
            // The three checks run in this order on every tick; ContinueEnd stopping the timer
            // does not keep WaitingEnd_burn from running on the same tick.
            WaitingEnd();
            ContinueEnd();
            WaitingEnd_burn();
        }

        public static TimerControl Current
        {
            get
            {
                // Created lazily on first access; all callers share the one instance and its
                // timer.
                if (_curTimerControl == null)
                {
                    _curTimerControl = new TimerControl();
                }
                return _curTimerControl;
            }
        }

        string _curStrPox;
        public void StartTimer(string strPox = "")
        {
            // StartTimer disarms every countdown, so WaitTimer, ContinueTimer or WaitingTimer_burn
            // must be called after it to take effect.
            _bContinue = false;
            _curCount = 1;
            _iTimerPos = 1;

            _bContinue_wait = false;
            _iTimerPos_wait = 1;

            _curStrPox = strPox;

            _iTimerPos_burn = 1;
            _bWaiting_burn = false;
            _CountTimer_burn = 1;
            _curDispatcherTimer.Start();
        }

        public void StopTimer()
        {
            _curDispatcherTimer.Stop();
        }

        bool _bContinue_wait;
        int _iTimerPos_wait;
        int _CountTimer_wait;
        //异常后，等待重新连接
        public void WaitTimer(int iTimerCount)
        {
            _bContinue_wait = true;
            _iTimerPos_wait = 1;
            _CountTimer_wait = iTimerCount;
        }

        private void WaitingEnd()
        {
            if (_bContinue_wait)
            {
                _iTimerPos_wait++;
                // The position starts at 1 and rises before the test. With iTimerCount 5 the
                // reopen fires on the fifth tick (position 6), about one second later; a count of
                // 0 or 1 fires on the next tick.
                if (_iTimerPos_wait > _CountTimer_wait)
                {
                    UsbCommunication.Current.ReOpenUsbCommand();
                    _bContinue_wait = false;
                }
            }
        }

        bool _bContinue;
        int _iTimerPos;
        int _CountTimer;
        //延连续操作的时间
        public void ContinueTimer(int iTimerCount)
        {
            _iTimerPos = 1;
            _bContinue = true;
            _CountTimer = iTimerCount;
        }

        private void ContinueEnd()
        {
            if (_bContinue)
            {
                _iTimerPos++;
                if (_iTimerPos > _CountTimer)
                {
                    // The timer is stopped before the state is set to finish, which ends the dot
                    // animation and halts the other countdowns too.
                    StopTimer();
                    MainWindow.Current.SetCommandState(errorType.finish);
                }
            }
        }



        bool _bWaiting_burn;
        int _iTimerPos_burn;
        int _CountTimer_burn;
        //延迟时间操作
        public void WaitingTimer_burn(int iTimerCount)
        {
            _iTimerPos_burn = 1;
            _bWaiting_burn = true;
            _CountTimer_burn = iTimerCount;
        }

        private void WaitingEnd_burn()
        {
            if (_bWaiting_burn)
            {
                _iTimerPos_burn++;
                if (_iTimerPos_burn > _CountTimer_burn)
                {
                    UsbCommunication.Current.ContinueBurnCommand();
                    _bWaiting_burn = false;
                }
            }
        }
    }
}
