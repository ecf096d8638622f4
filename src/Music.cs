/// <summary>
/// Music tracks to select; None is first, so it is the default value.
/// </summary>
public enum Music
{
	None,
	Menu,
	Gameplay,
	GasAmbient,
	GasStress,
	Motorcycle,
	Umbrella,
	Climax,
	FinalePartA,
	FinalePartB
}
