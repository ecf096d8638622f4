/*
 * Runs the title scene with its optional intro cutscene and its menu. Start caches components,
 * connects the man's and kid's animation events to the wall-hit handlers, starts the menu music,
 * dresses the avatar from the stored character id, fades in, and plays the intro only when the
 * stored setting asks for it. The intro is a coroutine that schedules camera drift, sounds,
 * shakes, animations and fades on fixed delays, while the characters' animation events add cracks,
 * particles and shards. Finishing the intro stores that it has been seen and loads the Main level.
 * Menu input arrives through OnButtonPressed and OnButtonSelected.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CinematicsSceneBehaviour : MonoBehaviour
{
    /****************************************************************************************************
     * Editor Data
     ****************************************************************************************************/
    public float                CameraSpeed = 0.05f;

    public GameObject           MainMenu;
    public GameObject           StreetSelectionMenu;
    /// <summary>
    /// Root of the menu UI that PlayIntro hides while the cutscene runs.
    /// </summary>
    public GameObject           Menu;
    public GameObject           OptionsMenuPrefab;
    
    public SoundSystem          SoundSystem;
    public FaderBehaviour       Fader;
    public ShakeBehaviour       Shaker;
    public Transform            Man;
    public Transform            Kid;
    public GameObject           Skirt;
    public GameObject           HeadGearLeft;
    public GameObject           HeadGearRight;
    public GameObject           Crack;
    public GameObject           OpenCrack;
    public ParticleSystem       ExplosionEffect;
    public Rigidbody2D          Bag;

    /// <summary>
    /// The camera transform that Update moves toward CameraTargetPosition while animateCamera is
    /// set.
    /// </summary>
    public Transform            CameraPosition;
    public Transform            CameraTargetPosition;

    public SoundEffect          FirstCrash;
    public SoundEffect          SecondCrash;

    public ShardBehaviour[]     Shards;

    /****************************************************************************************************
     * Private Data
     ****************************************************************************************************/
    private Vector3     cameraDirection;
    /// <summary>
    /// The man's and kid's animation-event relays, whose callbacks are replaced in Start.
    /// </summary>
    private AnimationCallbackBehaviour  ManAnimationEvents;
    private AnimationCallbackBehaviour  KidAnimationEvents;

    private AudioSource    myAudioSource;

    private bool        animateCamera           = false;
    /// <summary>
    /// Set by PlayIntro just before it starts PlayAnimations, so the cutscene first waits 3 seconds
    /// for the 3-second fade-in from Start to end.
    /// </summary>
    private bool        playingForTheFirstTime;
    /// <summary>
    /// Read by AdjustMainScreenCharacterAvatarForSecondAnimation, so the mid-intro outfit change
    /// uses the id the avatar was dressed with, not a newer stored one.
    /// </summary>
    private int         lastKnownCharacterId;

    private MenuButtonsController   menuController;

    /****************************************************************************************************
     * Protected methods
     ****************************************************************************************************/
    void Start()
    {
        myAudioSource = GetComponent<AudioSource>();

        menuController = GetComponent<MenuButtonsController>();

        // The vector is not normalized, so the drift speed grows with the start-to-target
        // distance. At CameraSpeed 0.05 the camera covers 1/20 of the offset per second and would
        // need 20 seconds to reach the target.
        cameraDirection = CameraTargetPosition.position - CameraPosition.position;

        ManAnimationEvents = Man.GetComponent<AnimationCallbackBehaviour>();
        // Assigning with = replaces any earlier handler on the relay.
        ManAnimationEvents.OnAnimationEvent = OnManHitsWall;

        KidAnimationEvents = Kid.GetComponent<AnimationCallbackBehaviour>();
        KidAnimationEvents.OnAnimationEvent = OnKidHitsWall;

        SoundSystem.PlayMusic(Music.Menu);

        SetupMainScreenCharacterAvatar();

        Fader.FadeIn(3.0f);
	
        // OnIntroFinished sets this setting to PlayIntroNo, so the intro plays once until the
        // setting is changed again.
        if (Storage.Instance.Settings.PlayIntro == Constants.PlayIntroYes) PlayIntro();
    }

    void Update()
    {
        if (animateCamera == true)
        {
            // Multiplying by Time.deltaTime makes the drift depend on elapsed time rather than
            // frame rate.
            CameraPosition.Translate(cameraDirection * CameraSpeed * Time.deltaTime);
        }
    }
	
    /****************************************************************************************************
     * Private methods
     ****************************************************************************************************/
    private IEnumerator PlayAnimations()
    {
        if (playingForTheFirstTime == true)
        {
            yield return new WaitForSeconds(3.0f);
        }

        // Timeline measured from this point: crash sound at 1.2 s, first hit at 3.0 s with a 1 s
        // fade-out, fade-in and second hit at 6.0 s, crashes at 8.0 s and 8.8 s, and the final
        // fade-out starting at 9.5 s.
        animateCamera = true;

        yield return new WaitForSeconds(1.2f);
        
        SoundSystem.PlayFromCustomSource(myAudioSource, FirstCrash);

        yield return new WaitForSeconds(1.8f);

        Shaker.Shake(0.5f);
        Man.animation.Play("ManFirstHit");
        Kid.animation.Play("KidFirstHit");

        // Turning kinematic off hands the bag to the 2D physics simulation.
        Bag.isKinematic = false;

        // Nothing happens when this fade ends; the next step is timed by the following wait.
        Fader.FadeOut(1.0f, delegate { });

        yield return new WaitForSeconds(3.0f);

        // The outfit swap happens while the screen is faded out, between the two hits.
        AdjustMainScreenCharacterAvatarForSecondAnimation();
        Fader.FadeIn(1.0f);

        Man.animation.Play("ManSecondHit");
        Kid.animation.Play("KidSecondHit");

        yield return new WaitForSeconds(2.0f);

        SoundSystem.PlayFromCustomSource(myAudioSource, FirstCrash);

        yield return new WaitForSeconds(0.8f);

        SoundSystem.PlayFromCustomSource(myAudioSource, SecondCrash);

        yield return new WaitForSeconds(0.7f);

        // Level loading waits until the final fade has finished.
        Fader.FadeOut(1.0f, delegate { OnIntroFinished(); });        
    }

    private void OnManHitsWall()
    {
        Shaker.Shake(0.2f);
        Crack.SetActive(true);
    }

    private void OnKidHitsWall()
    {
        Shaker.Shake(0.2f);

        // Stops the camera drift at the moment of the kid's impact.
        animateCamera = false;

        // Emits 10 particles in a single burst.
        ExplosionEffect.Emit(10);
        OpenCrack.SetActive(true);

        foreach (ShardBehaviour shard in Shards)
        {
            shard.Launch();
        }
    }

    private void OnIntroFinished()
    {
        // The setting is saved before the level loads, so the next Start skips the intro.
        Storage.Instance.Settings.PlayIntro = Constants.PlayIntroNo;
        Storage.Instance.Save();

        Application.LoadLevel("Main");
    }

    public void OnButtonPressed(MenuButton buttonId)
    {
        // The controller is disabled right away, so presses during a fade or while a submenu is
        // open are ignored until something calls Enable.
        if (menuController.enabled == true)
        {
            menuController.Disable();
            SoundSystem.PlayFromCustomSource(myAudioSource, menuController.ButtonClick);

            switch (buttonId)
            {
                case MenuButton.Resume:
                SoundSystem.PlayMusic(Music.None);
                Fader.FadeOut(1.0f, delegate { Application.LoadLevel("Main"); });
                break;
                case MenuButton.Select:
                ShowStreetSelectionMenu();
                break;
                case MenuButton.Options:
                // Spawns the options menu at the camera's x and y with z fixed at -1. The
                // controller stays disabled until OnOptionsMenuClosed runs.
                Vector3 position = CameraPosition.position;
                position.z = -1;
                OptionsMenuBehaviour optionsMenuBehaviour = ((GameObject)Instantiate(OptionsMenuPrefab, position, Quaternion.identity)).GetComponent<OptionsMenuBehaviour>();
                optionsMenuBehaviour.SetSoundSystem(SoundSystem);
                optionsMenuBehaviour.OnMenuClosed = OnOptionsMenuClosed;
                break;
                case MenuButton.Exit:
                Application.Quit();
                break;
            }
        }
    }

    /// <summary>
    /// Re-reads the stored character id, so the avatar matches whatever is stored when the options
    /// menu closes.
    /// </summary>
    private void OnOptionsMenuClosed()
    {
        menuController.Enable();
        SetupMainScreenCharacterAvatar();
    }

    private void SetupMainScreenCharacterAvatar()
    {
        lastKnownCharacterId = Storage.Instance.Settings.CharacterId;

        // Ids other than 0 and 1 leave the outfit objects as they are.
        if (lastKnownCharacterId == 0)
        {
            Skirt.SetActive(false);
            HeadGearLeft.SetActive(false);
            HeadGearRight.SetActive(false);
        }
        else if (lastKnownCharacterId == 1)
        {
            Skirt.SetActive(true);
            HeadGearLeft.SetActive(true);
            HeadGearRight.SetActive(false);
        }
    }

    private void AdjustMainScreenCharacterAvatarForSecondAnimation()
    {
        // For id 1, the head gear moves from the left object to the right one. Id 0 needs no
        // change.
        if (lastKnownCharacterId == 0)
        {
            // nothing to change
        }
        else if (lastKnownCharacterId == 1)
        {
            HeadGearLeft.SetActive(false);
            HeadGearRight.SetActive(true);
        }
    }

    public void OnButtonSelected(MenuButton buttonId)
    {
        if (menuController != null)
        {
            // Unselects every button except the one just selected. The selected button itself is
            // not touched here.
            foreach (MainMenuButtonBehaviour menuButton in menuController.Buttons)
            {
                if (menuButton.Button != buttonId)
                {
                    menuButton.Unselect();
                }
            }

            SoundSystem.PlayFromCustomSource(myAudioSource, menuController.ButtonChange);
        }
    }

    private void ShowStreetSelectionMenu()
    {
        // The controller remains disabled from OnButtonPressed while the street menu is shown.
        // ShowMainMenu enables it again.
        MainMenu.SetActive(false);
        StreetSelectionMenu.SetActive(true);
    }

    public void ShowMainMenu()
    {
        MainMenu.SetActive(true);
        StreetSelectionMenu.SetActive(false);
        menuController.Enable();
    }

    public void PlayIntro()
    {
        Menu.SetActive(false);
        playingForTheFirstTime = true;
        menuController.Disable();
        StartCoroutine(PlayAnimations());
    }
}
