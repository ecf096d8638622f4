/// <summary>
/// Shared constant values. They cover defaults for saved progress and settings (version, level,
/// volumes, character, and 1 and 0 as the intro flag), tag strings that level scripts match through
/// CompareTag, and three unsigned ids.
/// </summary>
public class Constants
{
	public const int CurrentVersionDefault = 0;
	public const int PlayIntroYes = 1;
	public const int PlayIntroNo = 0;
	public const int CurrentLevelDefault = 0;
	public const int MaxLevelReachedDefault = 0;
	public const int SoundVolumeDefault = 9;
	public const int MusicVolumeDefault = 5;
	public const int AmbientVolumeDefault = 5;
	public const int CharacterIdDefault = 0;

	public const string Player = "Player";
	public const string StuntDouble = "StuntDouble";
	public const string Box = "Box";
	public const string Projectile = "Projectile";
	public const string Particle = "Particle";
	public const string Motorcycle = "Motorcycle";
	public const string Umbrella = "Umbrella";

	public const uint Offset = 100000;
	public const uint PartialAssetId = 150387;
	public const uint FullAssetId = 111111;
}
