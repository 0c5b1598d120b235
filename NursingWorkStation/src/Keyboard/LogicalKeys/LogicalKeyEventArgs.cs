/*
 * Event data for LogicalKeyPressed that carries the pressed key, which only this class can set.
 */
using System;

namespace NursingWorkStation.Keyboard.LogicalKeys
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
