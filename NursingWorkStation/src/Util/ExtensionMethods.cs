/*
 * Extensions for WPF elements and strings. Refresh forces pending rendering to run, and Decrypt
 * turns a dot-separated list of integers into text that depends on the length of a server name.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using System.Text;

namespace NursingWorkStation.Util
{
    public static class ExtensionMethods
    {
        private static readonly Action EmptyDelegate = delegate () { };

        public static void Refresh(this UIElement uiElement)
        {
            // Invoke is synchronous, so queued work at Render priority or above finishes before
            // this call returns and the element is redrawn.
            uiElement.Dispatcher.Invoke(DispatcherPriority.Render, EmptyDelegate);
        }

        public static string Decrypt(this string value, string server)
        {
            int nServerLength = server.Length;

            string[] arryValue = value.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            StringBuilder sb = new StringBuilder();
            foreach (string s in arryValue)
            {
                // Each token must parse as an integer or Int32.Parse throws, and empty tokens are
                // dropped. The XOR uses the server name's length, so the same input gives
                // different text for names of different lengths.
                sb.Append((char)(Int32.Parse(s) ^ 3339 ^ nServerLength));
            }
            return sb.ToString();
        }
    }
}
