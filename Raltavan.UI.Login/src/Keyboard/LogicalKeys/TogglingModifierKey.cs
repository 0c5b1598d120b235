/*
 * Modifier key whose Press flips IsInEffect, then raises the pressed event so listeners see the
 * new state; SynchroniseKeyState is empty.
 */
namespace Raltavan.UI.Login.Keyboard.LogicalKeys
{
    public class TogglingModifierKey : ModifierKeyBase
    {
        public TogglingModifierKey(string displayName, VirtualKeyCode keyCode)
            : base(keyCode)
        {
            DisplayName = displayName;
        }

        public override void Press()
        {
            IsInEffect = !IsInEffect;
            OnKeyPressed();
        }
        public override void SynchroniseKeyState()
        {
        } 
    }
}
