/*
 * Stand-in for the touch frame and its driver library WavaTest.dll, so that Hid Driver App runs
 * with no frame attached. It plays one frame of 2 X and 2 Y boards of 64 LEDs each, answers every
 * UsbCommand as ../shared/DEVICE.md lays it out, and makes its scan values up with rand().
 *
 * Build: x86_64-w64-mingw32-gcc -shared -O2 -o stubs/WavaTest/WavaTest.dll stubs/WavaTest/WavaTest.c -Wl,--kill-at
 */
#include <windows.h>
#include <stdlib.h>
#include <string.h>

/* UsbCommand */
#define CMD_OPEN 0x00
#define CMD_REOPEN 0x01
#define CMD_CALIBRATION 0x02
#define CMD_ABORTCALIB 0x03
#define CMD_READVERSION 0x04
#define CMD_RESET 0x05
#define CMD_CHANGEDOT 0x06
#define CMD_TOUCHDEEP 0x0E
#define CMD_BURN 0x0F
#define CMD_BURN_NEXT 0x10
#define CMD_JUSTSCAN 0x11
#define CMD_BADLEDTEST 0x12

/* errorType */
#define ERR_FINISH 0
#define ERR_FAILED 1
#define ERR_NOTFOUND 2
#define ERR_FIRST 3

#define REPORT_SIZE 64
#define X_BOARDS 2
#define Y_BOARDS 2
#define BOARD_LEDS 64
#define MAX_VALUE 2896
#define VALUES_PER_REPORT 30
#define WM_FRAME_REPORT 0x00FF
#define REPORT_TIMER 0x5754
#define CALIB_STEP_MS 2000

static HWND s_hWnd;
static int s_bOpen;
static int s_bLoader;
static int s_iMode;          /* 0, CMD_JUSTSCAN or CMD_BADLEDTEST */
static int s_bCalibrating;
static int s_iCalibReported; /* targets reported since calibration began */
static DWORD s_dwCalibStart;

static void SendReport(BYTE *pReport)
{
    SendMessage(s_hWnd, WM_FRAME_REPORT, (WPARAM)pReport, (LPARAM)REPORT_SIZE);
}

static int ScanValue(void)
{
    /* Mostly above the 35% line, one in twenty under 25%. */
    if (rand() % 20 == 0)
    {
        return rand() % (MAX_VALUE / 4);
    }
    return MAX_VALUE * 35 / 100 + rand() % (MAX_VALUE - MAX_VALUE * 35 / 100 + 1);
}

/* Value k sits at bytes 3-4 for k < 2 and at 2k+4, 2k+5 from k = 2 on, low byte first. */
static void SendBoard(BYTE bAxis, int iBoard)
{
    BYTE report[REPORT_SIZE];
    int iSent = 0;

    memset(report, 0, sizeof(report));
    report[1] = 0xFF;
    report[2] = bAxis;
    report[3] = X_BOARDS;
    report[4] = Y_BOARDS;
    report[5] = (BYTE)iBoard;
    report[8] = BOARD_LEDS;
    SendReport(report);

    while (iSent < BOARD_LEDS)
    {
        int n = BOARD_LEDS - iSent < VALUES_PER_REPORT ? BOARD_LEDS - iSent : VALUES_PER_REPORT;
        int k;
        memset(report, 0, sizeof(report));
        report[1] = 0xBB;
        report[2] = (BYTE)n;
        for (k = 0; k < n; k++)
        {
            int iValue = ScanValue();
            int iPos = k < 2 ? k * 2 + 3 : k * 2 + 4;
            report[iPos] = (BYTE)(iValue & 0xFF);
            report[iPos + 1] = (BYTE)(iValue >> 8);
        }
        SendReport(report);
        iSent += n;
    }
}

/* Entry 0 at bytes 4, 5, 6; entry i >= 1 at 5+3i, 6+3i, 7+3i: LED number low, high, gray value. */
static void SendBadLeds(void)
{
    BYTE report[REPORT_SIZE];
    int n = 1 + rand() % 3;
    int i;

    memset(report, 0, sizeof(report));
    report[2] = rand() % 2 ? 0xAA : 0xBB;
    report[3] = (BYTE)n;
    for (i = 0; i < n; i++)
    {
        int iLed = rand() % ((report[2] == 0xAA ? X_BOARDS : Y_BOARDS) * BOARD_LEDS);
        int iPos = i == 0 ? 4 : 5 + 3 * i;
        report[iPos] = (BYTE)(iLed & 0xFF);
        report[iPos + 1] = (BYTE)(iLed >> 8);
        report[iPos + 2] = (BYTE)(rand() % 64);
    }
    SendReport(report);
}

static void CALLBACK ReportTimer(HWND hWnd, UINT uMsg, UINT_PTR idEvent, DWORD dwTime)
{
    int i;
    if (s_iMode == CMD_JUSTSCAN)
    {
        for (i = 0; i < X_BOARDS; i++)
        {
            SendBoard(0xA0, i);
        }
        for (i = 0; i < Y_BOARDS; i++)
        {
            SendBoard(0xB0, i);
        }
    }
    else if (s_iMode == CMD_BADLEDTEST)
    {
        SendBadLeds();
    }
}

/* Back to normal touch mode: no scan, test, calibration or loader. */
static void EndModes(void)
{
    if (s_iMode != 0 && s_hWnd != NULL)
    {
        KillTimer(s_hWnd, REPORT_TIMER);
    }
    s_iMode = 0;
    s_bCalibrating = 0;
    s_bLoader = 0;
}

static void VersionReply(BYTE *outBuf)
{
    outBuf[5] = 2;                                 /* CPU code */
    outBuf[6] = 0;                                 /* hardware code */
    outBuf[7] = (X_BOARDS * BOARD_LEDS) >> 8;      /* X LED sum, high byte first */
    outBuf[8] = (X_BOARDS * BOARD_LEDS) & 0xFF;
    outBuf[9] = (Y_BOARDS * BOARD_LEDS) >> 8;
    outBuf[10] = (Y_BOARDS * BOARD_LEDS) & 0xFF;
    outBuf[13] = 0x1A;                             /* firmware */
    outBuf[14] = 0x20;                             /* 2013-05-01, the new layout */
    outBuf[15] = 0x13;
    outBuf[16] = 0x05;
    outBuf[17] = 0x01;
    outBuf[18] = X_BOARDS * BOARD_LEDS - 1;        /* X end */
    outBuf[19] = Y_BOARDS * BOARD_LEDS - 1;        /* Y end */
}

__declspec(dllexport) void __stdcall InitTouchEvent(HWND hWnd)
{
    s_hWnd = hWnd;
}

__declspec(dllexport) int __stdcall SendUsbCommand(int iCommand, unsigned char *inBuf, unsigned char *outBuf, int iLength)
{
    if (iCommand == CMD_OPEN || iCommand == CMD_REOPEN)
    {
        if (!s_bOpen)
        {
            srand(GetTickCount());
        }
        EndModes();
        s_bOpen = 1;
        return ERR_FINISH;
    }
    if (!s_bOpen)
    {
        return ERR_NOTFOUND;
    }

    if (iCommand >= CMD_CHANGEDOT && iCommand <= CMD_TOUCHDEEP)
    {
        if (iLength < 4)
        {
            return ERR_FAILED;
        }
        memset(outBuf, 0, iLength);
        outBuf[0] = 0x10;
        outBuf[1] = inBuf[1];
        outBuf[2] = 0xFF;
        outBuf[3] = 0xFF;
        return ERR_FINISH;
    }

    switch (iCommand)
    {
    case CMD_RESET:
        EndModes();
        return ERR_FINISH;
    case CMD_CALIBRATION:
        s_bCalibrating = 1;
        s_iCalibReported = 0;
        s_dwCalibStart = GetTickCount();
        return ERR_FINISH;
    case CMD_ABORTCALIB:
        s_bCalibrating = 0;
        return ERR_FINISH;
    case CMD_READVERSION:
        if (iLength < 24)
        {
            return ERR_FAILED;
        }
        memset(outBuf, 0, iLength);
        VersionReply(outBuf);
        return ERR_FINISH;
    case CMD_BURN:
        EndModes();
        s_bLoader = 1;
        return ERR_FINISH;
    case CMD_BURN_NEXT:
        return s_bLoader ? ERR_FINISH : ERR_FAILED;
    case CMD_JUSTSCAN:
    case CMD_BADLEDTEST:
        if (s_hWnd == NULL)
        {
            return ERR_FAILED;
        }
        EndModes();
        s_iMode = iCommand;
        SetTimer(s_hWnd, REPORT_TIMER, 300, ReportTimer);
        return ERR_FINISH;
    }
    return ERR_FAILED;
}

/* first, sencond, third and finish, one every two seconds after calibration began. */
__declspec(dllexport) int __stdcall ReadUsbState(void)
{
    if (!s_bCalibrating || GetTickCount() - s_dwCalibStart < (DWORD)(s_iCalibReported + 1) * CALIB_STEP_MS)
    {
        return ERR_FAILED;
    }
    s_iCalibReported++;
    if (s_iCalibReported == 4)
    {
        s_bCalibrating = 0;
        return ERR_FINISH;
    }
    return ERR_FIRST + s_iCalibReported - 1;
}
