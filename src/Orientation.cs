/*
 * Enums naming a turning direction and a motion kind.
 */
namespace TimeLapse__
{
    public enum Direction
    {
        Clockwise,
        AntiClockwise
    }

    public enum Orientation
    {
        Circle,
        Arc,
        Rotate
    }
}
