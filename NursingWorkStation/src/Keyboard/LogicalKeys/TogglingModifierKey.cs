/*
 * A modifier key that keeps its own state. Each Press flips IsInEffect, raising PropertyChanged,
 * and then raises LogicalKeyPressed. SynchroniseKeyState does nothing here, and unlike
 * InstantaneousModifierKey the class is not sealed.
 */
namespace NursingWorkStation.Keyboard.LogicalKeys
{
    public class TogglingModifierKey : ModifierKeyBase
    {
        #region Constructors

        public TogglingModifierKey(string displayName, VirtualKeyCode keyCode)
            : base(keyCode)
        {
            DisplayName = displayName;
        }

        #endregion Constructors

        public override void SynchroniseKeyState()
        {
            //If the key is toggling it is maintaining its own state
        }

        public override void Press()
        {
            IsInEffect = !IsInEffect;

            OnKeyPressed();
        }
    }
}
