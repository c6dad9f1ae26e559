/*
 * Drives the game through its public fields and a simulated input loop. Each test resets the
 * shared engine, builds a scene, holds keys, a mouse point and buttons for some seconds through
 * Program.Play, then checks positions, health, labels and how often each sound clip was heard.
 * Expected numbers are traced from the speeds, damages and timers that the game shows under these
 * holds. Assert.True and Assert.False on a Unity object use its conversion to bool, so a destroyed
 * object reads as false.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The game as the start in example/ builds and plays it, one test a job of ../shared/JOBS.md, then
// the rules those jobs rest on.
public class GameTests
{
    /// <summary>
    /// These are screen points in pixels: Right aims the player toward +x and Up toward +z.
    /// </summary>
    static readonly Vector3 Center = new Vector3(400, 300, 0), Right = new Vector3(700, 300, 0), Up = new Vector3(400, 500, 0);

    /// <summary>
    /// Reset clears the world and the heard sounds, and then scene 1, the game, is loaded; scene 0
    /// is the menu, as the last test shows.
    /// </summary>
    static void StartGame()
    {
        Engine.Reset();
        SceneManager.LoadScene(1);
        Engine.Tick(Program.Frame);
        Scenes.Build();
    }

    /// <summary>
    /// Plays the given keys, mouse point and buttons for the given seconds; the idle holds pass the
    /// "-" defaults and the centre point.
    /// </summary>
    static void Hold(float seconds, string keys = "-", Vector3? mouse = null, string buttons = "-") =>
        Program.Play(keys, mouse ?? Center, buttons, seconds);

    static int Heard(string clip) => AudioSource.heard.Count(c => c.name == clip);

    static T Of<T>(GameObject owner) => owner.GetComponent<T>();

    static GameObject Zombie(float x, float z) => Object.Instantiate(Scenes.zombiePrefab, new Vector3(x, 0, z), Quaternion.identity);

    static Resources Wood => Of<CharAttack>(Scenes.player).resourceManager;

    // Counts the blood splatters on the ground, hiding each as it is counted.
    static int Splatters()
    {
        int count = 0;
        // GameObject.Find only finds active objects, so hiding each splatter it finds moves the
        // loop on to the next; without that the loop would never end.
        for (GameObject splatter; (splatter = GameObject.Find("Blood")) != null; count++) splatter.SetActive(false);
        return count;
    }

    [Fact]
    public void WalkMovesAtSpeedFacingTheMouse()
    {
        StartGame();
        Hold(1, "D", Right);
        Transform player = Scenes.player.transform;
        // One second of D moves about 5 units, so walking speed is about 5 per second.
        Assert.InRange(player.position.x, 4.9f, 5.1f);
        Assert.InRange((player.rotation * Vector3.forward).x, 0.99f, 1.01f);
        Assert.True(Of<Animator>(Scenes.player).GetBool("Running"));
    }

    [Fact]
    public void DiagonalWalkIsSlowed()
    {
        StartGame();
        Hold(1, "WD");
        Vector3 at = Scenes.player.transform.position;
        // Holding W and D moves about 3.54 along each axis, which is 5/√2, so the diagonal is
        // normalised rather than giving 5 on each axis.
        Assert.InRange(at.x, 3.5f, 3.6f);
        Assert.InRange(at.z, 3.5f, 3.6f);
    }

    [Theory]
    [InlineData(700, 300, "Forward")]
    [InlineData(400, 500, "Right")]
    [InlineData(400, 100, "Left")]
    [InlineData(100, 300, "Backwards")]
    public void RunAnimationFollowsTheAngleFromTheMouse(float x, float y, string shown)
    {
        StartGame();
        // While walking toward +x, the mouse decides the animation: facing +x gives Forward,
        // facing +z (Up) puts +x on the player's right, the lower point puts it on the left, and
        // the far-left point gives Backwards.
        Hold(0.1f, "D", new Vector3(x, y, 0));
        Animator animator = Of<Animator>(Scenes.player);
        Assert.All(new[] { "Forward", "Left", "Right", "Backwards" }, s => Assert.Equal(s == shown, animator.GetBool(s)));
    }

    [Fact]
    public void CameraGlidesToThePlayerPlusItsOffsets()
    {
        StartGame();
        CamMove follow = Of<CamMove>(Scenes.cam);
        follow.xOffset = 2;
        follow.zOffset = -3;
        Scenes.player.transform.position = new Vector3(10, 0, 0);
        Hold(0.1f);
        // After 0.1s the camera is only part of the way from 0 toward 12, so it glides rather than
        // snaps.
        Assert.InRange(Scenes.cam.transform.position.x, 0.5f, 6);
        Hold(3);
        Vector3 at = Scenes.cam.transform.position;
        // x settles at the player's 10 plus xOffset 2 and z at 0 plus zOffset -3, while the height
        // stays fixed at 15.
        Assert.InRange(at.x, 11.9f, 12.1f);
        Assert.Equal(15, at.y);
        Assert.InRange(at.z, -3.1f, -2.9f);
    }

    [Fact]
    public void SwingLocksMovementThenSlashesAndHitsTowardTheMouse()
    {
        StartGame();
        Scenes.player.transform.position = new Vector3(2, 0, 0);
        TreeEntity tree = Scenes.trees[0];
        Hold(0.02f, "-", Right);
        // After 0.12s of holding the button no slash has sounded yet. By 0.26s it has, the player
        // stays near x 2 despite D, and the tree still has its full 30.
        Hold(0.1f, "D", Right, "L");
        Assert.Equal(0, Heard("axeSlash"));
        Hold(0.14f, "D", Right, "L");
        Assert.True(Of<Animator>(Scenes.player).GetBool("HitAxe"));
        Assert.False(Of<CharMove>(Scenes.player).canMove);
        Assert.InRange(Scenes.player.transform.position.x, 2, 2.2f);
        Assert.Equal(1, Heard("axeSlash"));
        Assert.Equal(30, tree.health);
        // The hit lands later in the swing: the tree drops from 30 to 20, one hit of 10, and
        // movement is unlocked again.
        Hold(0.2f, "-", Right);
        Assert.Equal(20, tree.health);
        Assert.True(Of<CharMove>(Scenes.player).canMove);
    }

    [Fact]
    public void HoldingTheButtonSwingsOncePerCooldown()
    {
        StartGame();
        // Holding for 0.9s gives two swings, not one a frame, so a cooldown separates the swings.
        Hold(0.9f, buttons: "L");
        Assert.Equal(2, Heard("axeSlash"));
    }

    [Fact]
    public void ChoppingGivesWoodUntilTheTreeFallsAndIsRemoved()
    {
        StartGame();
        Scenes.player.transform.position = new Vector3(2, 0, 0);
        TreeEntity tree = Scenes.trees[0];
        Hold(2.1f, "-", Right, "L");
        // Four chops in 2.1s leave 6 wood, fell the tree and give it a body of mass 50.
        Assert.Equal(4, Heard("woodChop"));
        Assert.Equal(6, Wood.wood);
        Assert.True(tree.chopped);
        Assert.Equal(50, Of<Rigidbody>(tree.gameObject).mass);
        Assert.Equal(1, Heard("treeFalling"));
        // The fallen tree is destroyed between 11.3s and 11.5s after the start of the chopping
        // hold.
        Hold(9.2f);
        Assert.True(tree);
        Hold(0.2f);
        Assert.False(tree);
    }

    [Fact]
    public void WoodLabelShowsTheTotal()
    {
        StartGame();
        Hold(0.02f);
        Assert.Equal("0", Scenes.woodLabel.text);
        // The label follows every change to the total, including negative amounts.
        Wood.AddWood(3);
        Assert.Equal("3", Scenes.woodLabel.text);
        Wood.AddWood(-1);
        Assert.Equal("2", Scenes.woodLabel.text);
    }

    [Fact]
    public void AxeHitsWoundThenKillAZombie()
    {
        StartGame();
        // The zombie stands 2.5 away along +z, where the Up mouse point aims the swing.
        GameObject zombie = Zombie(0, 2.5f);
        ZombieEntity entity = Of<ZombieEntity>(zombie);
        Hold(0.5f, "-", Up, "L");
        // One hit takes health to 10, so the second hit kills.
        Assert.Equal(10, entity.health);
        Assert.Equal((1, 1), (Heard("fleshChop"), Heard("zombieHit")));
        Assert.InRange(Splatters(), 1, 3);
        Hold(0.5f, "-", Up, "L");
        Assert.Equal(1, Heard("zombieDeath"));
        Assert.True(Of<Animator>(zombie).GetBool("Die"));
        Hold(0.1f);
        Assert.True(Of<NavMeshAgent>(zombie).isStopped);
        Assert.False(Of<Animator>(zombie).GetBool("Walk"));
        Assert.False(Of<CapsuleCollider>(zombie).enabled || Of<BoxCollider>(zombie).enabled);
        // Damage after death still plays the hit sound, but not the death sound a second time.
        entity.GetDamage(10);
        Assert.Equal((1, 2), (Heard("zombieDeath"), Heard("zombieHit")));
        Hold(3);
        Assert.False(zombie);
    }

    [Fact]
    public void BloodSplatterIsRemovedWithinItsDecayWindow()
    {
        StartGame();
        // Waves are turned off, so no zombies appear during the long hold.
        Scenes.monsters.enabled = false;
        GameObject splatter = Object.Instantiate(Scenes.blood, Vector3.zero, Quaternion.identity);
        // The splatter survives 1.9s and is gone by 21.1s, which bounds its decay time.
        Hold(1.9f);
        Assert.True(splatter);
        Hold(19.2f);
        Assert.False(splatter);
    }

    [Fact]
    public void WavesGrowAndComeLater()
    {
        StartGame();
        MonsterHandler monsters = Scenes.monsters;
        monsters.waveCooldown = 2;
        Hold(0.1f);
        Assert.Equal(1, Heard("soundtrack"));
        Assert.True(monsters.audioS.loop);
        Hold(3);
        // After 3.1s one zombie has spawned and wave reads 2. None more arrive by 5.9s, then by
        // 6.2s there are four and wave reads 3, so the later wave is larger.
        Assert.Equal((1, 2), (Census.zombies.Count, monsters.wave));
        Hold(2.8f);
        Assert.Single(Census.zombies);
        Hold(0.3f);
        Assert.Equal((4, 3), (Census.zombies.Count, monsters.wave));
    }

    [Fact]
    public void ZombieWalksToThePlayerUntilThePlayerIsDead()
    {
        StartGame();
        GameObject zombie = Zombie(0, 8);
        Hold(1.02f);
        // Within 1.02s the zombie covers about 1.5 toward the player at the origin.
        Assert.InRange(zombie.transform.position.z, 6.45f, 6.55f);
        Assert.True(Of<Animator>(zombie).GetBool("Walk"));
        Of<ZombieFollow>(zombie).canMove = false;
        Hold(0.1f);
        // After a 0.1s pause with canMove false, movement resumes and Walk stays on.
        Of<ZombieFollow>(zombie).canMove = true;
        Hold(0.1f);
        Assert.InRange(zombie.transform.position.z, 6.3f, 6.4f);
        Assert.True(Of<Animator>(zombie).GetBool("Walk"));
        // Once the player is dead, the zombie keeps its place and stops walking; the 0.02s hold
        // lets it react before its position is read.
        Of<CharEntity>(Scenes.player).dead = true;
        Hold(0.02f);
        float z = zombie.transform.position.z;
        Hold(0.5f);
        Assert.Equal(z, zombie.transform.position.z);
        Assert.False(Of<Animator>(zombie).GetBool("Walk"));
    }

    [Fact]
    public void EachZombieGetsColoursFromTheListsBySlot()
    {
        StartGame();
        GameObject zombie = Zombie(0, 8);
        Hold(0.02f);
        RandomizeZombie looks = Of<RandomizeZombie>(zombie);
        // Each renderer slot draws from its own list: 0 shirt, 1 skin, 2 shoes, 3 pants.
        Material[] slots = Of<Renderer>(zombie).materials;
        Assert.Contains(slots[0].color, looks.shirtColors);
        Assert.Contains(slots[1].color, looks.skinColors);
        Assert.Contains(slots[2].color, looks.shoesColors);
        Assert.Contains(slots[3].color, looks.pantsColors);
    }

    [Fact]
    public void ZombiePunchesThePlayerOncePerAttackSpeedAndGroans()
    {
        StartGame();
        GameObject zombie = Zombie(0, 1);
        // Speed 0 keeps the zombie at distance 1, within punching range.
        Of<NavMeshAgent>(zombie).speed = 0;
        Of<ZombieEntity>(zombie).minIdleSoundDelay = 0.5f;
        Of<ZombieEntity>(zombie).randomRangeGroan = 0.4f;
        Hold(1.1f);
        // Two punches in 1.1s take health from 50 to 30, 10 each.
        Assert.Equal(30, Of<CharEntity>(Scenes.player).health);
        Assert.Equal(2, Heard("punch"));
        Assert.True(Of<Animator>(zombie).GetBool("Punch"));
        // The groan delays are shortened so that at least one groan falls inside the hold.
        Assert.InRange(Heard("groan"), 1, 3);
    }

    [Fact]
    public void ZombiePunchesTheFenceWithTheSameCooldown()
    {
        StartGame();
        Of<NavMeshAgent>(Zombie(0, -3)).speed = 0;
        Hold(0.5f);
        // The fence starts at 60, as the no-wood test shows, so one punch of 10 has landed on it;
        // the player at the origin is out of reach.
        Assert.Equal((50f, 50f), (Scenes.fence.health, Of<CharEntity>(Scenes.player).health));
        Scenes.player.transform.position = new Vector3(0, 0, -2.5f);
        Hold(1);
        // Moved beside the zombie, the player takes one punch of 10 in 1s, and the fence is not
        // hit again.
        Assert.Equal((50f, 40f), (Scenes.fence.health, Of<CharEntity>(Scenes.player).health));
    }

    [Fact]
    public void FenceDamageShowsThePhaseByThirds()
    {
        StartGame();
        Hold(0.02f);
        FenceEntity fence = Scenes.fence;
        fence.health = 90;
        fence.Damage(10);
        // With 90 as full health the phases follow thirds: 80 is phase 1, 50 is phase 2 and 0 is
        // phase 3.
        Assert.Equal(1, Scenes.FencePhase);
        Assert.True(fence.damagePart.isPlaying);
        Assert.Equal(1, Heard("fenceDamage"));
        fence.Damage(30);
        Assert.Equal(2, Scenes.FencePhase);
        fence.Damage(60);
        // Damage of 60 from 50 leaves health at 0, not -10.
        Assert.Equal((3, 0f), (Scenes.FencePhase, fence.health));
    }

    [Fact]
    public void RepairInsideTheFenceHealsUpToMaxForTheFullCost()
    {
        StartGame();
        FenceEntity fence = Scenes.fence;
        Wood.wood = 10;
        Hold(0.1f);
        Assert.False(Scenes.prompt.activeSelf);
        // At z -2 the player is close enough to repair, and the prompt shows because the 10 wood
        // covers the cost.
        Scenes.player.transform.position = new Vector3(0, 0, -2);
        Hold(0.1f);
        Assert.True(Scenes.prompt.activeSelf);
        Hold(0.02f, buttons: "R");
        // One repair turns 4 wood into 20 health, from 60 to 80.
        Assert.Equal((80f, 6), (fence.health, Wood.wood));
        Assert.True(fence.healPart.isPlaying);
        Assert.Equal(1, Heard("fenceRepair"));
        fence.health = 85;
        Hold(0.02f);
        Hold(0.02f, buttons: "R");
        // From 85 the repair stops at the cap of 90 but still costs the full 4 wood.
        Assert.Equal((90f, 2), (fence.health, Wood.wood));
    }

    [Fact]
    public void NoPromptNorRepairWithoutEnoughWood()
    {
        StartGame();
        // Three wood is one short of the 4 that a repair costs.
        Wood.wood = 3;
        Scenes.player.transform.position = new Vector3(0, 0, -2);
        Hold(0.1f);
        Assert.False(Scenes.prompt.activeSelf);
        Hold(0.02f, buttons: "R");
        Assert.Equal((60f, 3), (Scenes.fence.health, Wood.wood));
    }

    [Fact]
    public void PlayerDiesAtZeroHealthAndTheMenuLoadsLater()
    {
        StartGame();
        Hold(0.02f);
        Assert.Equal("50", Scenes.healthLabel.text);
        CharEntity entity = Of<CharEntity>(Scenes.player);
        // Health goes 50, then 30, then 0 at the second hit, which kills.
        entity.GetDamage(20);
        Hold(0.02f);
        Assert.Equal("30", Scenes.healthLabel.text);
        Assert.Equal(1, Heard("playerHit"));
        Assert.InRange(Splatters(), 1, 3);
        entity.GetDamage(30);
        Rigidbody body = Of<Rigidbody>(Scenes.player);
        Assert.True(body.isKinematic && !body.useGravity && !Of<CapsuleCollider>(Scenes.player).enabled);
        Assert.Equal((1, 1), (Heard("playerDeath"), Heard("playerHit")));
        Assert.True(Of<Animator>(Scenes.player).GetBool("Dead"));
        Assert.True(Scenes.endLabel.activeSelf);
        entity.GetDamage(10);
        Assert.Equal((1, 2), (Heard("playerDeath"), Heard("playerHit")));
        Hold(0.6f, "D", Right, "L");
        // The dead player neither moves nor swings.
        Assert.Equal(0, Scenes.player.transform.position.x);
        Assert.Equal(0, Heard("axeSlash"));
        Hold(4.2f);
        // built stays 1, the game, at 4.8s after death and has turned to 0, the menu, by 5.1s.
        Assert.Equal(1, Scenes.built);
        Hold(0.3f);
        Assert.Equal(0, Scenes.built);
    }

    [Fact]
    public void RoofFadesWhileThePlayerIsInside()
    {
        StartGame();
        Hold(0.02f);
        Material roof = Of<Renderer>(Scenes.house.hideItems[0]).material, wall = Of<Renderer>(Scenes.house.hideItems[1]).material;
        // The roof uses 3000, the transparent queue, and the wall 2450, the alpha-test queue.
        Assert.Equal((3000, 2450), (roof.renderQueue, wall.renderQueue));
        Scenes.player.transform.position = new Vector3(-6, 0, 0);
        // Inside the house at x -6, the roof alpha falls to about 0.15 to 0.2 within 0.6s and then
        // holds.
        Hold(0.6f);
        Assert.InRange(roof.color.a, 0.15f, 0.2f);
        float faded = roof.color.a;
        Hold(0.2f);
        Assert.Equal(faded, roof.color.a);
        Scenes.player.transform.position = Vector3.zero;
        // Back at the origin, the roof returns to full opacity.
        Hold(0.6f);
        Assert.InRange(roof.color.a, 1, 1.05f);
    }

    [Fact]
    public void MenuButtonSoundsAndPlayStartsTheGame()
    {
        Engine.Reset();
        Scenes.Build();
        // With the mouse away from the button nothing sounds; moving it to the centre plays
        // highlight once.
        Hold(0.1f, mouse: new Vector3(100, 100, 0));
        Assert.Empty(AudioSource.heard);
        Hold(0.1f);
        Assert.Equal(1, Heard("highlight"));
        // Clicking plays click and builds scene 1.
        Hold(0.02f, buttons: "L");
        Assert.Equal((1, 1), (Heard("click"), Scenes.built));
        Engine.Reset();
        Scenes.Build();
        // Without a highlight clip, hovering plays nothing.
        Scenes.button.highlightSound = null;
        Hold(0.1f);
        Assert.Empty(AudioSource.heard);
    }
}
