/*
 * Builds a level with a small tagged ledge before a platform, places the character below it, and
 * plays Jumping or Falling to see how the character meets the ledge. A jump starts a small-ledge
 * climb. The climb moves the kinematic, collider-less character to the ledge, then hands control
 * to the stunt double, which is parented to the ledge. The character returns on top once the stunt
 * double is idle. A fall reaches the ledge by the head and hangs from it, and a static ledge may
 * drop rubble and dust that later deactivates.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class J15_LedgeTests : EngineTest
{
    /// <summary>A scene whose level 0 has a ledge at (1.35, y) before a platform, with the character in the air below it.</summary>
    static GameScene Scene(float ledgeY, bool isStatic = false)
    {
        var scene = new GameScene();
        GameObject ledge = GameScene.Node("Ledge", scene.Levels[0], 1.35f, ledgeY, "Ledge", GameScene.Terrain);
        ledge.AddComponent<BoxCollider2D>().size = new Vector2(0.2f, 0.2f);
        ledge.isStatic = isStatic;
        // The platform is centred at x 3 with width 3, so it spans x 1.5 to 4.5 and starts just
        // right of the ledge at x 1.35.
        GameScene.Node("Platform", scene.Levels[0], 3, 1.2f, layer: GameScene.Terrain).AddComponent<BoxCollider2D>().size = new Vector2(3, 0.4f);
        // One frame runs before the character is moved, then the character is placed at (1, 0.5),
        // below and left of the ledge.
        Host.Frame();
        scene.Character.transform.position = new Vector3(1, 0.5f, 0);
        return scene;
    }

    [Fact]
    public void J15_A_jump_at_a_ledge_moves_to_it_and_the_stunt_double_climbs_it_then_hands_the_character_back_on_top()
    {
        // With the ledge at y 1.3, one frame in Jumping fires TriggerClimbingSmallLedge, makes the
        // body kinematic, disables the collider and plays the small-ledge sound.
        GameScene scene = Scene(1.3f);
        CharacterBehaviour character = scene.Character;
        StuntDoubleBehaviour stuntDouble = scene.LevelManager.StuntDouble;
        var stuntAnimator = stuntDouble.GetComponent<Animator>();

        scene.Play("Jumping");
        Host.Frame();
        Assert.True(Host.TriggerSet(scene.Animator, "TriggerClimbingSmallLedge"));
        Assert.True(scene.Body.isKinematic && !character.collider2D.enabled);
        Assert.Same(scene.SoundSystem.SfxClimbingSmallLedge.Clip, scene.SoundSystem.GetComponent<AudioSource>().clip);

        // Half a second of the transition brings the character to within 0.001 of (1.34, 0.97).
        Host.PlayTransition(scene.Animator, "ApproachingLedge.StartClimbingSmallLedge", 0.5f);
        Host.Run(0.5f);
        Assert.True(Vector3.Distance(new Vector3(1.34f, 0.97f, 0), character.transform.position) < 0.001f);

        // Entering StartClimbingSmallLedge swaps the character for the stunt double, which is
        // reparented under the Ledge object and gets the same trigger.
        Host.PlayState(scene.Animator, "ApproachingLedge.StartClimbingSmallLedge");
        Host.Frame();
        Assert.False(character.gameObject.activeSelf);
        Assert.True(stuntDouble.gameObject.activeSelf);
        Assert.Equal("Ledge", stuntDouble.transform.parent.name);
        Assert.True(Host.TriggerSet(stuntAnimator, "TriggerClimbingSmallLedge"));

        Host.PlayState(stuntAnimator, "Base Layer.ClimbingSmallLedge");
        Host.Run(1);
        Assert.Equal(1.001f, stuntDouble.transform.position.y, 3);
        // Reaching IdleOnTopOfLedge ends the climb. The stunt double is unparented and hidden, and
        // the character reappears at the stunt double's top position with physics and collider
        // restored.
        Host.PlayState(stuntAnimator, "Base Layer.IdleOnTopOfLedge");
        Host.Frame();

        Assert.True(character.gameObject.activeSelf && !stuntDouble.gameObject.activeSelf);
        Assert.Null(stuntDouble.transform.parent);
        Assert.True(Vector3.Distance(new Vector3(1.34f, 1.001f, 0), character.transform.position) < 0.001f);
        Assert.True(!scene.Body.isKinematic && character.collider2D.enabled);
    }

    [Fact]
    public void J15_Falling_at_a_ledge_by_the_head_hangs_from_it_and_a_static_ledge_may_drop_rubble()
    {
        GameScene scene = Scene(2, true);
        var stuntAnimator = scene.LevelManager.StuntDouble.GetComponent<Animator>();
        // Searches seeds 0 to 99 for the first one whose first Random.Range(0, 10) draw is 7,
        // reseeding inside the predicate on each try. It then seeds with that value, so the static
        // ledge drops rubble the same way every run.
        Host.Seed(Enumerable.Range(0, 100).First(seed => { Host.Seed(seed); return Random.Range(0, 10) == 7; }));

        scene.Play("Falling");
        Host.Frame();
        Assert.True(Host.TriggerSet(scene.Animator, "TriggerHangingOnLedge"));
        Assert.Same(scene.SoundSystem.SfxGrab.Clip, scene.SoundSystem.GetComponent<AudioSource>().clip);
        Assert.True(scene.Rubble.Rubbles.All(piece => piece.gameObject.activeSelf));
        // At least 25 dust particles are emitted along with the rubble.
        Assert.True(Host.Emitted(scene.Rubble.Dust) >= 25);

        Host.PlayState(scene.Animator, "ApproachingLedge.HangingOnLedge");
        Host.Frames(2);
        // Two frames after the hang state, the stunt double has both the hang and climb triggers
        // set; three seconds later every rubble piece is inactive.
        Assert.True(Host.TriggerSet(stuntAnimator, "TriggerHangingOnLedge") && Host.TriggerSet(stuntAnimator, "TriggerClimbingLedge"));
        Host.Run(3);
        Assert.True(scene.Rubble.Rubbles.All(piece => !piece.gameObject.activeSelf));
    }
}
