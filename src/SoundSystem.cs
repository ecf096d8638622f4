/*
 * Central audio hub. It plays player-state and one-shot effects through its own AudioSource or a
 * caller's source, and updates every SoundChannel in allSoundChannels each frame. It also
 * crossfades music over a main and an auxiliary AudioSource. Volumes come from stored settings in
 * Awake, and each effect's own volume scales them. Music requests set flags and a next track;
 * Update steps the fades, and when the main fade-out reaches zero it calls PlayNextTrack to swap
 * clips and fade back in.
 */
using UnityEngine;

public class SoundSystem : MonoBehaviour {
	Transform myTransform;
    AudioSource sfxSource;
    /// <summary>
    /// Only these effects take part in state-driven playback in InternalUpdate; the others are
    /// played by their own methods.
    /// </summary>
    SoundEffect[] allSoundEffects;
	public SoundChannel[] allSoundChannels;

	public SoundEffect SfxFootsteps;
	public SoundEffect SfxJump;
	public SoundEffect SfxSliding;
	public SoundEffect SfxLanding;
	public SoundEffect SfxPushing;
	public SoundEffect SfxPulling;
	public SoundEffect SfxRubble;
	public SoundEffect SfxRopeLeft;
	public SoundEffect SfxRopeRight;
	public SoundEffect SfxLandingOnLedge;
    public SoundEffect SfxClimbingSmallLedge;
	public SoundEffect SfxMotorcycleCrash;
	public SoundEffect SfxCrack;
	public SoundEffect SfxGrab;
	public SoundEffect SfxWheelchair;
	public SoundEffect SfxNoHint;
	public SoundEffect SfxDeath;
	public AudioSource DeathCueSource;
	public AudioSource HintSource;
	
	public AudioSource MusicChannel;
	public AudioSource MusicChannelAux;
	public AudioClip MusicMenu;
	public AudioClip MusicGameplay;
	public AudioClip MusicGasAmbient;
	public AudioClip MusicGasStress;
	public AudioClip MusicMotorcycle;
	public AudioClip MusicUmbrella;
	public AudioClip MusicClimax;
	public AudioClip MusicFinalePartA;
	public AudioClip MusicFinalePartB;
	
	public float MusicFadeInSpeed = .1f;
	public float MusicFadeOutSpeed = .5f;
	public float MusicFastFadeInSpeed = 5f;
	public float MusicFastFadeOutSpeed = 5f;
	
	/// <summary>
	/// Fade speeds in volume per second on a 0 to 1 scale. The out speed is shared by the main and
	/// aux fade-outs, so FadeMusicOutFast speeds up both, and a later FadeMusicOut or
	/// FadeMusicOutOnAuxChannel sets both back to the normal rate.
	/// </summary>
	float currentMusicFadeInSpeed;
	float currentMusicFadeOutSpeed;
	/// <summary>
	/// Fade factors from 0 to 1, multiplied by MusicVolume to give each channel's volume.
	/// </summary>
	float currentMusicVolume;
	
	/// <summary>
	/// currentTrack is what the main channel holds; nextTrack is what PlayNextTrack switches to
	/// when a fade-out ends.
	/// </summary>
	Music currentTrack;
	Music nextTrack;
	
	bool fadeInMusic;
	bool fadeOutMusic;
	
	bool fadeInAuxMusic;
	bool fadeOutAuxMusic;
	float currentAuxMusicVolume;

    public float SfxVolume { get; private set; }

    public float MusicVolume { get; private set; }

    public float AmbientVolume { get; private set; }

    PlayerState currentState = PlayerState.Idle;

    /// <summary>
    /// Volumes are stored settings divided by ten, so a setting of 0 disables effects while 1 (0.1)
    /// already enables them.
    /// </summary>
    private bool isSoundEnabled
    {
        get { return SfxVolume > 0.05f; }
    }
	
	void CompileListOfSounds ()
	{
		// Rebuilt whenever effect objects may have changed; order matters because InternalUpdate
		// plays the first match.
		allSoundEffects = new [] {SfxFootsteps, SfxJump, SfxLanding, SfxSliding, SfxPushing, SfxPulling};
	}
	
	void Awake()
	{
		myTransform = transform;
		sfxSource = GetComponent<AudioSource> ();
		sfxSource.ignoreListenerPause = false;
		CompileListOfSounds();
        // A stored 7 becomes 0.7; Storage must be ready before this Awake runs.
        SfxVolume = Storage.Instance.Settings.SoundVolume / 10f;
        MusicVolume = Storage.Instance.Settings.MusicVolume / 10f;
        AmbientVolume = Storage.Instance.Settings.AmbientVolume / 10f;
    }
	
	void Update () {
		// Channels get the ambient level every frame so they can stop themselves when it is 0.05
		// or below.
		foreach (var channel in allSoundChannels)
		{
			channel.UpdateVolume(AmbientVolume);
		}
		
		// Moves this object, and so its effects source, to the active target each frame while a
		// level exists.
		if(LevelManager.Instance != null)
			myTransform.position = LevelManager.Instance.ActiveTarget.position;

		// Fade-in takes priority over fade-out through the else. Mathf.MoveTowards lands exactly
		// on its target, so the equality checks end each fade. At the default speeds a fade-in
		// from 0 takes 10 seconds (0.1 per second) and a fade-out 2 seconds (0.5).
		if(fadeInMusic)
		{
            currentMusicVolume = Mathf.MoveTowards(currentMusicVolume, 1, currentMusicFadeInSpeed * Time.deltaTime);
			if(currentMusicVolume == 1)
			{
				Trace.Log(TracingOptions.Sound, "Music running.");
				fadeInMusic = false;			
			} 
			MusicChannel.volume = currentMusicVolume*MusicVolume;
		}
		else if(fadeOutMusic)
		{
            currentMusicVolume = Mathf.MoveTowards(currentMusicVolume, 0, currentMusicFadeOutSpeed * Time.deltaTime);
			if(currentMusicVolume == 0)
			{
				Trace.Log(TracingOptions.Sound, "Music stopped.");
				fadeOutMusic = false;
				// Silence is the point where the queued track is swapped in or the channel is
				// stopped.
				PlayNextTrack();
			}
			MusicChannel.volume = currentMusicVolume*MusicVolume;
		}
		
		if(fadeInAuxMusic)
		{
            // The aux fade-in always uses the normal fade-in speed, while its fade-out uses the
            // shared current out speed.
            currentAuxMusicVolume = Mathf.MoveTowards(currentAuxMusicVolume, 1, MusicFadeInSpeed * Time.deltaTime);
			if(currentAuxMusicVolume == 1)
			{
				Trace.Log(TracingOptions.Sound, "Aux Music running.");
				fadeInAuxMusic = false;			
			} 
			MusicChannelAux.volume = currentAuxMusicVolume*MusicVolume;
		}
		else if(fadeOutAuxMusic)
		{
            currentAuxMusicVolume = Mathf.MoveTowards(currentAuxMusicVolume, 0, currentMusicFadeOutSpeed * Time.deltaTime);
			if(currentAuxMusicVolume == 0)
			{
				Trace.Log(TracingOptions.Sound, "Aux Music stopped.");
				fadeOutAuxMusic = false;
				// The aux clip stops at silence; the next FadeInMusicOnAuxChannel assigns and
				// restarts it.
				MusicChannelAux.Stop();
			}
			MusicChannelAux.volume = currentAuxMusicVolume*MusicVolume;
		}
	}
	
	public void InternalUpdate(PlayerState state, Vector3 playerPosition)
	{
		// Transitional states are ignored outright and do not update currentState, so returning to
		// the previous state plays nothing new.
		if (state == PlayerState.ApproachingLedge ||
			state == PlayerState.ReachedLedge ||
			state == PlayerState.Landing) return;

		// currentState only advances while effects are enabled. A state with no matching effect
		// stops the source and leaves it silent.
		if (isSoundEnabled && currentState != state) {
			currentState = state;
			sfxSource.Stop ();
			foreach (var sfx in allSoundEffects) {
				if (sfx.TargetState == state) {
					PlaySoundEffect (sfx);
					break;
				}
			}
		}
	}
	
	public void PlayLandingOnLedge()
	{
		PlaySoundEffect(SfxLandingOnLedge);
	}

    public void PlayClimbingSmallLedge()
    {
        PlaySoundEffect(SfxClimbingSmallLedge);
    }

    public void PlayGrab()
    {
        PlaySoundEffect(SfxGrab);
    }
    
    public void PlayRubble()
    {
        PlaySoundEffect(SfxRubble);
    }
    
    public void PlayRopeLeft()
    {
        PlaySoundEffect(SfxRopeLeft);
    }
    
    public void PlayRopeRight()
    {
        PlaySoundEffect(SfxRopeRight);
    }
    
    public void PlayCrash()
    {
        PlaySoundEffect(SfxMotorcycleCrash);
    }
    
    public void PlayCrack()
    {
        PlaySoundEffect(SfxCrack);
    }

    /// <summary>
    /// Skips the request while the hint cue is still sounding, so repeated calls do not restart it.
    /// </summary>
    public void PlayNoHintSound()
    {
        if (!HintSource.isPlaying)
        {
            PlayFromCustomSource(HintSource, SfxNoHint);
        }
    }

    public void PlayDeathSound()
    {
        PlayFromCustomSource(DeathCueSource, SfxDeath);
    }
    
    /// <summary>
    /// Sets every playback property from the effect before playing, so one source can be reused for
    /// different effects.
    /// </summary>
    public void PlayFromCustomSource (AudioSource source, SoundEffect soundEffect) {
        if (isSoundEnabled) {
            source.clip = soundEffect.Clip;
            source.loop = soundEffect.IsLoop;
            source.volume = soundEffect.Volume * SfxVolume;
            source.pitch = soundEffect.Pitch;
            source.Play();
        }
    }

    /// <summary>
    /// All one-shot helpers share sfxSource with state playback, so a one-shot replaces whatever
    /// state sound was playing on it.
    /// </summary>
    void PlaySoundEffect(SoundEffect soundEffect)
    {
        if (isSoundEnabled)
        {
            sfxSource.clip = soundEffect.Clip;
            sfxSource.loop = soundEffect.IsLoop;
            sfxSource.volume = soundEffect.Volume * SfxVolume;
            sfxSource.pitch = soundEffect.Pitch;
            sfxSource.Play();
        }
    }

    /// <summary>
    /// Affects only effects started afterwards; sources already playing keep the volume set when
    /// they started.
    /// </summary>
    public void UpdateSoundVolume(float volume)
    {
        SfxVolume = volume / 10f;
    }

    /// <summary>
    /// Sets the main channel straight to the new level without the fade factor. The aux channel
    /// takes the new level on its next fade step.
    /// </summary>
    public void UpdateMusicVolume(float volume)
    {
        MusicVolume = volume / 10f;
        MusicChannel.volume = MusicVolume;
    }

    public void UpdateAmbientVolume(float volume)
    {
        AmbientVolume = volume / 10f;
    }

    /// <summary>
    /// Copies the wheelchair clip and volume into the pushing and pulling effects, keeping their
    /// pitch, loop and target state. State playback uses the wheelchair sound from then on.
    /// </summary>
    public void TurnOnWheelchair()
    {
        SfxPulling.Clip = SfxPushing.Clip = SfxWheelchair.Clip;
        SfxPulling.Volume = SfxPushing.Volume = SfxWheelchair.Volume;
        CompileListOfSounds();
    }

    public void PlayMusic (Music music)
	{
		// Gas stress is layered: gas ambient plays on the main channel and the stress clip on the
		// aux channel.
		if(music == Music.GasStress)
		{
			music = Music.GasAmbient;
			PlayMusicOnAuxChannelInParallel(Music.GasStress);
		}
		nextTrack = music;
		
		// With nothing playing the track starts at once. Otherwise a different track waits for the
		// fade-out, and the same track is left running.
		if(currentTrack == Music.None)
		{
			currentMusicFadeInSpeed = MusicFadeInSpeed;
			PlayNextTrack();
		}	
		else
		{
			if(currentTrack != music)
			{
				FadeMusicOut();
			}
		}
			
		// Leaving gas music fades out any aux layer still playing.
		if(nextTrack != Music.GasAmbient)
		{
			if(MusicChannelAux.isPlaying)
			{
				FadeMusicOutOnAuxChannel();
			}
		}
	}
	
	public void PlayMusicOnAuxChannel (Music music)
	{
		// Queuing None makes the main fade-out end by stopping the main channel, leaving only the
		// aux track.
		nextTrack = Music.None;
		
		if(currentTrack != nextTrack)
		{
			FadeMusicOut();
		}
		
		FadeInMusicOnAuxChannel(music);
	}
	
	public void PlayMusicOnAuxChannelInParallel (Music music)
	{
		// Does nothing if the same clip is already playing on aux, so repeated calls do not
		// restart it.
		if(MusicChannelAux.clip == GetMusic(music) && MusicChannelAux.isPlaying)
			return;
		
		FadeInMusicOnAuxChannel(music);
	}
	
	public void FadeInMusicOnAuxChannel (Music music)
	{
		// Restarts the clip from the beginning and fades it up from the current aux level.
		MusicChannelAux.loop = true;
		MusicChannelAux.clip = GetMusic(music);
		MusicChannelAux.Play();
		fadeInAuxMusic = true;
		fadeOutAuxMusic = false;
	}


	
	public void FadeMusicOutOnAuxChannel ()
	{
		Trace.Log (TracingOptions.Sound, "Fading music out on aux channel.");
		fadeInAuxMusic = false;
		fadeOutAuxMusic = true;
		currentMusicFadeOutSpeed = MusicFadeOutSpeed;
	}
	
	public void FadeMusicOut ()
	{
		Trace.Log (TracingOptions.Sound, "Fading music out.");
		fadeInMusic = false;
		fadeOutMusic = true;
		currentMusicFadeOutSpeed = MusicFadeOutSpeed;
	}
	
	public void FadeMusicOutFast()
	{
		Trace.Log (TracingOptions.Sound, "Fading music out on all channels. Fast.");
		fadeInMusic = false;
		fadeOutMusic = true;
		
		fadeInAuxMusic = false;
		fadeOutAuxMusic = true;
		
		currentMusicFadeOutSpeed = MusicFastFadeOutSpeed;
	}
	
	void PlayNextTrack ()
	{
		// None stops the main channel outright instead of fading anything in.
		if(nextTrack == Music.None)
		{
			currentTrack = nextTrack;
			MusicChannel.Stop();
			return;
		}
		
		fadeInMusic = true;
		
		// For the same track as before, only the fade-in resumes, without restarting the clip.
		if(currentTrack == nextTrack)
			return;
		
		currentTrack = nextTrack;
		
		MusicChannel.loop = true;
		MusicChannel.clip = GetMusic(currentTrack);
		MusicChannel.Play();
	}
	
	/// <summary>
	/// Unlisted values, including None, fall back to the gameplay clip.
	/// </summary>
	AudioClip GetMusic (Music music)
	{
		switch(music)
		{
		case Music.Menu:
			return MusicMenu;
		case Music.Gameplay:
			return MusicGameplay;
		case Music.GasAmbient:
			return MusicGasAmbient;
		case Music.GasStress:
			return MusicGasStress;
		case Music.Motorcycle:
			return MusicMotorcycle;
		case Music.Umbrella:
			return MusicUmbrella;
		case Music.Climax:
			return MusicClimax;
		case Music.FinalePartA:
			return MusicFinalePartA;
		case Music.FinalePartB:
			return MusicFinalePartB;
		default:
			return MusicGameplay;
		}
	}
}
