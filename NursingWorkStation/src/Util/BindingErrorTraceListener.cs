using System.Diagnostics;
using System.Text;


namespace NursingWorkStation.Util
{
    /// <summary>
    /// Provides data binding error reporting.
    /// http://msdn.microsoft.com/en-us/library/ms743695.aspx
    /// </summary>
    public class BindingErrorTraceListener : DefaultTraceListener
    {
        /// <summary>
        /// One shared listener; SetTrace registers it with the data binding source at most once.
        /// </summary>
        private static BindingErrorTraceListener Listener;

        /// <summary>
        /// Holds text from Write calls until the next WriteLine completes the message.
        /// </summary>
        private readonly StringBuilder m_Message = new StringBuilder();

        private BindingErrorTraceListener()
        {
        }

        /// <summary>
        /// Redirects all binding errors to this trace listener.
        /// http://msdn.microsoft.com/en-us/library/ms743695.aspx
        /// </summary>
        public static void SetTrace()
        {
            SetTrace(SourceLevels.Error, TraceOptions.None);
        }

        /// <summary>
        /// Redirects all binding errors to this trace listener.
        /// http://msdn.microsoft.com/en-us/library/ms743695.aspx
        /// </summary>
        /// <param name="level">The source level.</param>
        /// <param name="options">The trace options.</param>
        public static void SetTrace(SourceLevels level, TraceOptions options)
        {
            // Repeated calls only change options and level, never adding a second listener.
            if (Listener == null)
            {
                // Create and register a new listener.
                Listener = new BindingErrorTraceListener();
                System.Diagnostics.PresentationTraceSources.DataBindingSource.Listeners.Add(
                    Listener);
            }
            // Set the options.
            Listener.TraceOutputOptions = options;
            // Set the level at which tracing is enabled.
            System.Diagnostics.PresentationTraceSources.DataBindingSource.Switch.Level = level;
        }

        /// <summary>
        /// Stops redirecting binding errors to this trace listener.
        /// Does nothing if <see cref="SetTrace()"/> was not called first.
        /// </summary>
        public static void CloseTrace()
        {
            // Returns at once when no listener is registered.
            if (Listener == null) return;

            // Removes the trace listener and clears the listener field.
            Listener.Flush();
            Listener.Close();
            System.Diagnostics.PresentationTraceSources.DataBindingSource.Listeners.Remove(
                Listener);
            // Cleared so a later SetTrace creates and registers a fresh listener.
            Listener = null;
        }

        /// <summary>
        /// Called when data binding outputs a message.
        /// </summary>
        /// <param name="message">The message from data binding.</param>
        public override void Write(string message)
        {
            m_Message.Append(message);
        }

        /// <summary>
        /// Called when data binding outputs a message followed by a line terminator.
        /// </summary>
        /// <param name="message">The message from data binding.</param>
        public override void WriteLine(string message)
        {
            m_Message.Append(message);
            // It seems that sometimes data binding calls Write() and WriteLine()
            // for one error message. This line prevents reporting such messages twice.
            m_Message.Length = 0;
        }
    }
}
