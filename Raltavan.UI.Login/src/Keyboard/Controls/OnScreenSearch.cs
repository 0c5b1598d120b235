/*
 * Builds and hosts an on-screen search keyboard: a fixed grid of digit, letter, Backspace, Clear,
 * Enter and Space keys placed in one keyboard section. BeginInit creates the keys, fills the lists
 * of logical, on-screen and modifier keys from that one collection, subscribes to every key's
 * press event, applies fonts and then synchronises modifier state. Each key press is forwarded to
 * KeyPressedEvent as the key's display name and virtual key code, after which instantaneous
 * modifier keys resynchronise. The AreAnimationsEnabled property pushes its value down to every
 * on-screen key, so its change handler relies on BeginInit having already filled
 * m_AllOnScreenKeys.
 */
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
    /// A Grid that lays out its keys through a single OnScreenKeyboardSection child, and whose key
    /// lists are only built when BeginInit runs.
    /// </summary>
    public class OnScreenSearch : Grid
    {

        #region KeyPressedArgs

        /// <summary>
        /// Handlers get this control as sender and a KeyPressedArgs that carries the pressed key's
        /// display name and virtual key code.
        /// </summary>
        public delegate void KeyPressedEventHandler(object sender, KeyPressedArgs args);

        /// <summary>
        /// Occurs when a key is pressed
        /// </summary>
        public event KeyPressedEventHandler KeyPressedEvent;

        /// <summary>
        /// Fires KeyPressedEvent for the subscribers of this control; OnScreenKeyPress is its only
        /// caller.
        /// </summary>
        private void RaiseKeyPressed(KeyPressedArgs e)
        {
            // With no subscribers the event field is null, so the null check avoids a
            // NullReferenceException when no one listens.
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
            // Reads the registered value, which defaults to true per the metadata below.
            get { return (bool)GetValue(AreAnimationsEnabledProperty); }
            // Going through SetValue is what triggers OnAreAnimationsEnabledPropertyChanged, which
            // copies the new value onto every key.
            set { SetValue(AreAnimationsEnabledProperty, value); }
        }

        /// <summary>
        /// Set the Animations dependency property to the desired value.
        /// </summary>
        public static readonly DependencyProperty AreAnimationsEnabledProperty =
            DependencyProperty.Register(
                "AreAnimationsEnabled", typeof(bool), typeof(OnScreenSearch),
                new UIPropertyMetadata(true, OnAreAnimationsEnabledPropertyChanged));

        /// <summary>
        /// Keeps the keys in step with this control's setting: each change of AreAnimationsEnabled
        /// is copied onto every on-screen key.
        /// </summary>
        private static void OnAreAnimationsEnabledPropertyChanged(
            DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The property is registered with OnScreenSearch as owner, so the callback casts d
            // back to that type to reach its key list.
            OnScreenSearch sender = (OnScreenSearch)d;
            // Walks a ToList copy of m_AllOnScreenKeys, and this list only exists after BeginInit
            // has run, so a change made before initialisation would find it still null.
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

        /// <summary>
        /// This keeps track of modifier keys being pressed etc.
        /// </summary>
        private List<ModifierKeyBase> m_ModifierKeys;

        #endregion

        /// <summary>
        /// This event handler is designed to react to key presses from on-screen keyboard keys.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnScreenKeyPress(DependencyObject sender, OnScreenKeyEventArgs e)
        {
            // The event is raised before the modifiers are synchronised, so subscribers see the
            // press while instantaneous modifiers still hold their pre-press state.
            RaiseKeyPressed(new KeyPressedArgs(e.OnScreenKey.Key.DisplayName,
                                               e.OnScreenKey.Key.VKeyCode)); 
            // Any Modifier keys that are instantaneous modifier keys 
            // (i.e. a key that ensures that the modifier isn't sent
            // with every subsequent keypress until the modifier key is 
            // specifically pressed again)
            
            // synchronise the state of their assigned key.

            m_ModifierKeys.OfType<InstantaneousModifierKey>().ToList().ForEach(x => x.SynchroniseKeyState());
        }

        /// <summary>
        /// Iterates through all the modifier keys on our on screen keyboard
        /// and forces them to synchronise the state of their assigned key.
        /// </summary>
        private void SynchroniseModifierKeyState()
        {
            // Unlike the per-press step in OnScreenKeyPress, this resynchronises every modifier
            // key, not only the instantaneous ones; BeginInit calls it once all keys are wired up.
            m_ModifierKeys.ToList().ForEach(x => x.SynchroniseKeyState());
        }

        #region Initialisation

        /// <summary>
        /// Builds the whole keyboard when initialisation starts, before base.BeginInit, so the
        /// keys, lists and handlers exist before the rest of the initialisation proceeds.
        /// </summary>
        public override void BeginInit()
        {
            // Force on-screen keys to receive focus 
            // (so that keyboard navigation works)
            SetValue(FocusManager.IsFocusScopeProperty, true);

            // All four collections are created anew on each call, and the later steps fill them
            // from the single keys collection built below.
            m_ModifierKeys = new List<ModifierKeyBase>();
            // Receives the Key of each on-screen key, in the order the keys are declared.
            m_AllLogicalKeys = new List<ILogicalKey>();
            // Filled from section1.Keys, the same objects as in the keys collection, so settings
            // made through this list reach the keys shown in the section.
            m_AllOnScreenKeys = new List<OnScreenKey>();
            // Holds only section1 in this control.
            m_Sections = new ObservableCollection<OnScreenKeyboardSection>();

            // The one section that will hold every key; it becomes the Grid's sole child.
            var section1 = new OnScreenKeyboardSection();
            // Four rows of keys: row 0 has the digits 1 to 0 and Bksp, row 1 a blank spacer, Q to
            // P and Clear, row 2 a wider spacer, A to L and Enter, and row 3 Space, Z to M and a
            // second Space.
            var keys = new ObservableCollection<OnScreenKey>()

                {
                    ////////////row 0//////

                    new OnScreenKey  {
                        // GridRow and GridColumn give each key's place inside the section; columns
                        // restart at 0 on every row, so a key's column index only has meaning
                        // within its own row.
                        GridRow = 0,
                        GridColumn = 0,
                        Key = new VirtualKey(VirtualKeyCode.Character,"1")
                        },
                    new OnScreenKey  {
                        GridRow = 0,
                        GridColumn = 1,
                        Key = new VirtualKey(VirtualKeyCode.Character,"2")
                        },
                    new OnScreenKey  {
                        GridRow = 0,
                        GridColumn = 2,
                        Key = new VirtualKey(VirtualKeyCode.Character,"3")
                        },
                    new OnScreenKey  {
                        GridRow = 0,
                        GridColumn = 3,
                        Key = new VirtualKey(VirtualKeyCode.Character,"4")
                        },
                    new OnScreenKey  {
                        GridRow = 0,
                        GridColumn = 4,
                        Key = new VirtualKey(VirtualKeyCode.Character,"5")
                        },
                    new OnScreenKey  {
                        GridRow = 0,
                        GridColumn = 5,
                        Key = new VirtualKey(VirtualKeyCode.Character,"6")
                        },
                    new OnScreenKey  {
                        GridRow = 0,
                        GridColumn = 6,
                        Key = new VirtualKey(VirtualKeyCode.Character,"7")
                        },
                    new OnScreenKey  {
                        GridRow = 0,
                        GridColumn = 7,
                        Key = new VirtualKey(VirtualKeyCode.Character,"8")
                        },
                    new OnScreenKey  {
                        GridRow = 0,
                        GridColumn = 8,
                        Key = new VirtualKey(VirtualKeyCode.Character,"9")
                        },
                    new OnScreenKey  {
                        GridRow = 0,
                        GridColumn = 9,
                        Key = new VirtualKey(VirtualKeyCode.Character,"0")
                        },
                     new OnScreenKey  {
                        GridRow = 0,
                        GridColumn = 10,
                        Key = new VirtualKey(VirtualKeyCode.Backspace,"Bksp"),
                        GridWidth = new GridLength(2, GridUnitType.Star)
                        },
                  ////////////row 1//////

                     new OnScreenKey  {
                        GridRow = 1,
                        GridColumn = 0,
                        Key = new VirtualKey(VirtualKeyCode.Null," "),
                       GridWidth = new GridLength(0.25, GridUnitType.Star)
                        },
                    new OnScreenKey  {
                        GridRow = 1,
                        GridColumn = 1,
                        Key = new VirtualKey(VirtualKeyCode.Character,"Q")
                        },
                    new OnScreenKey  {
                        GridRow = 1,
                        GridColumn = 2,
                        Key = new VirtualKey(VirtualKeyCode.Character,"W")
                        },
                    new OnScreenKey  {
                        GridRow = 1,
                        GridColumn = 3,
                        Key = new VirtualKey(VirtualKeyCode.Character,"E")
                        },
                    new OnScreenKey  {
                        GridRow = 1,
                        GridColumn = 4,
                        Key = new VirtualKey(VirtualKeyCode.Character,"R")
                        },
                    new OnScreenKey  {
                        GridRow = 1,
                        GridColumn = 5,
                        Key = new VirtualKey(VirtualKeyCode.Character,"T")
                        },
                    new OnScreenKey  {
                        GridRow = 1,
                        GridColumn = 6,
                        Key = new VirtualKey(VirtualKeyCode.Character,"Y")
                        },
                    new OnScreenKey  {
                        GridRow = 1,
                        GridColumn = 7,
                        Key = new VirtualKey(VirtualKeyCode.Character,"U")
                        },
                    new OnScreenKey  {
                        GridRow = 1,
                        GridColumn = 8,
                        Key = new VirtualKey(VirtualKeyCode.Character,"I")
                        },
                    new OnScreenKey  {
                        GridRow = 1,
                        GridColumn = 9,
                        Key = new VirtualKey(VirtualKeyCode.Character,"O")
                        },
                    new OnScreenKey  {
                        GridRow = 1,
                        GridColumn = 10,
                        Key = new VirtualKey(VirtualKeyCode.Character,"P")
                        },
                   new OnScreenKey  {
                        GridRow = 1,
                        GridColumn = 11,
                        Key = new VirtualKey(VirtualKeyCode.Clear,"Clear"),
                       GridWidth = new GridLength(1.75, GridUnitType.Star)
                        },
                    ////////////row 2///////
                    new OnScreenKey  {
                        GridRow = 2,
                        GridColumn = 0,
                        Key = new VirtualKey(VirtualKeyCode.Null," "),
                       GridWidth = new GridLength(0.50, GridUnitType.Star)
                        },
                    new OnScreenKey  {
                        GridRow = 2,
                        GridColumn = 1,
                        Key = new VirtualKey(VirtualKeyCode.Character,"A")
                        },
                    new OnScreenKey  {
                        GridRow = 2,
                        GridColumn = 2,
                        Key = new VirtualKey(VirtualKeyCode.Character,"S")
                        },
                    new OnScreenKey  {
                        GridRow = 2,
                        GridColumn = 3,
                        Key = new VirtualKey(VirtualKeyCode.Character,"D")
                        },
                    new OnScreenKey  {
                        GridRow = 2,
                        GridColumn = 4,
                        Key = new VirtualKey(VirtualKeyCode.Character,"F")
                        },
                    new OnScreenKey  {
                        GridRow = 2,
                        GridColumn = 5,
                        Key = new VirtualKey(VirtualKeyCode.Character,"G")
                        },
                    new OnScreenKey  {
                        GridRow = 2,
                        GridColumn = 6,
                        Key = new VirtualKey(VirtualKeyCode.Character,"H")
                        },
                    new OnScreenKey  {
                        GridRow = 2,
                        GridColumn = 7,
                        Key = new VirtualKey(VirtualKeyCode.Character,"J")
                        },
                    new OnScreenKey  {
                        GridRow = 2,
                        GridColumn = 8,
                        Key = new VirtualKey(VirtualKeyCode.Character,"K")
                        },
                    new OnScreenKey  {
                        GridRow = 2,
                        GridColumn = 9,
                        Key = new VirtualKey(VirtualKeyCode.Character,"L")
                        },
                   
                    new OnScreenKey  {
                        GridRow = 2,
                        GridColumn = 10,
                        Key = new VirtualKey(VirtualKeyCode.Return,"Enter"),
                        GridWidth = new GridLength(2.5, GridUnitType.Star)
                        },

        ////////////row 3///////
                    new OnScreenKey  {
                        GridRow = 3,
                        GridColumn = 0,
                        Key = new VirtualKey(VirtualKeyCode.Spacebar,"Space"),
                       GridWidth = new GridLength(2, GridUnitType.Star)
                        },
                    new OnScreenKey  {
                        GridRow = 3,
                        GridColumn = 1,
                        Key = new VirtualKey(VirtualKeyCode.Character,"Z")
                        },
                    new OnScreenKey  {
                        GridRow = 3,
                        GridColumn = 2,
                        Key = new VirtualKey(VirtualKeyCode.Character,"X")
                        },
                    new OnScreenKey  {
                        GridRow = 3,
                        GridColumn = 3,
                        Key = new VirtualKey(VirtualKeyCode.Character,"C")
                        },
                    new OnScreenKey  {
                        GridRow = 3,
                        GridColumn = 4,
                        Key = new VirtualKey(VirtualKeyCode.Character,"V")
                        },
                    new OnScreenKey  {
                        GridRow = 3,
                        GridColumn = 5,
                        Key = new VirtualKey(VirtualKeyCode.Character,"B")
                        },
                    new OnScreenKey  {
                        GridRow = 3,
                        GridColumn = 6,
                        Key = new VirtualKey(VirtualKeyCode.Character,"N")
                        },
                    new OnScreenKey  {
                        GridRow = 3,
                        GridColumn = 7,
                        Key = new VirtualKey(VirtualKeyCode.Character,"M")
                        },
                    new OnScreenKey  {
                        GridRow = 3,
                        GridColumn = 8,
                        Key = new VirtualKey(VirtualKeyCode.Spacebar,"Space"),
                       GridWidth = new GridLength(2, GridUnitType.Star)
                        },
                };

            // Hands the prepared collection to the section, which is why section1.Keys and keys
            // can be used interchangeably in the steps below.
            section1.Keys = keys;
            // Pins the section to column 0, the single column defined just after, so it takes the
            // control's full width.
            section1.SetValue(Grid.ColumnProperty, 0);
            // Recorded alongside the Grid's children; the layout itself comes from Children.Add
            // below, not from this collection.
            m_Sections.Add(section1);

            //make the column at 3 * star
            ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(3, GridUnitType.Star) });
            // Adding the section as a child is what puts the keys on screen; the lists filled
            // afterwards only track the same key objects for event wiring and fonts.
            Children.Add(section1);

            //Add all logical keys
            m_AllLogicalKeys.AddRange(from x in keys select x.Key);

            //Add all OnScreenKeys
            m_AllOnScreenKeys.AddRange(section1.Keys);

            //Add all ModifierKeys
            m_ModifierKeys.AddRange(m_AllLogicalKeys.OfType<ModifierKeyBase>());

            //Add the Keypressed event handler to all items in the collection
            m_AllOnScreenKeys.ForEach(x => x.OnScreenKeyPress += OnScreenKeyPress);

            // Load Primary Font Type
            var primaryFont = TryFindResource("Font") as FontFamily;
            // TryFindResource with an as cast gives null when no "Font" resource exists or it is
            // not a FontFamily; in that case the keys keep whatever font they already have.
            if (primaryFont != null)
                m_AllOnScreenKeys.ForEach(x => x.FontName = primaryFont);

            /*Load Wingdings for cursor keys*/
            m_AllOnScreenKeys.Where(onScreenKey => onScreenKey.Key is CursorKey).ToList().ForEach(x => x.FontName = new FontFamily("Wingdings"));

            //Force all modifier keys to synchronise
            SynchroniseModifierKeyState();

            // The base call comes last, after every key has been created, wired to
            // OnScreenKeyPress, given its font and had its modifier state synchronised.
            base.BeginInit();
        }

        #endregion
    }
}
