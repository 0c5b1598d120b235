/*
 * Hosts a LoginControl built from the same options and passes the host's OK and cancel callbacks
 * through to it. Once loaded, it strips the window's system menu and records its height as a
 * baseline. When an error appears or clears, the control reports the error area's height, and the
 * window sets its height to the baseline plus that amount.
 */
namespace Raltavan.UI.Login
{
    using System.Runtime.InteropServices;
    using System.Windows;

    using Raltavan.UI.Login.Keyboard;

    public partial class LoginWindow
    {
        /// <summary>
        /// Win32 index for the window style word and the style bit that gives a window its system
        /// menu and caption buttons.
        /// </summary>
        private const int GWL_STYLE = -16;
        private const int WS_SYSMENU = 0x80000;
        private bool m_ShouldResize;
        /// <summary>
        /// Captured in OnLoaded; until then it is zero.
        /// </summary>
        private double m_DefaultHeight;

        public string UserId
        {
            get
            {
                return this.LoginControl.UserId.Text;
            }
        }

        public string Password
        {
            get
            {
                return this.LoginControl.Password.Password;
            }
        }

        public LoginWindow(LoginFormOptions loginFormOptions)
        {
            this.InitializeComponent();
            this.LoginControl = new LoginControl(loginFormOptions);
            this.Login.Content = this.LoginControl;
            this.Loaded += this.OnLoaded;
            // This is wired after the control is built; the control's constructor never calls
            // ResizeCallback.
            this.LoginControl.ResizeCallback = this.ResizeCallback;
        }

        /// <summary>
        /// Relies on OnLoaded having recorded the baseline first. For example, a default height of
        /// 300 with a 40-pixel error area gives 340.
        /// </summary>
        private void ResizeCallback(int errorHeight)
        {
            this.Height = this.m_DefaultHeight + errorHeight;
        }

        [DllImport("user32.dll", SetLastError = true)]
        private static extern int GetWindowLong(System.IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(System.IntPtr hWnd, int nIndex, int dwNewLong);

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            System.IntPtr hWnd = new System.Windows.Interop.WindowInteropHelper(this).Handle;
            // Reads the current style, clears only the system-menu bit and writes it back, which
            // removes the close button; it needs a window handle, so it cannot run in the
            // constructor.
            SetWindowLong(hWnd, GWL_STYLE, GetWindowLong(hWnd, GWL_STYLE) & (~WS_SYSMENU));
            this.Loaded -= this.OnLoaded;
            // The baseline is taken once, on load, before any error can add height.
            this.m_DefaultHeight = this.Height;
        }

        public void SetOkCallback(System.Action callback)
        {
            this.LoginControl.OkCallback = callback;
        }

        public void SetCancelCallback(System.Action callback)
        {
            this.LoginControl.CancelCallback = callback;
        }

        public LoginControl LoginControl { get; set; }

        /// <summary>
        /// Delegates to the control, which already reports the resize through ResizeCallback.
        /// </summary>
        public void SetError(string error, LoginFormCursor loginFormCursor)
        {
            this.LoginControl.SetError(error, loginFormCursor);
            this.m_ShouldResize = true;
        }
    }
}
