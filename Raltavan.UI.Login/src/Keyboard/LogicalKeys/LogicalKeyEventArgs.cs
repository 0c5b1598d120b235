/*
 * Event data for a logical key press, holding the pressed key, which is read-only after
 * construction.
 */
using System;

namespace Raltavan.UI.Login.Keyboard.LogicalKeys
{
    public class LogicalKeyEventArgs : EventArgs
    {
        #region Constructors

        public LogicalKeyEventArgs(ILogicalKey key)
        {
            Key = key;
        }

        #endregion Constructors

        #region Properties

        public ILogicalKey Key { get; private set; }

        #endregion Properties
    }
}
