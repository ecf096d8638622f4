using System;
using System.Runtime.Serialization;

[Serializable]
public class Settings 
{
	public int Version;
	public int CurrentLevel = 0;
	public int MaxLevelReached = 0;
	public int CharacterId;
    [OptionalField]
    public int CurrentSubLevel = 0;
    [OptionalField]
    public int IsPlayingDemo = 0;
    public int PlayIntro = 1;
	public int SoundVolume = 9;
	public int MusicVolume = 5;
	public int AmbientVolume = 5;
}
