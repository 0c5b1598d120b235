/*
 * Backs the date keyboard dialog, holding the date text it shows and the text it hands back. The
 * constructor formats the starting date with the given format string and keeps that as the
 * original text, and SetDate later rewrites Text as the user picks values. Complete checks Text
 * with the optional validator and closes the dialog as accepted, while Cancel restores the
 * original text and closes it as cancelled. The caller reads EnteredText afterwards.
 */
using Caliburn.Micro;
using NursingWorkStation.Util;
using System;
using System.Windows;
using System.Windows.Input;
using Raltavan.UI.Login.Keyboard;

namespace NursingWorkStation.Keyboard
{
    public class DateKeyboardViewModel : Screen, IKeyboard
    {
        public UIObservable<string> WindowTitle { get; set; }
        public UIObservable<string> Text { get; set; }
        public UIObservable<string> Watermark { get; set; }
        public UIObservable<int> MaximumLength { get; set; }
        public UIObservable<bool> ShowDay { get; set; }
        public DateTime InitialDate { get; set; }
        public string EnteredText { get; set; }

        public string resxKeyboardInput => Properties.Resources.Keyboard_Input;
        public string resxMonth => Properties.Resources.Month;
        public string resxYear => Properties.Resources.Year;
        public string resxDay => Properties.Resources.Day;

        private readonly string m_OriginalText;
        private readonly Func<string, KeyboardValidationResult> m_Validator;
        private readonly string m_dateFormatter;
        public DateKeyboardViewModel(string title, DateTime currentValue, string watermark, string dateFormat, Func<string, KeyboardValidationResult> validator)
        {
            // A blank or whitespace title falls back to the resource title, which also becomes
            // DisplayName.
            if (string.IsNullOrWhiteSpace(title))
            {
                title = Properties.Resources.Selectdate;
            }

            WindowTitle = new UIObservable<string>(title);
            Watermark = new UIObservable<string>(watermark);

            // Formatted once here, and Cancel hands this exact text back.
            m_OriginalText = currentValue.ToString(dateFormat);

            Text = new UIObservable<string>(m_OriginalText);
            m_Validator = validator;

            DisplayName = title;
            m_dateFormatter = dateFormat;
            InitialDate = currentValue;

            // Starts true, and the view's load handler flips it after its first SetDate.
            ShowDay = new UIObservable<bool>(true);
        }

        /// <summary>
        /// The user has entered the text
        /// </summary>
        public void Complete()
        {
            if (m_Validator != null)
            {
                var validationResult = m_Validator(Text.Value);

                // An invalid result shows its message and returns, leaving the dialog open and
                // EnteredText unchanged.
                if (validationResult.IsValid == false)
                {
                    MsgBox.Show(validationResult.Message, Properties.Resources.InvalidData, MessageBoxButton.OK);
                    return;
                }
            }

            EnteredText = Text.Value;
            TryClose(true);
        }

        /// <summary>
        /// The user has cancelled the entry
        /// </summary>
        public void Cancel()
        {
            EnteredText = m_OriginalText;
            TryClose(false);
        }

        /// <summary>
        /// Set up the current date
        /// </summary>
        /// <param name="dateTime">current date</param>
        public void SetDate(DateTime dateTime)
        {
            if (ShowDay.Value)
                Text.Value = dateTime.ToString(m_dateFormatter).Replace("-", "/");
            else
            {
                // With the day hidden, the day is forced to the month's last, so 10 Feb 2024
                // becomes 29 Feb 2024 and the format "yyyy-MM-dd" yields "2024/02/29".
                var tempTime = new DateTime(dateTime.Year, dateTime.Month, DateTime.DaysInMonth(dateTime.Year, dateTime.Month));
                Text.Value = tempTime.ToString(m_dateFormatter).Replace("-", "/");
            }
        }

        /// <summary>
        /// Switch showing the day on the textbox
        /// </summary>
        public void SwitchDayShow()
        {
            ShowDay.Value = !ShowDay.Value;
        }

        
    }
}
