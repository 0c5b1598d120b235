// Stand-in for the WPF part of Caliburn.Micro 1.x, written from this project's calls: WindowManager (ShowDialog,
// ShowWindow, ShowPopup with a settings object), the view conventions the views rely on, Message.Attach
// (xmlns "http://www.caliburnproject.org") and Bootstrapper(useApplication) with OnUnhandledException.
// It runs only where WPF does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Threading;

[assembly: XmlnsDefinition("http://www.caliburnproject.org", "Caliburn.Micro")]

namespace Caliburn.Micro
{
    public interface IWindowManager
    {
        bool? ShowDialog(object rootModel, object context = null, IDictionary<string, object> settings = null);
        void ShowWindow(object rootModel, object context = null, IDictionary<string, object> settings = null);
        void ShowPopup(object rootModel, object context = null, IDictionary<string, object> settings = null);
    }

    /// <summary>
    /// Shows a model through its view: the view is found by name, bound to the model, put in a
    /// window or popup whose properties the settings set, and the model is activated while it is
    /// shown and closed with it.
    /// </summary>
    public class WindowManager : IWindowManager
    {
        public virtual bool? ShowDialog(object rootModel, object context = null, IDictionary<string, object> settings = null)
        {
            return CreateWindow(rootModel, true, settings).ShowDialog();
        }

        public virtual void ShowWindow(object rootModel, object context = null, IDictionary<string, object> settings = null)
        {
            CreateWindow(rootModel, false, settings).Show();
        }

        public virtual void ShowPopup(object rootModel, object context = null, IDictionary<string, object> settings = null)
        {
            var popup = new Popup { Child = (UIElement)View.For(rootModel, true), Placement = PlacementMode.MousePoint };
            ApplySettings(popup, settings);
            var screen = rootModel as Screen;
            if (screen != null) screen.CloseView = result => popup.IsOpen = false;
            popup.Closed += (s, e) => Closed(rootModel, screen);
            ScreenExtensions.TryActivate(rootModel);
            popup.IsOpen = true;
        }

        private static Window CreateWindow(object rootModel, bool isDialog, IDictionary<string, object> settings)
        {
            var view = View.For(rootModel, true);
            var window = view as Window;
            if (window == null) window = new Window { Content = view, SizeToContent = SizeToContent.WidthAndHeight };
            if (rootModel is IHaveDisplayName && window.ReadLocalValue(Window.TitleProperty) == DependencyProperty.UnsetValue)
                window.SetBinding(Window.TitleProperty, "DisplayName");
            window.DataContext = rootModel;
            if (isDialog)
            {
                var owner = Application.Current == null ? null : Application.Current.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive && w != window);
                if (owner != null) window.Owner = owner;
            }
            ApplySettings(window, settings);

            var screen = rootModel as Screen;
            if (screen != null)
                screen.CloseView = result =>
                {
                    if (isDialog && result != null) window.DialogResult = result;
                    else window.Close();
                };
            window.Closed += (s, e) => Closed(rootModel, screen);
            ScreenExtensions.TryActivate(rootModel);
            return window;
        }

        private static void Closed(object rootModel, Screen screen)
        {
            if (screen != null) screen.CloseView = null;
            ScreenExtensions.TryDeactivate(rootModel, true);
        }

        /// <summary>
        /// Each setting names a property of the window or popup; names it lacks are passed over.
        /// </summary>
        private static void ApplySettings(object target, IDictionary<string, object> settings)
        {
            if (settings == null) return;
            foreach (var setting in settings)
            {
                var property = target.GetType().GetProperty(setting.Key);
                if (property != null && property.CanWrite) property.SetValue(target, setting.Value, null);
            }
        }
    }

    /// <summary>
    /// Finds and binds the view of a model.
    /// </summary>
    internal static class View
    {
        /// <summary>
        /// The view of a model named ...ViewModel is the type ...View in the same namespace, looked
        /// up in AssemblySource.Instance and the model's own assembly; a screen's view that is shown
        /// nowhere is used again. Returns null when there is none (or throws when one is required).
        /// </summary>
        public static object For(object model, bool required)
        {
            var screen = model as Screen;
            var shown = screen == null ? null : screen.GetView() as FrameworkElement;
            if (shown != null && !(shown is Window) && shown.Parent == null) return shown;

            var name = model == null ? "" : model.GetType().FullName;
            var tick = name.IndexOf('`');
            if (tick >= 0) name = name.Substring(0, tick);
            var at = name.LastIndexOf("ViewModel", StringComparison.Ordinal);
            Type viewType = null;
            if (at >= 0)
            {
                name = name.Substring(0, at) + "View" + name.Substring(at + "ViewModel".Length);
                viewType = AssemblySource.Instance.Concat(new[] { model.GetType().Assembly })
                    .Select(a => a.GetType(name)).FirstOrDefault(t => t != null);
            }
            if (viewType == null)
            {
                if (required) throw new InvalidOperationException("Cannot find the view for " + (model == null ? "null" : model.GetType().FullName) + ".");
                return null;
            }

            var view = Activator.CreateInstance(viewType);
            Bind(model, view);
            return view;
        }

        /// <summary>
        /// Sets the model as DataContext, attaches the view to a screen (OnViewLoaded once it has
        /// loaded) and applies the name conventions.
        /// </summary>
        public static void Bind(object model, object view)
        {
            var element = view as FrameworkElement;
            if (element == null) return;
            element.DataContext = model;

            var screen = model as Screen;
            if (screen != null)
            {
                screen.AttachView(view);
                RoutedEventHandler loaded = null;
                loaded = (s, e) =>
                {
                    element.Loaded -= loaded;
                    screen.ViewLoaded(view);
                };
                element.Loaded += loaded;
            }

            var named = new List<FrameworkElement>();
            Collect(element, named);
            foreach (var control in named) ApplyConventions(model, control);
        }

        private static void Collect(DependencyObject parent, List<FrameworkElement> named)
        {
            foreach (var child in LogicalTreeHelper.GetChildren(parent).OfType<DependencyObject>())
            {
                var element = child as FrameworkElement;
                if (element != null && !string.IsNullOrEmpty(element.Name)) named.Add(element);
                Collect(child, named);
            }
        }

        /// <summary>
        /// A button named as a method of the model calls it on Click (unless Message.Attach says
        /// what it calls); a ContentControl named as a property shows the view of the model in
        /// that property; an ItemsControl named as a list property shows its items, each through
        /// its view; a TextBox or TextBlock named as a property shows its text (a TextBox also
        /// writes it back). A value or binding set in the view is kept.
        /// </summary>
        private static void ApplyConventions(object model, FrameworkElement control)
        {
            var type = model.GetType();
            if (control is ButtonBase)
            {
                // A method with parameters gets their default values (no element is named after them).
                var method = type.GetMethod(control.Name, Type.EmptyTypes) ?? type.GetMethods().FirstOrDefault(m => m.Name == control.Name);
                var args = method == null ? null : method.GetParameters().Select(p => p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray();
                if (method != null && string.IsNullOrEmpty(Message.GetAttach(control)))
                    ((ButtonBase)control).Click += (s, e) => EventAggregator.Invoke(method, model, args);
                return;
            }

            var property = type.GetProperty(control.Name);
            if (property == null) return;
            // A bindable wrapper with a Value (the project's UIObservable) is shown through its Value.
            var path = typeof(System.ComponentModel.INotifyPropertyChanged).IsAssignableFrom(property.PropertyType) && property.PropertyType.GetProperty("Value") != null ? control.Name + ".Value" : control.Name;
            if (control is ContentControl && IsUnset(control, ContentControl.ContentProperty))
            {
                control.SetBinding(ContentControl.ContentProperty, new Binding(path) { Converter = ViewConverter.Instance });
            }
            else if (control is ItemsControl && IsUnset(control, ItemsControl.ItemsSourceProperty)
                && typeof(IEnumerable).IsAssignableFrom(property.PropertyType) && property.PropertyType != typeof(string))
            {
                var items = (ItemsControl)control;
                items.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(control.Name));
                if (!(items is DataGrid) && items.ItemTemplate == null && items.ItemTemplateSelector == null && string.IsNullOrEmpty(items.DisplayMemberPath))
                {
                    var item = new FrameworkElementFactory(typeof(ContentControl));
                    item.SetBinding(ContentControl.ContentProperty, new Binding { Converter = ViewConverter.Instance });
                    items.ItemTemplate = new DataTemplate { VisualTree = item };
                }
            }
            else if (control is TextBox || control is TextBlock)
            {
                var text = control is TextBox ? TextBox.TextProperty : TextBlock.TextProperty;
                var mode = control is TextBox && (property.CanWrite || path != control.Name) ? BindingMode.TwoWay : BindingMode.OneWay;
                if (IsUnset(control, text)) control.SetBinding(text, new Binding(path) { Mode = mode, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            }
        }

        private static bool IsUnset(DependencyObject control, DependencyProperty property)
        {
            return control.ReadLocalValue(property) == DependencyProperty.UnsetValue;
        }

        /// <summary>
        /// Turns a model into its bound view; a value with no view is shown as it is.
        /// </summary>
        private class ViewConverter : IValueConverter
        {
            public static readonly ViewConverter Instance = new ViewConverter();

            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                return value == null ? null : View.For(value, false) ?? value;
            }

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                throw new NotSupportedException();
            }
        }
    }

    /// <summary>
    /// Message.Attach="Method": a click on the button calls that method of its DataContext.
    /// </summary>
    public static class Message
    {
        public static readonly DependencyProperty AttachProperty =
            DependencyProperty.RegisterAttached("Attach", typeof(string), typeof(Message), new PropertyMetadata(null, AttachChanged));

        public static string GetAttach(DependencyObject d)
        {
            return (string)d.GetValue(AttachProperty);
        }

        public static void SetAttach(DependencyObject d, string value)
        {
            d.SetValue(AttachProperty, value);
        }

        private static void AttachChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var button = d as ButtonBase;
            if (button == null || e.OldValue != null) return;
            button.Click += (s, args) =>
            {
                var target = button.DataContext;
                var method = target == null ? null : target.GetType().GetMethod(GetAttach(button), Type.EmptyTypes);
                if (method != null) EventAggregator.Invoke(method, target);
            };
        }
    }

    /// <summary>
    /// Sets up the runtime: Execute.OnUIThread uses the dispatcher of the thread that creates the
    /// bootstrapper, and with useApplication the application's unhandled dispatcher exceptions go
    /// to OnUnhandledException.
    /// </summary>
    public class Bootstrapper
    {
        public Bootstrapper(bool useApplication = true)
        {
            var dispatcher = Dispatcher.CurrentDispatcher;
            Execute.Dispatch = action =>
            {
                if (dispatcher.CheckAccess()) action();
                else dispatcher.Invoke(action);
            };
            if (useApplication && Application.Current != null)
                Application.Current.DispatcherUnhandledException += OnUnhandledException;
        }

        protected virtual void OnUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
        }
    }
}
