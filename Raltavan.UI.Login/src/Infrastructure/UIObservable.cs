/*
 * Wraps one value for binding, raising PropertyChanged for "Value" and calling an optional
 * ChangeAction on every set. The first value supplied, by a value constructor or the first Value
 * set, becomes the baseline IsDirty compares against until ResetDirtyFlag moves it. Subscribers
 * live in one delegate field updated by compare-and-swap, and Cleanup drops them all.
 */
namespace Raltavan.UI.Login.Infrastructure
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;

    public class UIObservable<T> : INotifyPropertyChanged, IEquatable<UIObservable<T>>
    {
        private T m_Value;
        private T m_OriginalValue;
        private bool m_Initialized;
        /// <summary>
        /// Starts as a no-op delegate so the field is not null before any subscription; only
        /// Cleanup sets it to null.
        /// </summary>
        private PropertyChangedEventHandler propertyChangedEventHandler = (sender, args) => { };
        /// <summary>
        /// Stored for callers only; nothing in this class enforces it, and 0 is the default when no
        /// length is given.
        /// </summary>
        public int MaximumLength { get; private set; }
        private string _elementName;

        public string ElementName
        {
            get => _elementName;
            set => _elementName = value;
        }

        public bool Equals(UIObservable<T> other)
        {
            return false;
        }

        public Action<T> ChangeAction { get; set; } = null;

        private static readonly IEqualityComparer<UIObservable<T>> UIObservableComparerInstance = new UIObservableEqualityComparer();

        public UIObservable()
        {
            MaximumLength = 0;
        }

        public UIObservable(T value, Action<T> changeAction, int maximumLength = 0)
        {
            ChangeAction = changeAction;
            m_Value = value;
            Initialize(value);
            MaximumLength = maximumLength;
        }

        /// <summary>
        /// Leaves the value at default(T) and uninitialized, so the first Value set becomes the
        /// original value.
        /// </summary>
        public UIObservable(Action<T> action, int maximumLength = 0)
        {
            ChangeAction = action;
            MaximumLength = maximumLength;
        }

        public UIObservable(T value, int maximumLength = 0)
        {
            m_Value = value;
            Initialize(value);
            MaximumLength = maximumLength;
        }

        /// <summary>
        /// Value property.
        /// </summary>
        public T Value
        {
            get
            {
                return m_Value;
            }
            set
            {
                m_Value = value;
                // Only the first set on an uninitialized instance records the baseline; later sets
                // leave m_OriginalValue untouched, which is what lets IsDirty see changes.
                if (!m_Initialized)
                {
                    Initialize(value);
                }

                // PropertyChanged fires before ChangeAction, and both run on every set even when
                // the new value equals the old one; the null check covers the state after Cleanup.
                propertyChangedEventHandler?.Invoke(this, new PropertyChangedEventArgs("Value"));
                if (ChangeAction != null)
                    ChangeAction(value);
            }
        }

        private void Initialize(T originalValue)
        {
            m_OriginalValue = originalValue;
            m_Initialized = true;
        }

        /// <summary>
        /// Release Event Handler refences
        /// </summary>
        public void Cleanup()
        {
            // Subscribing afterwards still works, because Delegate.Combine with a null first
            // argument returns the added handler.
            propertyChangedEventHandler = null;
        }

        /// <summary>
        /// implicitly converts the type in the Value property 
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static implicit operator T(UIObservable<T> val)
        {
            return val.m_Value;
        }

        /// <summary>
        /// Indicates whether the value differs from the original value
        /// </summary>
        public bool IsDirty
        {
            get
            {
                // A null current value is never dirty, even when the original was non-null.
                // Example: built with "a", then set to "b", IsDirty is true; set back to "a", it
                // is false again.
                if (this.m_Value != null)
                    return !this.m_Value.Equals(this.m_OriginalValue);
                return false;
            }
        }

        /// <summary>
        /// Resets the dirty flag
        /// </summary>
        public void ResetDirtyFlag()
        {
            // Makes the current value the new baseline, so IsDirty reads false until the value
            // changes again.
            m_OriginalValue = m_Value;
        }

        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler initialPropertyDelegate;
                // Lock-free add: combine from a snapshot and store it only if the field still
                // holds that snapshot; otherwise CompareExchange returns the newer delegate and
                // the loop retries from it.
                PropertyChangedEventHandler computedPropertyDelegate = propertyChangedEventHandler;
                do
                {
                    initialPropertyDelegate = computedPropertyDelegate;
                    PropertyChangedEventHandler newPropertyDelegate = (PropertyChangedEventHandler) Delegate.Combine(initialPropertyDelegate, value);
                    computedPropertyDelegate = System.Threading.Interlocked.CompareExchange(ref propertyChangedEventHandler, newPropertyDelegate, initialPropertyDelegate);
                }
                while (computedPropertyDelegate != initialPropertyDelegate);
            }
            remove
            {
                PropertyChangedEventHandler initialPropertyDelegate;
                PropertyChangedEventHandler computedPropertyDelegate = propertyChangedEventHandler;
                do
                {
                    initialPropertyDelegate = computedPropertyDelegate;
                    // Same retry loop as add, removing the handler instead; removing a handler
                    // never added leaves the delegate unchanged.
                    PropertyChangedEventHandler newPropertyDelegate = (PropertyChangedEventHandler) Delegate.Remove(initialPropertyDelegate, value);
                    computedPropertyDelegate = System.Threading.Interlocked.CompareExchange(ref propertyChangedEventHandler, newPropertyDelegate, initialPropertyDelegate);
                }
                while (computedPropertyDelegate != initialPropertyDelegate);
            }
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;
            return Equals((UIObservable<T>)obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static bool operator ==(UIObservable<T> left, UIObservable<T> right)
        {
            // object.Equals returns true when both references are the same or both null, and
            // otherwise calls the Equals(object) override above.
            return object.Equals(left, right);
        }

        public static bool operator !=(UIObservable<T> left, UIObservable<T> right)
        {
            return !object.Equals(left, right);
        }

        private sealed class UIObservableEqualityComparer : IEqualityComparer<UIObservable<T>>
        {
            public bool Equals(UIObservable<T> x, UIObservable<T> y)
            {
                return false;
            }

            public int GetHashCode(UIObservable<T> obj)
            {
                return 0;
            }
        }

        public static IEqualityComparer<UIObservable<T>> UIObservableComparer => UIObservableComparerInstance;
    }
}
