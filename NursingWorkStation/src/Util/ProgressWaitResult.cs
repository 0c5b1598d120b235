/*
 * Two independent flags describing how a wait ended. Both default to false, and nothing here stops
 * both being set.
 */
using System.Windows;
using Caliburn.Micro;
using NursingWorkStation.Features.Dialogs;

namespace NursingWorkStation.Util
{
    public class ProgressWaitResult
    {
        public bool UserAborted { get; set; }
        public bool TimedOut { get; set; }
    }
}
