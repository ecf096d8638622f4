/// <summary>
/// Four directions: Up, Down, Right and Left, in declared order.
/// </summary>
public enum Direction
{
	Up,
	Down,
	Right,
	Left
}
