using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Controls;

namespace Raltavan.UI.Login.Keyboard.Controls
{
    /// <summary>
    /// A block of on-screen keys. Each GridRow becomes a grid of its own with one column per key,
    /// in GridColumn order and GridWidth wide, so rows of different key counts share the full
    /// width. The keys are laid out again whenever Keys or its content changes.
    /// </summary>
    public class OnScreenKeyboardSection : Grid
    {
        private ObservableCollection<OnScreenKey> m_Keys;

        public OnScreenKeyboardSection()
        {
            Keys = new ObservableCollection<OnScreenKey>();
        }

        public ObservableCollection<OnScreenKey> Keys
        {
            get { return m_Keys; }
            set
            {
                if (m_Keys != null)
                    m_Keys.CollectionChanged -= OnKeysChanged;
                m_Keys = value;
                m_Keys.CollectionChanged += OnKeysChanged;
                LayoutKeys();
            }
        }

        private void OnKeysChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            LayoutKeys();
        }

        protected virtual void LayoutKeys()
        {
            // A key can have only one parent, so the old row grids let go of their keys first.
            Children.OfType<Grid>().ToList().ForEach(row => row.Children.Clear());
            Children.Clear();
            RowDefinitions.Clear();

            foreach (var rowKeys in Keys.GroupBy(x => x.GridRow))
            {
                var row = new Grid();
                foreach (var key in rowKeys.OrderBy(x => x.GridColumn))
                {
                    row.ColumnDefinitions.Add(new ColumnDefinition { Width = key.GridWidth });
                    SetColumn(key, row.ColumnDefinitions.Count - 1);
                    row.Children.Add(key);
                }
                while (RowDefinitions.Count <= rowKeys.Key)
                    RowDefinitions.Add(new RowDefinition());
                SetRow(row, rowKeys.Key);
                Children.Add(row);
            }
        }
    }
}
