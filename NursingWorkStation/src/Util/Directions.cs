/*
 * Directions ordered Left, Right, Up, Down, so their numbers differ from CursorKeys.
 */
namespace NursingWorkStation.Util
{
    public enum Directions
    {
        Left,
        Right,
        Up,
        Down
    }
}
