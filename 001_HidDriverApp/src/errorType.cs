/*
 * Numbers result and error states, with finish as zero and reset as seven.
 */
namespace Hid_Driver_App
{
    public enum errorType
    {
        finish = 0,
        failed = 1,
        notfound = 2,
        first = 3,
        sencond = 4,
        third = 5,
        readVer = 6,
        reset = 7
    }
}
