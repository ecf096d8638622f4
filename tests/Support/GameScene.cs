// Test support: the gameplay scene, built in code as the level scene and its prefabs would hold it.
// - new GameScene(levels = 3) builds it with Steam paid; LevelManager.Start runs in the first Host.Frame(), so change
//   Storage.Instance.Settings or the level prefabs (Levels[i]; add parts with Node/Hidden) before that frame.
// - Level prefab "LevelN" (20 units long): Ground (box, top at y 0, layer Terrain), Checkpoint at x 1 (music Gameplay
//   on even levels, Climax on odd), LevelEndPoint at x 20, a camera and a background breadcrumb.
// - Player: sensors on layer Terrain, FootSensor (0, 0.1) down, HipSensor (0.1, 0.8) and HeadSensor (0.1, 1.5) right;
//   a "Hands" child tagged Player (what touches ropes); Armature with the bones, Trail, Skirt and Hair.
// - Fields: LevelManager, CameraMan, Fadeout, Shaker, SoundSystem, HintDialog, Rubble, InputController, Background and
//   the prefabs; Character, Body, Animator, Ragdoll, CurrentLevel, NextLevel read LevelManager's live objects.
// - StartBesideBox() starts the scene with a draggable box at the character's hip.
// - Play("Idle") plays that "Base Layer." state on the character. The start fades in for 5 s (a death before that
//   reloads at once). OptionsMenuPrefab is left unset.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class GameScene
{
    public const int PlayerLayer = 8, Terrain = 9;
    public static readonly string[] Bones = { "Body", "Head", "LeftUpperArm", "LeftLowerArm", "LeftUpperLeg", "LeftLowerLeg", "RightUpperArm", "RightLowerArm", "RightUpperLeg", "RightLowerLeg" };

    public LevelManager LevelManager;
    public CameraMan CameraMan;
    public SpriteRenderer Fadeout;
    public ShakeBehaviour Shaker;
    public SoundSystem SoundSystem;
    public HintDialog HintDialog;
    public Rubble Rubble;
    public InputController InputController;
    public BackgroundBehaviour Background;
    public GameObject PlayerPrefab, StuntDoublePrefab, RagdollPrefab;
    public GameObject[] Levels;

    public CharacterBehaviour Character { get { return Field<CharacterBehaviour>("characterBehaviour"); } }
    public Rigidbody2D Body { get { return Character.rigidbody2D; } }
    public Animator Animator { get { return Character.GetComponent<Animator>(); } }
    public GameObject Ragdoll { get { return Field<GameObject>("ragdoll"); } }
    public GameObject CurrentLevel { get { return Field<GameObject>("currentLevel"); } }
    public GameObject NextLevel { get { return Field<GameObject>("nextLevel"); } }

    public GameScene(int levels = 3)
    {
        new GameObject("Storage").AddComponent<Storage>();
        SteamBridge.SteamBridgeSetPaid(true);
        new GameObject("Steamworks").AddComponent<Steamworks>();
        var roots = new List<GameObject>();
        Func<string, GameObject> root = name => { GameObject r = Node(name); roots.Add(r); return r; };

        root("PhysicsParameters").AddComponent<PhysicsParameters>();
        GameObject camera = root("Main Camera");
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>();
        Fadeout = Node("FadeoutSprite", camera).AddComponent<SpriteRenderer>();
        CameraMan = camera.AddComponent<CameraMan>();
        Shaker = camera.AddComponent<ShakeBehaviour>();

        GameObject sound = root("SoundSystem");
        sound.AddComponent<AudioSource>();
        SoundSystem = Fill(sound.AddComponent<SoundSystem>());
        SoundSystem.allSoundChannels = new SoundChannel[0];

        HintDialog = Fill(root("HintDialog").AddComponent<HintDialog>());
        GameObject button = Node("HintButton", HintDialog.gameObject);
        button.AddComponent<AudioSource>();
        HintDialog.Button = Fill(button.AddComponent<HintButtonBehaviour>());

        Rubble = root("Rubble").AddComponent<Rubble>();
        Rubble.Dust = Node("Dust", Rubble.gameObject).AddComponent<ParticleSystem>();
        Rubble.Rubbles = Enumerable.Range(0, 4).Select(i =>
        {
            GameObject piece = Node("Piece" + i, Rubble.gameObject);
            piece.AddComponent<SpriteRenderer>().enabled = false;
            piece.AddComponent<Rigidbody2D>().isKinematic = true;
            piece.SetActive(false);
            return piece.transform;
        }).ToArray();

        InputController = root("InputController").AddComponent<InputController>();
        InputController.HintDialog = HintDialog;
        InputController.AllowPauseMenu = true;
        GameObject joystick = Node("Joystick", InputController.gameObject), jump = Node("JumpButton", InputController.gameObject);
        joystick.AddComponent<GUITexture>();
        joystick.AddComponent<TouchInputBehaviour>();
        jump.AddComponent<GUITexture>();
        jump.AddComponent<TouchButtonBehaviour>();

        Background = root("Background").AddComponent<BackgroundBehaviour>();
        RagdollPrefab = BuildRagdoll();
        PlayerPrefab = BuildPlayer();
        StuntDoublePrefab = BuildStuntDouble();
        Levels = Enumerable.Range(0, levels).Select(BuildLevel).ToArray();

        LevelManager = root("LevelManager").AddComponent<LevelManager>();
        LevelManager.Player = PlayerPrefab;
        LevelManager.StuntDoublePrefab = StuntDoublePrefab;
        LevelManager.SoundSystem = SoundSystem;
        LevelManager.Rubble = Rubble;
        LevelManager.HintDialog = HintDialog;
        LevelManager.Levels = Levels;
        foreach (GameObject r in roots) r.SetActive(true);
    }

    /// <summary>A new object at (x, y) under parent; without a parent an inactive root, to activate once built.</summary>
    public static GameObject Node(string name, GameObject parent = null, float x = 0, float y = 0, string tag = "Untagged", int layer = 0)
    {
        var go = new GameObject(name) { tag = tag, layer = layer };
        if (parent == null) go.SetActive(false);
        else go.transform.parent = parent.transform;
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    public void Play(string state, float length = 1f)
    {
        Host.PlayState(Animator, "Base Layer." + state, length);
    }

    T Field<T>(string name)
    {
        return (T)typeof(LevelManager).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(LevelManager);
    }

    /// <summary>Adds a draggable box (mass 10) beside the checkpoint of level 0, runs the first frame and plays Idle: the live box is
    /// where the hip sensor finds it, to take with the Hold input.</summary>
    public Rigidbody2D StartBesideBox()
    {
        GameObject box = Node("Box", Levels[0], 1.45f, 0.5f, "Box", Terrain);
        box.AddComponent<BoxCollider2D>().size = new Vector2(0.6f, 1);
        box.AddComponent<Rigidbody2D>().mass = 10;
        var draggable = box.AddComponent<DraggableBehaviour>();
        draggable.AnchorPoint = new Vector2(-0.3f, 0);
        draggable.SpringLength = 0.5f;
        Host.Frame();
        Play("Idle");
        return CurrentLevel.transform.FindChild("Box").rigidbody2D;
    }

    /// <summary>A part of the current level with a box collider, an audio source and script T, its sounds filled.</summary>
    public T Part<T>(string name = "Trigger", string tag = "Untagged") where T : Component
    {
        GameObject go = Node(name, CurrentLevel, tag: tag);
        go.AddComponent<BoxCollider2D>();
        go.AddComponent<AudioSource>();
        return Fill(go.AddComponent<T>());
    }

    /// <summary>Gives every unset sprite, audio source, sound effect and clip field of the component one of its own.</summary>
    public static T Fill<T>(T component) where T : Component
    {
        foreach (FieldInfo field in typeof(T).GetFields())
        {
            if (field.GetValue(component) != null) continue;
            Type type = field.FieldType;
            PlayerState state;
            if (type == typeof(AudioClip)) field.SetValue(component, Host.Asset<AudioClip>(field.Name));
            else if (type == typeof(SpriteRenderer)) field.SetValue(component, Node(field.Name, component.gameObject).AddComponent<SpriteRenderer>());
            else if (type == typeof(AudioSource)) field.SetValue(component, Node(field.Name, component.gameObject).AddComponent<AudioSource>());
            else if (type == typeof(SoundEffect))
                field.SetValue(component, new SoundEffect
                {
                    Clip = Host.Asset<AudioClip>(field.Name),
                    TargetState = field.Name == "SfxFootsteps" ? PlayerState.Running : field.Name == "SfxJump" ? PlayerState.Jumping
                        : Enum.TryParse(field.Name.Substring(3), out state) ? state : PlayerState.InTransition
                });
        }
        return component;
    }

    public static GameObject Hidden(string name, GameObject parent)
    {
        GameObject go = Node(name, parent);
        go.SetActive(false);
        return go;
    }

    GameObject BuildRagdoll()
    {
        GameObject prefab = Host.Prefab("Ragdoll");
        var ragdoll = prefab.AddComponent<Ragdoll>();
        foreach (string bone in Bones)
        {
            GameObject part = Node(bone, prefab);
            part.AddComponent<Rigidbody2D>().isKinematic = true;
            part.AddComponent<HingeJoint2D>().enabled = false;
        }
        ragdoll.Skirt = Hidden("Skirt", prefab);
        ragdoll.HairLeft = Hidden("HairLeft", prefab);
        ragdoll.HairRight = Hidden("HairRight", prefab);
        return prefab;
    }

    /// <summary>What the character and its stunt double share: animator, state machine, mortality and an armature of bones.</summary>
    GameObject BuildAvatar(string name)
    {
        GameObject prefab = Host.Prefab(name);
        prefab.tag = name;
        prefab.layer = PlayerLayer;
        prefab.AddComponent<Animator>();
        prefab.AddComponent<StateMachineBehaviour>();
        var mortal = prefab.AddComponent<MortalBehaviour>();
        mortal.RagdollPrefab = RagdollPrefab;
        GameObject armature = Node("Armature", prefab);
        for (int i = 0; i < Bones.Length; i++)
            typeof(MortalBehaviour).GetField(Bones[i] + "Bone").SetValue(mortal, Node(Bones[i], armature, 0, 0.1f * i).transform);
        return prefab;
    }

    GameObject BuildPlayer()
    {
        GameObject prefab = BuildAvatar("Player");
        prefab.AddComponent<Rigidbody2D>().fixedAngle = true;
        prefab.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 1.6f);
        prefab.AddComponent<SpringJoint2D>().enabled = false;
        prefab.AddComponent<SmoothRigidbodyDynamicRendering>();
        AddSensor(prefab, "FootSensor", 0, 0.1f, Direction.Down, 0.5f, 0.15f).CheckFallout = true;
        AddSensor(prefab, "HeadSensor", 0.1f, 1.5f, Direction.Right, 0.4f, 0.3f);
        AddSensor(prefab, "HipSensor", 0.1f, 0.8f, Direction.Right, 0.4f, 0.3f);
        GameObject armature = prefab.transform.FindChild("Armature").gameObject;
        Node("Trail", armature).AddComponent<ParticleSystem>();
        Node("Hands", prefab, 0, 1.2f, "Player", PlayerLayer).AddComponent<BoxCollider2D>().size = new Vector2(0.3f, 0.3f);
        var character = prefab.AddComponent<CharacterBehaviour>();
        character.Skirt = Node("Skirt", armature);
        character.Skirt.AddComponent<SkirtBehaviour>();
        character.Hair = Node("Hair", armature);
        character.Hair.AddComponent<HairBehaviour>();
        return prefab;
    }

    static Sensor AddSensor(GameObject character, string name, float x, float y, Direction direction, float range, float threshold)
    {
        var sensor = Node(name, character, x, y).AddComponent<Sensor>();
        sensor.Direction = direction;
        sensor.Range = range;
        sensor.CollisionThreshold = threshold;
        sensor.LayerMask = Host.Mask(1 << Terrain);
        return sensor;
    }

    GameObject BuildStuntDouble()
    {
        GameObject prefab = BuildAvatar("StuntDouble");
        prefab.AddComponent<BoxCollider2D>();
        var stuntDouble = prefab.AddComponent<StuntDoubleBehaviour>();
        stuntDouble.EdgeDetectionLayerMask = Host.Mask(1 << Terrain);
        stuntDouble.Skirt = Node("Skirt", prefab);
        stuntDouble.Hair = Node("Hair", prefab);
        return prefab;
    }

    static GameObject BuildLevel(int index)
    {
        GameObject level = Host.Prefab("Level" + index);
        Node("Ground", level, 10, -0.5f, layer: Terrain).AddComponent<BoxCollider2D>().size = new Vector2(20, 1);
        GameObject checkpoint = Node("Checkpoint", level, 1, 0);
        checkpoint.AddComponent<BoxCollider2D>();
        var behaviour = checkpoint.AddComponent<Checkpoint>();
        behaviour.Music = index % 2 == 0 ? Music.Gameplay : Music.Climax;
        behaviour.SubLevelCheckpoints = new CheckpointSubLevel[0];
        Node("LevelEndPoint", level, 20, 0);
        Node("CameraCrumb", level, 0, 2).AddComponent<CameraBreadcrumb>();
        Node("BackgroundCrumb", level, 0, 1).AddComponent<BackgroundBreadcrumb>();
        return level;
    }
}
