/*
 * Cursor keys ordered Up, Down, Left, Right, unlike the order of Directions.
 */
namespace NursingWorkStation.Keyboard.LogicalKeys
{
    public enum CursorKeys
    {
        Up,
        Down,
        Left,
        Right
    }
}
