using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Raltavan.UI.Login.Keyboard.LogicalKeys;

namespace Raltavan.UI.Login.Keyboard.Controls
{
    /// <summary>
    /// One key of an on-screen keyboard: a button showing its logical key's DisplayName, placed by
    /// its section at GridRow and GridColumn. A click presses the logical key first, so a modifier
    /// has its new state when OnScreenKeyPress is raised.
    /// </summary>
    public class OnScreenKey : Button
    {
        public static readonly RoutedEvent OnScreenKeyPressEvent = EventManager.RegisterRoutedEvent(
            "OnScreenKeyPress", RoutingStrategy.Bubble, typeof(OnScreenKeyEventHandler), typeof(OnScreenKey));

        private ILogicalKey m_Key;

        public OnScreenKey()
        {
            GridWidth = new GridLength(1, GridUnitType.Star);
            AreAnimationsEnabled = true;
            IsMouseOverAnimationEnabled = true;
        }

        /// <summary>
        /// Bubbles, so a keyboard can handle the presses of all its keys in one place.
        /// </summary>
        public event OnScreenKeyEventHandler OnScreenKeyPress
        {
            add { AddHandler(OnScreenKeyPressEvent, value); }
            remove { RemoveHandler(OnScreenKeyPressEvent, value); }
        }

        public int GridRow { get; set; }

        public int GridColumn { get; set; }

        /// <summary>
        /// Width of the key's column within its row; one star unless set.
        /// </summary>
        public GridLength GridWidth { get; set; }

        public bool AreAnimationsEnabled { get; set; }

        public bool IsMouseOverAnimationEnabled { get; set; }

        public FontFamily FontName
        {
            get { return FontFamily; }
            set { FontFamily = value; }
        }

        /// <summary>
        /// The caption is bound to the key's DisplayName, so a case or shift change shows at once. It
        /// is a TextBlock, so an underscore shows as itself and does not mark an access key.
        /// </summary>
        public ILogicalKey Key
        {
            get { return m_Key; }
            set
            {
                m_Key = value;
                var caption = new TextBlock();
                caption.SetBinding(TextBlock.TextProperty, new Binding("DisplayName") { Source = value });
                Content = caption;
            }
        }

        protected override void OnClick()
        {
            base.OnClick();
            Key.Press();
            RaiseEvent(new OnScreenKeyEventArgs(OnScreenKeyPressEvent, this));
            Animate(0.5, 1);
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            if (IsMouseOverAnimationEnabled)
                Animate(1, 0.8);
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            if (IsMouseOverAnimationEnabled)
                Animate(Opacity, 1);
        }

        private void Animate(double from, double to)
        {
            if (AreAnimationsEnabled)
                BeginAnimation(OpacityProperty, new DoubleAnimation(from, to, TimeSpan.FromMilliseconds(150)));
        }
    }
}
