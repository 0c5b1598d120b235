// Stand-in for Caliburn.Micro 1.x screens and the one-active conductor, written from this project's calls:
// DisplayName, IsActive, OnActivate, OnDeactivate(bool close), OnViewLoaded, GetView, TryClose()/TryClose(bool?),
// ConductWith, and Conductor<IScreen>.Collection.OneActive (ActiveItem, ActivateItem, ChangeActiveItem).
// No WPF type is used here; the window manager hands each shown screen the action that closes its window.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Caliburn.Micro
{
    public class PropertyChangedBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyOfPropertyChange(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public interface IHaveDisplayName
    {
        string DisplayName { get; set; }
    }

    public interface IActivate
    {
        bool IsActive { get; }
        void Activate();
    }

    public interface IDeactivate
    {
        void Deactivate(bool close);
    }

    public interface IScreen : IHaveDisplayName, IActivate, IDeactivate, INotifyPropertyChanged
    {
    }

    /// <summary>
    /// A conductor that can close one of its items when the item asks to close.
    /// </summary>
    internal interface IConductor
    {
        void CloseItem(object item);
    }

    public class Screen : PropertyChangedBase, IScreen
    {
        private string displayName;
        private object view;

        // Set by the window manager while the screen is shown in a window or popup.
        internal Action<bool?> CloseView;
        internal object Parent;
        internal event Action Activated;
        internal event Action<bool> Deactivated;

        public Screen()
        {
            displayName = GetType().FullName;
        }

        public virtual string DisplayName
        {
            get { return displayName; }
            set
            {
                displayName = value;
                NotifyOfPropertyChange("DisplayName");
            }
        }

        public bool IsActive { get; private set; }

        void IActivate.Activate()
        {
            if (IsActive) return;
            IsActive = true;
            OnActivate();
            NotifyOfPropertyChange("IsActive");
            if (Activated != null) Activated();
        }

        void IDeactivate.Deactivate(bool close)
        {
            if (!IsActive) return;
            IsActive = false;
            OnDeactivate(close);
            NotifyOfPropertyChange("IsActive");
            if (Deactivated != null) Deactivated(close);
        }

        protected virtual void OnActivate()
        {
        }

        protected virtual void OnDeactivate(bool close)
        {
        }

        protected virtual void OnViewLoaded(object view)
        {
        }

        internal void AttachView(object attached)
        {
            view = attached;
        }

        internal void ViewLoaded(object loaded)
        {
            OnViewLoaded(loaded);
        }

        public object GetView()
        {
            return view;
        }

        /// <summary>
        /// Closes the window or popup showing this screen, else asks its conductor to close it.
        /// </summary>
        public void TryClose()
        {
            Close(null);
        }

        /// <summary>
        /// As TryClose(); a dialog window closes with this result.
        /// </summary>
        public void TryClose(bool? dialogResult)
        {
            Close(dialogResult);
        }

        /// <summary>
        /// Runs on the UI thread, so a screen may close itself from a timer or worker thread.
        /// </summary>
        private void Close(bool? dialogResult)
        {
            Execute.OnUIThread(() =>
            {
                if (CloseView != null) CloseView(dialogResult);
                else if (Parent is IConductor) ((IConductor)Parent).CloseItem(this);
            });
        }
    }

    public static class ScreenExtensions
    {
        /// <summary>
        /// The child is activated and deactivated (or closed) together with the parent.
        /// </summary>
        public static void ConductWith(this Screen child, Screen parent)
        {
            parent.Activated += () => ((IActivate)child).Activate();
            parent.Deactivated += close => ((IDeactivate)child).Deactivate(close);
            if (parent.IsActive) ((IActivate)child).Activate();
        }

        internal static void TryActivate(object item)
        {
            var activate = item as IActivate;
            if (activate != null) activate.Activate();
        }

        internal static void TryDeactivate(object item, bool close)
        {
            var deactivate = item as IDeactivate;
            if (deactivate != null) deactivate.Deactivate(close);
        }
    }

    public static class Conductor<T> where T : class
    {
        public static class Collection
        {
            /// <summary>
            /// Holds many items of which one is active; the active item is activated and
            /// deactivated with the conductor.
            /// </summary>
            public class OneActive : Screen, IConductor
            {
                private T activeItem;

                public OneActive()
                {
                    Items = new ObservableCollection<T>();
                }

                public ObservableCollection<T> Items { get; private set; }

                public T ActiveItem
                {
                    get { return activeItem; }
                    set { ActivateItem(value); }
                }

                public void ActivateItem(T item)
                {
                    if (item != null && item == activeItem)
                    {
                        if (IsActive) ScreenExtensions.TryActivate(item);
                        return;
                    }
                    ChangeActiveItem(item, false);
                }

                protected virtual void ChangeActiveItem(T newItem, bool closePrevious)
                {
                    var previous = activeItem;
                    if (previous != null)
                    {
                        ScreenExtensions.TryDeactivate(previous, closePrevious);
                        if (closePrevious) Items.Remove(previous);
                    }
                    if (newItem != null && !Items.Contains(newItem))
                    {
                        Items.Add(newItem);
                        var screen = newItem as Screen;
                        if (screen != null)
                        {
                            screen.Parent = this;
                            screen.Deactivated += close => { if (close) Items.Remove(newItem); };
                        }
                    }
                    activeItem = newItem;
                    if (IsActive) ScreenExtensions.TryActivate(newItem);
                    NotifyOfPropertyChange("ActiveItem");
                }

                void IConductor.CloseItem(object item)
                {
                    if (item == activeItem) ChangeActiveItem(null, true);
                    else
                    {
                        ScreenExtensions.TryDeactivate(item, true);
                        Items.Remove((T)item);
                    }
                }

                protected override void OnActivate()
                {
                    ScreenExtensions.TryActivate(activeItem);
                }

                protected override void OnDeactivate(bool close)
                {
                    if (!close)
                    {
                        ScreenExtensions.TryDeactivate(activeItem, false);
                        return;
                    }
                    foreach (var item in new System.Collections.Generic.List<T>(Items)) ScreenExtensions.TryDeactivate(item, true);
                    Items.Clear();
                }
            }
        }
    }
}
