using System.Windows;
using System.Windows.Controls;

namespace Raltavan.UI.Login.Keyboard.Controls
{
    /// <summary>
    /// A keyboard of equal cells: every key sits in the cell of its GridRow and GridColumn of one
    /// grid. Each press reaches the host through KeyPressedEvent as the key's display name and code.
    /// </summary>
    public class UniformOnScreenKeyboard : OnScreenKeyboardSection
    {
        public delegate void KeyPressedEventHandler(object sender, KeyPressedArgs args);

        /// <summary>
        /// Occurs when a key is pressed
        /// </summary>
        public event KeyPressedEventHandler KeyPressedEvent;

        public UniformOnScreenKeyboard()
        {
            AddHandler(OnScreenKey.OnScreenKeyPressEvent, new OnScreenKeyEventHandler(OnScreenKeyPress));
        }

        private void OnScreenKeyPress(DependencyObject sender, OnScreenKeyEventArgs e)
        {
            if (KeyPressedEvent != null)
                KeyPressedEvent(this, new KeyPressedArgs(e.OnScreenKey.Key.DisplayName, e.OnScreenKey.Key.VKeyCode));
        }

        protected override void LayoutKeys()
        {
            Children.Clear();
            RowDefinitions.Clear();
            ColumnDefinitions.Clear();

            foreach (var key in Keys)
            {
                while (RowDefinitions.Count <= key.GridRow)
                    RowDefinitions.Add(new RowDefinition());
                while (ColumnDefinitions.Count <= key.GridColumn)
                    ColumnDefinitions.Add(new ColumnDefinition());
                SetRow(key, key.GridRow);
                SetColumn(key, key.GridColumn);
                Children.Add(key);
            }
        }
    }
}
