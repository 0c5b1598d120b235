using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Threading;
using System.Collections.ObjectModel;
using Raltavan.UI.Login.Keyboard.LogicalKeys;

namespace Raltavan.UI.Login.Keyboard.Controls
{
    /// <summary>
    /// Touch keyboard that offers the 48 half-hour times of a day as keys, plus an Enter key, and
    /// forwards each press to the host.
    /// </summary>
    public class OnScreenTimeKeyboard : Grid
    {

        #region KeyPressedArgs

        public delegate void KeyPressedEventHandler(object sender, KeyPressedArgs args);

        /// <summary>
        /// Occurs when a key is pressed
        /// </summary>
        public event KeyPressedEventHandler KeyPressedEvent;

        private void RaiseKeyPressed(KeyPressedArgs e)
        {
            if (KeyPressedEvent != null)
                KeyPressedEvent(this, e);
        }

        #endregion

        #region Animations Dependency Property

        /// <summary>
        /// Indicates whether animations are enabled for the keys.
        /// </summary>
        /// <returns></returns>
        public bool AreAnimationsEnabled
        {
            get { return (bool)GetValue(AreAnimationsEnabledProperty); }
            set { SetValue(AreAnimationsEnabledProperty, value); }
        }

        /// <summary>
        /// Set the Animations dependency property to the desired value.
        /// </summary>
        public static readonly DependencyProperty AreAnimationsEnabledProperty =
            DependencyProperty.Register(
                "AreAnimationsEnabled", typeof(bool), typeof(OnScreenTimeKeyboard),
                new UIPropertyMetadata(true, OnAreAnimationsEnabledPropertyChanged));

        private static void OnAreAnimationsEnabledPropertyChanged(
            DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            OnScreenTimeKeyboard sender = (OnScreenTimeKeyboard)d;
            sender.m_AllOnScreenKeys.ToList().ForEach(key => key.AreAnimationsEnabled = (bool)e.NewValue);
        }

        #endregion

        #region Member Variables
        /// <summary>
        /// All logical keys of the on-screen keys
        /// </summary>
        private List<ILogicalKey> m_AllLogicalKeys;

        /// <summary>
        /// All on-screen keys that will be added to the keyboard.
        /// </summary>
        private List<OnScreenKey> m_AllOnScreenKeys;

        /// <summary>
        /// A list of sections of On-screen keys that all make up this keyboard.
        /// In most cases there will be just 1 section added to this list.
        /// </summary>
        private ObservableCollection<OnScreenKeyboardSection> m_Sections;

        #endregion

        #region Initialisation

        public override void BeginInit()
        {
            // Force on-screen keys to receive focus 
            // (so that keyboard navigation works)
            SetValue(FocusManager.IsFocusScopeProperty, true);

            m_AllLogicalKeys = new List<ILogicalKey>();
            m_AllOnScreenKeys = new List<OnScreenKey>();
            m_Sections = new ObservableCollection<OnScreenKeyboardSection>();

            var section1 = new OnScreenKeyboardSection();
            var timeKeys = new ObservableCollection<OnScreenKey>();

            // Starting at 12 makes the first key read "12:00 AM". Hours carry no leading zero,
            // e.g. "9:30 PM".
            var hour = 12;
            var minutes = "";


            string meridianValue = "AM";

            //*********************
            //Loop to generate keys
            //*********************
            for (int i = 0; i < 8; ++i)
            {
                // Each row of six keys spans three hours, so the rows start at 12, 3, 6, 9, 12, 3,
                // 6, 9. The second 12 is row 4, which switches to PM for good and begins "12:00
                // PM". Row 7 then ends at "11:30 PM". This works only while 12 lands on a row
                // start, i.e. while the hours per row divide 12.
                if (hour == 12)
                    if (i > 1)
                        meridianValue = "PM";

                for (int j = 0; j < 6; j++)
                {
                    // Even columns are on the hour and odd columns on the half hour.
                    minutes = j % 2 == 0 ? "00" : "30";

                    timeKeys.Add(new OnScreenKey
                        {
                            GridRow = i,
                            GridColumn = j,
                            Key = new VirtualKey(VirtualKeyCode.Character, hour.ToString() + ":" + minutes + " " + meridianValue)
                        });

                    // The hour advances only after a :30 key, and 12 wraps to 1.
                    if (String.Compare(minutes, "30") == 0)
                        hour = hour == 12 ? 1 : hour + 1;
                }
            }

            // Enter sits alone on its own row below the eight time rows.
            timeKeys.Add(
             new OnScreenKey
             {
                 GridRow = 8,
                 Key = new VirtualKey(VirtualKeyCode.Return, "Enter")
             });

            ObservableCollection<OnScreenKey> keys = new ObservableCollection<OnScreenKey>(timeKeys);



            section1.Keys = keys;
            section1.SetValue(Grid.ColumnProperty, 0);
            m_Sections.Add(section1);

            //make the column at 3 * star
            ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(3, GridUnitType.Star) });
            Children.Add(section1);

            //Add all logical keys
            m_AllLogicalKeys.AddRange(from x in keys select x.Key);

            //Add all OnScreenKeys
            m_AllOnScreenKeys.AddRange(section1.Keys);


            //Add the Keypressed event handler to all items in the collection
            m_AllOnScreenKeys.ForEach(x => x.OnScreenKeyPress += OnScreenKeyPress);

            //Set Primary Font
            var primaryFont = TryFindResource("Font") as FontFamily;
            if (primaryFont != null)
                m_AllOnScreenKeys.ForEach(x => x.FontName = primaryFont);

            /*Load Wingdings for cursor keys*/
            m_AllOnScreenKeys.Where(onScreenKey => onScreenKey.Key is CursorKey).ToList().ForEach(x => x.FontName = new FontFamily("Wingdings"));

            base.BeginInit();
        }

        #endregion


        /// <summary>
        /// This keyboard has no modifier keys, so a press is only forwarded. The host receives the
        /// whole time label as DisplayName.
        /// </summary>
        private void OnScreenKeyPress(DependencyObject sender, OnScreenKeyEventArgs e)
        {
            RaiseKeyPressed(new KeyPressedArgs(e.OnScreenKey.Key.DisplayName, e.OnScreenKey.Key.VKeyCode));
        }
    }
}
