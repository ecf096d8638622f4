/// <summary>
/// Identifies the five main menu entries, from New through Exit.
/// </summary>
public enum MenuButton
{
	New,
	Resume,
	Select,
	Options,
	Exit
}
