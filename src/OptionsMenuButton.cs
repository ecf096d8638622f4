/// <summary>
/// Identifies the seven options menu entries; Exit comes before Ambient and Character.
/// </summary>
public enum OptionsMenuButton
{
	Return, 
	Sound, 
	Music, 
	Controller, 
	Exit,
	Ambient,
	Character
}
