/*
 * A modifier key whose state changes only when it is pressed. Each Press flips IsInEffect, which
 * raises PropertyChanged because the value always differs, and then raises LogicalKeyPressed.
 */
namespace NursingWorkStation.Keyboard.LogicalKeys
{
    public sealed class InstantaneousModifierKey : ModifierKeyBase
    {
        #region Constructors

        public InstantaneousModifierKey(string displayName, VirtualKeyCode keyCode)
            : base(keyCode)
        {
            DisplayName = displayName;
        }

        #endregion Constructors

        public override void SynchroniseKeyState()
        {
            //The key is controlled by pressing it and setting the flag
        }

        public override void Press()
        {
            IsInEffect = !IsInEffect;

            OnKeyPressed();
        }
    }
}
