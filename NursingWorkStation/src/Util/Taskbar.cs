using System;
using System.Runtime.InteropServices;

namespace NursingWorkStation.Util
{
    /// <summary>
    /// Hides and shows the Windows taskbar (and the Start button window) for kiosk mode.
    /// </summary>
    public class Taskbar
    {
        private const int SW_HIDE = 0;
        private const int SW_SHOW = 5;

        [DllImport("user32.dll")]
        private static extern IntPtr FindWindow(string className, string windowText);

        [DllImport("user32.dll")]
        private static extern bool ShowWindow(IntPtr hWnd, int command);

        public void Hide()
        {
            SetVisibility(SW_HIDE);
        }

        public void Show()
        {
            SetVisibility(SW_SHOW);
        }

        private static void SetVisibility(int command)
        {
            IntPtr taskbar = FindWindow("Shell_TrayWnd", null);
            if (taskbar != IntPtr.Zero)
                ShowWindow(taskbar, command);

            // The Start button is a separate top-level window on some Windows versions.
            IntPtr startButton = FindWindow("Button", "Start");
            if (startButton != IntPtr.Zero)
                ShowWindow(startButton, command);
        }
    }
}
