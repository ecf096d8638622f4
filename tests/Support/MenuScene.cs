// Test support: the objects of the IntroCinematics scene (intro, main menu, street selection, and the
// options and controls menu prefabs) with the fields the inspector sets; sprites and clips are blank
// placeholders. Steam is paid here, as InputController reads the overlay through Steamworks.
using System.Linq;
using UnityEngine;

public class MenuScene
{
    public readonly CinematicsSceneBehaviour Cinematics;
    public readonly MenuButtonsController Controller;
    public readonly MainMenuButtonBehaviour[] Buttons;
    public readonly SelectionController Selection;
    public readonly SoundSystem Sound;
    public readonly Transform Camera;
    public readonly Transform[] Levels;

    /// <summary>
    /// Parents the new object under parent, or leaves it at the root when parent is null. Passing
    /// active false means scripts added later do not wake until something activates the object.
    /// </summary>
    public static GameObject Make(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.parent = parent;
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Always builds an active object and returns only the added component; reach the object
    /// through its gameObject.
    /// </summary>
    public static T Make<T>(string name, Transform parent = null) where T : Component
    {
        return Make(name, parent).AddComponent<T>();
    }

    /// <summary>
    /// The FadeoutSprite child exists before FaderBehaviour is added, so the sprite is already in
    /// place when the behaviour wakes.
    /// </summary>
    public static FaderBehaviour Fader(Transform parent = null)
    {
        GameObject fader = Make("Fader", parent);
        Make<SpriteRenderer>("FadeoutSprite", fader.transform);
        return fader.AddComponent<FaderBehaviour>();
    }

    /// <summary>
    /// Finds the sprite by the child name that Fader gives it; renaming either side makes FindChild
    /// return null and GetComponent throw.
    /// </summary>
    public static SpriteRenderer FadeSprite(FaderBehaviour fader)
    {
        return fader.transform.FindChild("FadeoutSprite").GetComponent<SpriteRenderer>();
    }

    /// <summary>
    /// Each call makes a new SoundEffect, so two effects never share an instance even when they
    /// name the same clip.
    /// </summary>
    public static SoundEffect Effect(string name)
    {
        return new SoundEffect { Clip = Host.Asset<AudioClip>(name) };
    }

    /// <summary>Builds the scene with the saved PlayIntro and runs its first frame (Start).</summary>
    public MenuScene(bool playIntro = false)
    {
        // Stored as 1 or 0 before anything is built, so the scene's Start reads it during the
        // frame run at the end of the constructor.
        Storage.Instance.Settings.PlayIntro = playIntro ? 1 : 0;
        // The Steamworks object is created before InputController is added, so it already exists
        // when the controller wakes.
        SteamBridge.SteamBridgeSetPaid(true);
        new GameObject("Steamworks").AddComponent<Steamworks>();
        GameObject input = Make("InputController");
        // The joystick and jump button are children of the input object and exist before
        // InputController is added to it.
        Make<GUITexture>("Joystick", input.transform).gameObject.AddComponent<TouchInputBehaviour>();
        Make<GUITexture>("JumpButton", input.transform).gameObject.AddComponent<TouchButtonBehaviour>();
        input.AddComponent<InputController>();

        GameObject rig = Make("CameraRig");
        Camera = Make("MainCamera", rig.transform).transform;
        // Camera.main finds a camera by this tag.
        Camera.gameObject.tag = "MainCamera";
        Camera.gameObject.AddComponent<Camera>();

        GameObject sound = Make("SoundSystem");
        sound.AddComponent<AudioSource>();
        Sound = sound.AddComponent<SoundSystem>();
        // An empty array rather than null, so code that loops over the channels runs zero times.
        Sound.allSoundChannels = new SoundChannel[0];
        Sound.MusicChannel = Make<AudioSource>("Music", sound.transform);
        Sound.MusicChannelAux = Make<AudioSource>("MusicAux", sound.transform);
        Sound.MusicMenu = Host.Asset<AudioClip>("MenuMusic");
        FaderBehaviour fader = Fader();

        GameObject menu = Make("Menu");
        GameObject main = Make("MainMenu", menu.transform);
        GameObject street = Make("StreetSelection", menu.transform, false);
        // Array order sets each button's index: 0 Resume (the default), 1 Select, 2 Options, 3
        // Exit. OpenSelection and OpenOptions count Down presses from Resume by these indexes, and
        // Thin reads the first child, the Thin sprite added before Label.
        Buttons = new[] { MenuButton.Resume, MenuButton.Select, MenuButton.Options, MenuButton.Exit }.Select(id =>
        {
            GameObject button = Make(id.ToString(), main.transform);
            button.AddComponent<BoxCollider2D>();
            Make<SpriteRenderer>("Thin" + id, button.transform);
            Make<SpriteRenderer>("Label", button.transform);
            var behaviour = button.AddComponent<MainMenuButtonBehaviour>();
            behaviour.Button = id;
            behaviour.IsDefault = id == MenuButton.Resume;
            return behaviour;
        }).ToArray();

        GameObject cinematics = Make("Cinematics");
        Controller = cinematics.AddComponent<MenuButtonsController>();
        Controller.Source = cinematics.AddComponent<AudioSource>();
        Controller.SoundSystem = Sound;
        Controller.ButtonChange = Effect("Change");
        Controller.ButtonClick = Effect("Click");
        Controller.Buttons = Buttons;
        Cinematics = cinematics.AddComponent<CinematicsSceneBehaviour>();
        // Each button's Cinematics link can only be set after CinematicsSceneBehaviour exists,
        // hence this second pass over Buttons.
        foreach (MainMenuButtonBehaviour button in Buttons) button.Cinematics = Cinematics;
        CinematicsSceneBehaviour c = Cinematics;
        c.MainMenu = main;
        c.StreetSelectionMenu = street;
        c.Menu = menu;
        c.OptionsMenuPrefab = OptionsPrefab();
        c.SoundSystem = Sound;
        c.Fader = fader;
        // The shaker sits on the rig, the camera's parent, so shaking moves the rig and the camera
        // follows.
        c.Shaker = rig.AddComponent<ShakeBehaviour>();
        c.Man = Actor("Man", "ManFirstHit", "ManSecondHit");
        c.Kid = Actor("Kid", "KidFirstHit", "KidSecondHit");
        c.Skirt = Make("Skirt");
        c.HeadGearLeft = Make("HeadGearLeft");
        c.HeadGearRight = Make("HeadGearRight");
        // Crack and OpenCrack start inactive, and nothing on them wakes until a script shows them.
        c.Crack = Make("Crack", null, false);
        c.OpenCrack = Make("OpenCrack", null, false);
        c.ExplosionEffect = Make<ParticleSystem>("Explosion");
        c.Bag = Make<Rigidbody2D>("Bag");
        // Kinematic, so gravity does not move the bag while the scene runs.
        c.Bag.isKinematic = true;
        c.CameraPosition = Camera;
        c.CameraTargetPosition = Make("CameraTarget").transform;
        // Ten units right of the camera's start at the origin, so any camera move toward it can be
        // measured.
        c.CameraTargetPosition.position = new Vector3(10, 0, 0);
        c.FirstCrash = Effect("FirstCrash");
        c.SecondCrash = Effect("SecondCrash");
        // Three inactive shards with Speed (1, 2), (2, 2) and (3, 2); index i gives an x speed of
        // i + 1.
        c.Shards = Enumerable.Range(0, 3).Select(i =>
        {
            GameObject shard = Make("Shard" + i, null, false);
            shard.AddComponent<Rigidbody2D>();
            var behaviour = shard.AddComponent<ShardBehaviour>();
            behaviour.Speed = new Vector2(i + 1, 2);
            return behaviour;
        }).ToArray();

        // Five level markers 10 units apart: Level0 at (0, -20, -10) through Level4 at (40, -20,
        // -10). Each has a collider and a Sign sprite child.
        Levels = Enumerable.Range(0, 5).Select(i =>
        {
            GameObject level = Make("Level" + i);
            level.transform.position = new Vector3(10 * i, -20, -10);
            level.AddComponent<BoxCollider2D>();
            Make<SpriteRenderer>("Sign", level.transform);
            return level.transform;
        }).ToArray();
        // Added to the inactive StreetSelection object, so the controller does not wake until that
        // menu is shown.
        Selection = street.AddComponent<SelectionController>();
        Selection.MainMenuController = Cinematics;
        Selection.SoundSystem = Sound;
        Selection.Source = street.AddComponent<AudioSource>();
        Selection.ButtonChange = Effect("Change");
        Selection.ButtonClick = Effect("Click");
        Selection.ButtonFailure = Effect("Failure");
        Selection.CameraPosition = Camera;
        Selection.Fader = fader;
        Selection.Levels = Levels;
        // Each arrow's object name and Command are the same string.
        Selection.LeftArrow = Arrow(street, "Previous");
        Selection.AcceptButton = Arrow(street, "SelectLevel");
        Selection.CancelButton = Arrow(street, "Back");
        Selection.RightArrow = Arrow(street, "Next");
        // Runs only after every field is wired, so each Start sees a complete scene.
        Host.Frame();
    }

    /// <summary>
    /// Clips are registered by name on the Animation, so code that plays them by those names finds
    /// them.
    /// </summary>
    static Transform Actor(string name, params string[] clips)
    {
        GameObject actor = Make(name);
        actor.AddComponent<AnimationCallbackBehaviour>();
        Animation animation = actor.AddComponent<Animation>();
        foreach (string clip in clips) Host.Clip(animation, clip);
        return actor.transform;
    }

    /// <summary>
    /// Controller points at the street object, not at SelectionController, and the Secondary sprite
    /// is a child of the arrow.
    /// </summary>
    static SelectionButtonBehaviour Arrow(GameObject street, string command)
    {
        GameObject arrow = Make(command, street.transform);
        arrow.AddComponent<SpriteRenderer>();
        arrow.AddComponent<BoxCollider2D>();
        var button = arrow.AddComponent<SelectionButtonBehaviour>();
        button.Controller = street;
        button.Command = command;
        button.SecondarySprite = Make<SpriteRenderer>("Secondary", arrow.transform);
        return button;
    }

    /// <summary>
    /// Unlike the main menu's controller, these prefab controllers get no SoundSystem.
    /// </summary>
    static MenuButtonsController MenuPrefab(GameObject prefab)
    {
        var controller = prefab.AddComponent<MenuButtonsController>();
        controller.Source = prefab.AddComponent<AudioSource>();
        controller.ButtonChange = Effect("Change");
        controller.ButtonClick = Effect("Click");
        return controller;
    }

    /// <summary>
    /// Each button gets a sprite and a collider before its script is added.
    /// </summary>
    static T Button<T>(GameObject prefab, string name) where T : MenuButtonBehaviour
    {
        GameObject button = Make(name, prefab.transform);
        button.AddComponent<SpriteRenderer>();
        button.AddComponent<BoxCollider2D>();
        return button.AddComponent<T>();
    }

    /// <summary>Options menu buttons in their order; the first is the default.</summary>
    public static readonly OptionsMenuButton[] OptionsOrder =
    {
        OptionsMenuButton.Sound, OptionsMenuButton.Music, OptionsMenuButton.Ambient, OptionsMenuButton.Character,
        OptionsMenuButton.Controller, OptionsMenuButton.Return, OptionsMenuButton.Exit,
    };

    /// <summary>
    /// The controls prefab is built first because the options menu keeps it as ControlsMenuPrefab.
    /// Its controller has one button, Back.
    /// </summary>
    public static GameObject OptionsPrefab()
    {
        GameObject controls = Host.Prefab("ControlsMenu");
        MenuButtonsController controlsController = MenuPrefab(controls);
        var controlsMenu = controls.AddComponent<ControlsMenuBehaviour>();
        var back = Button<ControlsMenuButtonBehaviour>(controls, "Back");
        back.Controller = controlsMenu;
        controlsController.Buttons = new MenuButtonBehaviour[] { back };

        GameObject prefab = Host.Prefab("OptionsMenu");
        MenuButtonsController controller = MenuPrefab(prefab);
        var options = prefab.AddComponent<OptionsMenuBehaviour>();
        controller.Buttons = OptionsOrder.Select(id =>
        {
            var button = Button<OptionsButtonBehaviour>(prefab, id.ToString());
            button.Controller = options;
            button.ButtonId = id;
            // Only Sound, the first entry of OptionsOrder, is the default.
            button.IsDefault = id == OptionsOrder[0];
            return (MenuButtonBehaviour)button;
        }).ToArray();
        options.SoundIcon = Make<SpriteRenderer>("SoundIcon", prefab.transform);
        options.SoundBackground = Make<SpriteRenderer>("SoundBackground", prefab.transform);
        options.MusicIcon = Make<SpriteRenderer>("MusicIcon", prefab.transform);
        options.MusicBackground = Make<SpriteRenderer>("MusicBackground", prefab.transform);
        options.AmbientIcon = Make<SpriteRenderer>("AmbientIcon", prefab.transform);
        options.AmbientBackground = Make<SpriteRenderer>("AmbientBackground", prefab.transform);
        options.CharacterSelectorIcon = Make("CharacterSelectorIcon", prefab.transform);
        options.CharacterSelectorBackground = Make<SpriteRenderer>("CharacterSelectorBackground", prefab.transform);
        options.CharacterIcon_Boy = Make<SpriteRenderer>("Boy", prefab.transform);
        options.CharacterIcon_Girl = Make<SpriteRenderer>("Girl", prefab.transform);
        options.Fader = Fader(prefab.transform);
        // The options fader is a child of the prefab and is set to paused mode.
        options.Fader.PausedMode = true;
        options.ControlsMenuPrefab = controls;
        return prefab;
    }

    /// <summary>
    /// button is an index into Buttons: 0 Resume, 1 Select, 2 Options, 3 Exit.
    /// </summary>
    public SpriteRenderer Thin(int button)
    {
        return Buttons[button].transform.GetChild(0).GetComponent<SpriteRenderer>();
    }

    public static void Press(KeyCode key, int times = 1)
    {
        // A times of zero or less sends no key.
        for (int i = 0; i < times; i++) Host.Press(key);
    }

    /// <summary>Down to Options and Return, as a player would; returns the menu once it has started.</summary>
    public OptionsMenuBehaviour OpenOptions()
    {
        // Two Down presses move from Resume (index 0) to Options (index 2). FindObjectOfType
        // returns null if Return did not instantiate the menu.
        Press(KeyCode.DownArrow, 2);
        Press(KeyCode.Return);
        return Object.FindObjectOfType<OptionsMenuBehaviour>();
    }

    public void OpenSelection()
    {
        // One Down press moves from Resume to Select, then Return confirms it.
        Press(KeyCode.DownArrow);
        Press(KeyCode.Return);
    }
}
