/*
 * Serializable saved player settings with defaults from Constants. The OptionalField members let
 * older saved data that lacks them still deserialize, leaving them at 0.
 */
using System;
using System.Runtime.Serialization;

[Serializable]
public class Settings 
{
	public int Version;
	public int CurrentLevel = Constants.CurrentLevelDefault;
	public int MaxLevelReached = Constants.MaxLevelReachedDefault;
	public int CharacterId;
    [OptionalField]
    public int CurrentSubLevel = 0;
    [OptionalField]
    public int IsPlayingDemo = 0;
    public int PlayIntro = Constants.PlayIntroYes;
	public int SoundVolume = Constants.SoundVolumeDefault;
	public int MusicVolume = Constants.MusicVolumeDefault;
	public int AmbientVolume = Constants.AmbientVolumeDefault;
}
