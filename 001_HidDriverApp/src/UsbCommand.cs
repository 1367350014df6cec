/*
 * Gives each USB command a consecutive byte code, from open at 0x00 to badledtest at 0x12, so a
 * command casts directly to its number.
 */
namespace Hid_Driver_App
{
    public enum UsbCommand
    {
        open = 0x00,
        reopen = 0x01,
        calibration = 0x02,
        AbortCalib = 0x03,
        readVersion = 0x04,
        reset = 0x05,
        ChangeDot = 0x06,
        SmoothMode = 0x07,
        SpeedMode = 0x08,
        RecoveryFactory = 0x09,
        LedInit = 0x0A,
        Touch_BoardInit = 0x0B,
        AutoAD = 0x0C,
        EdgeProcess = 0x0D,
        TouchDeep = 0x0E,
        burn = 0x0F,
        burn_next = 0x10,
        justscan = 0x11,
        badledtest = 0x12
    }
}
