using System;
using System.Windows;
using System.Windows.Input;
using Raltavan.UI.Login.Keyboard.LogicalKeys;
using Raltavan.UI.Login.Keyboard.Controls;

namespace NursingWorkStation.Keyboard
{
    /// <summary>
    /// Interaction logic for DateKeyboardView.xaml
    /// </summary>
    public partial class DateKeyboardView
    {
        /// <summary>
        /// Set in OnLoad from the DataContext; the key handlers assume it is non-null, so no key
        /// can be handled before the window has loaded.
        /// </summary>
        DateKeyboardViewModel ViewModel;
        /// <summary>
        /// Working copy of the picked date. It is kept apart from the view model so a day that does
        /// not fit the month can be clamped before a DateTime is built.
        /// </summary>
        int m_Day, m_Month, m_Year;
        public DateKeyboardView()
        {
            // The static keyboards are built here. The day keyboard waits for OnLoad because its
            // layout depends on the year and month of the initial date.
            InitializeComponent();

            SetupYearKeyboard();
            SetupMonthKeyboard();
            SetupShowDayKeyboard();
            SetupSelectKeyboard();

            YearKeyboard.KeyPressedEvent += YearKeyPressedEvent;
            MonthKeyboard.KeyPressedEvent += MonthKeyPressedEvent;
            ShowDayKeyboard.KeyPressedEvent += ShowDayKeyPressedEvent;
            SelectKeyboard.KeyPressedEvent += SelectKeyPressedEvent;
        }

        /// <summary>
        /// Show or hide the day on the textbox
        /// </summary>
        /// <param name="sender">button</param>
        /// <param name="args">arguments</param>
        void ShowDayKeyPressedEvent(object sender, KeyPressedArgs args)
        {
            ViewModel.SwitchDayShow();
        }

        /// <summary>
        /// User OK or cancel
        /// </summary>
        /// <param name="sender">button</param>
        /// <param name="args">arguments</param>
        void SelectKeyPressedEvent(object sender, KeyPressedArgs args)
        {
            // Any key other than Cancel counts as acceptance. The select keyboard only defines
            // Cancel and Return.
            if (args.VirtualKeyCode == VirtualKeyCode.Cancel)
                ViewModel.Cancel();
            else
                ViewModel.Complete();
        }

        /// <summary>
        /// Set up the year in the textbox
        /// </summary>
        /// <param name="sender">button</param>
        /// <param name="args">arguments</param>
        void YearKeyPressedEvent(object sender, KeyPressedArgs args)
        {
            switch (args.VirtualKeyCode)
            {
                case VirtualKeyCode.Cancel:
                    ViewModel.Cancel();
                    break;
                case VirtualKeyCode.Return:
                    ViewModel.Complete();
                    break;
                default:
                    // Year keys carry the four-digit year as text, so the label parses straight to
                    // the year.
                    YearChanged(int.Parse(args.Key));
                    break;
            }
        }

        /// <summary>
        /// Set up the month in the textbox
        /// </summary>
        /// <param name="sender">button</param>
        /// <param name="args">arguments</param>
        void MonthKeyPressedEvent(object sender, KeyPressedArgs args)
        {
            switch (args.VirtualKeyCode)
            {
                case VirtualKeyCode.Cancel:
                    ViewModel.Cancel();
                    break;
                case VirtualKeyCode.Return:
                    ViewModel.Complete();
                    break;
                default:
                    // Month keys are labelled "01" to "12". int.Parse accepts the leading zero, so
                    // "02" gives 2.
                    MonthChanged(int.Parse(args.Key));
                    break;
            }
        }

        /// <summary>
        /// Set up the day in the textbox
        /// </summary>
        /// <param name="sender">button</param>
        /// <param name="args">arguments</param>
        void DayKeyPressedEvent(object sender, KeyPressedArgs args)
        {
            switch (args.VirtualKeyCode)
            {
                case VirtualKeyCode.Cancel:
                    ViewModel.Cancel();
                    break;
                case VirtualKeyCode.Return:
                    ViewModel.Complete();
                    break;
                // Blank padding cells on the day keyboard carry a Null key with an empty label.
                // They must be skipped here, because int.Parse("") would throw.
                case VirtualKeyCode.Null:
                    break;
                default:
                    DayChanged(int.Parse(args.Key));
                    break;
            }
        }

        /// <summary>
        /// Move window
        /// </summary>
        /// <param name="sender">Window</param>
        /// <param name="e">Arguments</param>
        void Move(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
                DragMove();
        }

        /// <summary>
        /// Set up when the window is loaded
        /// </summary>
        /// <param name="sender">Window</param>
        /// <param name="e">Arguments</param>
        private void OnLoad(object sender, RoutedEventArgs e)
        {
            // If the DataContext is not a DateKeyboardViewModel, this is null and the next line
            // throws.
            ViewModel = DataContext as DateKeyboardViewModel;

            m_Year = ViewModel.InitialDate.Year;
            m_Month = ViewModel.InitialDate.Month;
            m_Day = ViewModel.InitialDate.Day;

            // Needs m_Year and m_Month set first, because the number of live day keys comes from
            // DaysInMonth of that month.
            SetupDayKeyboard();

            // Subscribed once here and re-subscribed around every rebuild in MonthChanged, so
            // exactly one handler is attached at a time.
            DayKeyboard.KeyPressedEvent += DayKeyPressedEvent;

            // Runs while ShowDay is still true (its constructor default), so the initial day is
            // kept, clamped if needed.
            ResetDate();
            // ShowDay starts true, so this toggle opens the picker with the day hidden. The text
            // then shows the month's last day.
            ViewModel.SwitchDayShow();

            // Must come after layout so ActualWidth and ActualHeight are known. Centring uses the
            // work area, which excludes the taskbar.
            PositionWindow();
        }

        /// <summary>
        /// Position window in center screen
        /// </summary>
        void PositionWindow()
        {
            Left = (SystemParameters.WorkArea.Width - ActualWidth) / 2;
            Top = (SystemParameters.WorkArea.Height - ActualHeight) / 2;
        }

        /// <summary>
        /// Year in the textbox has changed
        /// </summary>
        /// <param name="year">new year</param>
        void YearChanged(int year)
        {
            // Only February changes length with the year, for example 28 days in 2023 and 29 in
            // 2024. Only then is the day keyboard rebuilt.
            m_Year = year;
            if (m_Month == 2)
                MonthChanged(2);
            ResetDate();
        }

        /// <summary>
        /// Month in the textbox has changed
        /// </summary>
        /// <param name="month">new month</param>
        void MonthChanged(int month)
        {
            m_Month = month;
            // Detach before rebuilding and reattach after, so the handler is never attached twice
            // and one tap never fires twice.
            DayKeyboard.KeyPressedEvent -= DayKeyPressedEvent;
            SetupDayKeyboard();
            DayKeyboard.KeyPressedEvent += DayKeyPressedEvent;
            ResetDate();
        }

        /// <summary>
        /// Day in the textbox has changed
        /// </summary>
        /// <param name="day">new day</param>
        void DayChanged(int day)
        {
            m_Day = day;
            ResetDate();
        }

        /// <summary>
        /// Reset new date
        /// </summary>
        void ResetDate()
        {
            // Visibility follows ShowDay through the binding converter. While the day is shown,
            // the chosen day is kept but clamped: day 31 in April becomes 30.
            if (DayKeyboard.Visibility == Visibility.Visible) {
                if (m_Day > DateTime.DaysInMonth(m_Year, m_Month))
                    m_Day = DateTime.DaysInMonth(m_Year, m_Month);
            }
            else
                m_Day = DateTime.DaysInMonth(m_Year, m_Month);

            // After the clamp above, m_Day is always between 1 and DaysInMonth, so this
            // constructor cannot throw.
            ViewModel.SetDate(new DateTime(m_Year, m_Month, m_Day));
        }

        /// <summary>
        /// Set up the year keyboard
        /// </summary>
        void SetupYearKeyboard()
        {
            int Row = 0, Column = 0;
            // The window runs from two years back to eight ahead, 11 years in all. In 2025 that is
            // 2023 to 2033.
            int StartYear = DateTime.Now.Year - 2, EndYear = DateTime.Now.Year + 8;
            for (var i = StartYear; i <= EndYear; i++) {
                var key = new OnScreenKey(){ GridRow = Row, GridColumn = Column, Key = new VirtualKey(VirtualKeyCode.Character, i.ToString()) };
                YearKeyboard.Keys.Add(key);
                Column++;
                // Four keys per row. The 11 years fill rows 0 to 2, and the last row holds three.
                if (Column <= 3) continue;
                Column = 0;
                Row++;
            }
        }

        /// <summary>
        /// Set up the month keyboard
        /// </summary>
        void SetupMonthKeyboard()
        {
            int Row = 0, Column = 0;
            for (var i = 1; i < 13; i++)
            {
                // "D2" pads to two digits so all month keys are the same width: 1 becomes "01".
                var key = new OnScreenKey() { GridRow = Row, GridColumn = Column, Key = new VirtualKey(VirtualKeyCode.Character, i.ToString("D2")) };
                MonthKeyboard.Keys.Add(key);
                Column++;
                // Four keys per row, so the 12 months form exactly three rows.
                if (Column <= 3) continue;
                Column = 0;
                Row++;
            }
        }

        /// <summary>
        /// Set up the day keyboard
        /// </summary>
        void SetupDayKeyboard()
        {
            int Row = 0, Column = 0;
            // Cleared first because this runs again on each month change. Without it, keys would
            // pile up.
            DayKeyboard.Keys.Clear();
            int DaysInMonth = DateTime.DaysInMonth(m_Year, m_Month);
            // All 31 cells are always laid out so the grid keeps the same shape. For February 2023
            // (28 days), cells 29 to 31 are blank.
            for (var i = 1; i < 32; i++ )
            {
                // Cells past the month's end get a Null key with hover animation off.
                // DayKeyPressedEvent ignores them.
                if (i > DaysInMonth)
                    DayKeyboard.Keys.Add(new OnScreenKey(){ GridRow = Row, GridColumn = Column, Key = new VirtualKey(VirtualKeyCode.Null, ""), IsMouseOverAnimationEnabled = false});
                else
                    DayKeyboard.Keys.Add(new OnScreenKey() { GridRow = Row, GridColumn = Column, Key = new VirtualKey(VirtualKeyCode.Character, i.ToString("D2")) });
                Column++;
                // Ten keys per row, so 31 cells fill rows 0 to 2 and leave one cell in row 3.
                if (Column <= 9) continue;
                Column = 0;
                Row++;
            }
        }

        /// <summary>
        /// Set up the show day keyboard
        /// </summary>
        void SetupShowDayKeyboard()
        {
            // The label is a Character key, but its handler ignores the key and only toggles the
            // day display.
            ShowDayKeyboard.Keys.Add(new OnScreenKey
            {
                GridRow = 0,
                GridColumn = 0,
                Key = new VirtualKey(VirtualKeyCode.Character, Properties.Resources.Show_Day)
            });
        }

        /// <summary>
        /// Set up the select keyboard
        /// </summary>
        void SetupSelectKeyboard()
        {
            SelectKeyboard.Keys.Add(new OnScreenKey()
            {
                GridRow = 0, GridColumn = 0, Key = new VirtualKey(VirtualKeyCode.Cancel, Properties.Resources.Cancel)
            });
            SelectKeyboard.Keys.Add(new OnScreenKey()
            {
                GridRow = 0, GridColumn = 1, Key = new VirtualKey(VirtualKeyCode.Return, Properties.Resources.Enter)
            });
        }
    }
}
