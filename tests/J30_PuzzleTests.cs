/*
 * Checks the puzzle pieces by wiring each behaviour to fresh objects, sounds and clips. Each test
 * then knocks, touches or sends messages, and reads back sprites, sounds, colliders, shakes and
 * achievements. Started supplies the level manager, sound system and shaker that the pieces use.
 * The solid box also waits on the stunt double, so the stunt double's activity is toggled to gate
 * the break.
 */
using UnityEngine;
using Xunit;

public class J30_PuzzleTests : LevelPieceTest
{
    [Fact]
    public void J30_Solid_box_cracks_after_five_knocks_and_breaks_after_five_drops()
    {
        LevelManager manager = Started().LevelManager;
        GameObject stunt = manager.StuntDouble.gameObject;
        stunt.SetActive(true); // as while it climbs: the box waits for the character to be back
        GameObject half = Host.Prefab("Half");
        // Each spawned half plays the Halves sound through its own source.
        var broken = half.AddComponent<BrokenBoxBehaviour>();
        (broken.Source, broken.SfxBreaking) = (half.AddComponent<AudioSource>(), Sound("Halves"));
        var stack = new GameObject("Stack");
        var box = Child(stack.transform, "SolidBox").AddComponent<SolidBoxBehaviour>();
        (box.Source, box.SfxCrack, box.SfxAcidBurn) = (box.gameObject.AddComponent<AudioSource>(), Sound("Crack"), Sound("Burn"));
        // Both sides use one prefab. The right half is found later under the stack by the name
        // RightBox.
        box.LeftBrokenBoxPrefab = box.RightBrokenBoxPrefab = half;
        box.Crack = Child(box, "Crack");
        box.Crack.AddComponent<SpriteRenderer>();
        box.Crack.SetActive(false);
        var crack = Trigger<SolidBoxCrackBehaviour>(t => t.ParentSolidBox = box);
        Rigidbody2D acid = Body("Particle");
        // Four knocks leave the crack hidden, while the fifth shows it and plays the crack sound.
        for (int knock = 1; knock <= 4; knock++) box.Knock();
        Assert.False(box.Crack.activeSelf);
        box.Knock();
        Assert.Equal((true, "Crack"), (box.Crack.activeSelf, box.Source.clip.name));
        // Five acid drops turn the crack green and play the burn, but the box stays while the
        // stunt double is out.
        for (int drop = 1; drop <= 5; drop++) Touch(crack, acid);
        Assert.Equal((Color.green, "Burn", true), (box.Crack.GetComponent<SpriteRenderer>().color, box.Source.clip.name, box.gameObject.activeSelf));
        stunt.SetActive(false);
        // With the stunt double gone, one more drop breaks the box.
        Touch(crack, acid);
        Assert.False(box.gameObject.activeSelf);
        AudioSource right = stack.transform.Find("RightBox").GetComponent<AudioSource>();
        // The break's crack sound plays on the manager's sound system. The right half starts its
        // own sound only after a frame.
        Assert.Equal("SfxCrack", manager.SoundSystem.GetComponent<AudioSource>().clip.name);
        Host.Frame();
        Assert.Equal((true, "Halves"), (right.isPlaying, right.clip.name));
    }

    [Fact]
    public void J30_Melting_sign_melts_after_3_5_s_of_trash_can_under_acid()
    {
        Started();
        Host.Seed(1); // the rubble, shown one time in ten, stays hidden
        Rigidbody2D can = Body("Box", "TrashCan");
        // Hidden returns disabled renderers, so their enabling can be seen.
        SpriteRenderer Hidden() { var crack = new GameObject("Crack").AddComponent<SpriteRenderer>(); crack.enabled = false; return crack; }
        var sign = Trigger<MeltingSignBehaviour>(t =>
        {
            (t.TrashCan, t.Source, t.SfxBreaking) = (can.transform, t.gameObject.AddComponent<AudioSource>(), Sound("Melt"));
            (t.AcidCloud, t.MeltingCloud) = (Child(t, "Acid").AddComponent<ParticleSystem>(), Child(t, "Melting").AddComponent<ParticleSystem>());
            (t.Block, t.Worker) = (Child(t, "Block").AddComponent<BoxCollider2D>(), Child(t, "Worker").AddComponent<Animation>());
            (t.CrackPlate, t.CrackLeft, t.CrackRight) = (Hidden(), Hidden(), Hidden());
        });
        Host.Clip(sign.Worker, "MeltingWaving");
        sign.AcidCloud.Play();
        // The sequence is 2 s of contact, an exit, 2 s apart, then more contact. The cracks appear
        // between 1.48 s and 1.52 s after re-entry, so the first 2 s still count towards the 3.5
        // s.
        Touch(sign, can);
        Host.Run(2);
        Touch(sign, can, "OnTriggerExit2D");
        Host.Run(2);
        Touch(sign, can);
        Host.Run(1.48f);
        Assert.False(sign.CrackPlate.enabled);
        Host.Run(0.04f);
        Assert.True(sign.CrackPlate.enabled && sign.CrackLeft.enabled);
        // Melting also opens the block, stops the melting cloud, plays the melt sound and waves
        // the worker.
        Assert.Equal((false, false, "Melt", "MeltingWaving"), (sign.Block.enabled, sign.MeltingCloud.isPlaying, sign.Source.clip.name, Host.PlayingClip(sign.Worker)));
        Assert.True(SteamBridge.SteamBridgeIsUnlocked((int)Achievement.TrashCan));
    }

    [Fact]
    public void J30_Shark_takes_the_arrow_drops_a_box_and_unlocks_the_achievement()
    {
        Started();
        var pool = new GameObject("Pool");
        GameObject arrow = Child(pool.transform, "Arrow"), blocker = new GameObject("Blocker"), bite = new GameObject("Shark");
        blocker.SetActive(false);
        bite.SetActive(false);
        var shark = Trigger<SharkBehaviour>(t =>
        {
            (t.Arrow, t.BoxPrefab, t.BoxInvisibleBlocker) = (arrow.transform, Host.Prefab("Box"), blocker);
            (t.SwimmerAnimmation, t.SharkAnimation) = (t.gameObject.AddComponent<Animation>(), bite.AddComponent<Animation>());
            t.gameObject.AddComponent<AudioSource>();
        });
        Host.Clip(shark.SharkAnimation, "Bite");
        Host.Clip(shark.SwimmerAnimmation, "Swimmer");
        Host.Send(shark.gameObject, "OnCollisionEnter2D", Host.Collision(arrow));
        Assert.False(arrow.activeSelf || shark.collider2D.enabled);
        // The dropped box is a clone placed under Pool, the arrow's parent.
        Assert.NotNull(pool.transform.Find("Box(Clone)"));
        Assert.Equal(("Bite", "Swimmer"), (Host.PlayingClip(shark.SharkAnimation), Host.PlayingClip(shark.SwimmerAnimmation)));
        Assert.True(bite.activeSelf && blocker.activeSelf && shark.GetComponent<AudioSource>().isPlaying);
        // The shark's bite sets a 0.3 s shake at intensity 0.3.
        Assert.Equal((0.3f, 0.3f), (Shaker.Intensity, Shaker.Duration));
        Assert.True(SteamBridge.SteamBridgeIsUnlocked((int)Achievement.Shark));
    }

    [Fact]
    public void J30_Taxi_driver_plays_on_the_sixth_jump_and_stops_after_two_plays()
    {
        Started();
        var taxi = Trigger<TaxiDriverBehaviour>(t => t.TargetAnimation = t.gameObject.AddComponent<Animation>());
        // A 1.5 s clip, so two plays take the 3 s run below.
        Host.Clip(taxi.TargetAnimation, "Honk", 1.5f);
        Rigidbody2D player = Body("Player");
        // Five jumps do nothing. The sixth plays the clip and switches the collider off.
        for (int jump = 1; jump <= 5; jump++) Touch(taxi, player);
        Assert.Null(Host.PlayingClip(taxi.TargetAnimation));
        Touch(taxi, player);
        Assert.Equal(("Honk", false), (Host.PlayingClip(taxi.TargetAnimation), taxi.collider2D.enabled));
        Host.Run(3);
        Assert.Equal((null, true), (Host.PlayingClip(taxi.TargetAnimation), SteamBridge.SteamBridgeIsUnlocked((int)Achievement.Taxi)));
    }

    [Fact]
    public void J30_Restroom_and_falling_sign_events_sound_shake_and_pause()
    {
        Started();
        var restroom = new GameObject("Restroom");
        Animation animation = restroom.AddComponent<Animation>();
        Host.Clip(animation, "Climb");
        var controller = restroom.AddComponent<RestroomAnimationController>();
        AudioSource source = controller.Source = restroom.AddComponent<AudioSource>();
        controller.WallHitSound = Sound("Wall");
        // The sign shares the controller's source, so both sound checks read one source.
        var sign = restroom.AddComponent<OrdealFallingSignBehaviour>();
        (sign.Source, sign.DeathZone, sign.SfxMetalImpact) = (source, new GameObject("DeathZone"), Sound("Impact"));
        Host.Frame();
        Host.Send(restroom, "OnGirlHitsWall", null);
        Assert.Equal(("Wall", 0.2f), (source.clip.name, Shaker.Duration));
        Host.Send(restroom, "OnAnimationEnded", null);
        Assert.Equal(("Impact", 0.1f, false), (source.clip.name, Shaker.Duration, sign.DeathZone.activeSelf));
        Host.Send(restroom, "OnBoyClimbedWall", null);
        // The boy's climb pauses the climb clip for 2 s.
        Assert.Equal(0f, animation["Climb"].speed);
        Host.Run(2);
        Assert.Equal(1f, animation["Climb"].speed);
    }
}
