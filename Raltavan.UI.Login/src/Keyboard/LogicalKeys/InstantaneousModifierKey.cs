/*
 * Modifier key whose Press flips IsInEffect before raising the pressed event, so listeners see the
 * new state. SynchroniseKeyState does nothing.
 */
namespace Raltavan.UI.Login.Keyboard.LogicalKeys
{
    public sealed class InstantaneousModifierKey : ModifierKeyBase
    {
        public InstantaneousModifierKey(string displayName, VirtualKeyCode keyCode)
            : base(keyCode)
        {
            DisplayName = displayName;
        }

        public override void Press()
        {
            IsInEffect = !IsInEffect;
            OnKeyPressed();
        }

        public override void  SynchroniseKeyState()
        {
        } 
    }
}
