// The start: does the engine's and the scenes' part for the scripts in src/, with the engine
// stand-in in stubs/UnityEngine. It builds the menu (scene 0) and the game (scene 1), reads lines
// "KEYS X Y BUTTONS SECONDS" and prints, after each, what the player would see and hear.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The scene's count of zombies: the zombie prefab carries it, so every copy lists itself.
public class Census : MonoBehaviour
{
    /// <summary>
    /// Static, so it outlives a scene, and Build clears it. An entry stays in the list after its
    /// zombie is destroyed, so Report counts only entries that still convert to true and have
    /// health above 0.
    /// </summary>
    public static List<ZombieEntity> zombies = new List<ZombieEntity>();

    /// <summary>
    /// The engine sends Awake once, on the first frame the object is both in the world and active.
    /// The inactive prefab therefore never adds itself, and a copy is listed from the frame after
    /// it is made.
    /// </summary>
    void Awake() => zombies.Add(GetComponent<ZombieEntity>());
}

public static class Scenes
{
    /// <summary>
    /// These are layer numbers, and a mask is 1 &lt;&lt; layer, so Ground gives 256 and Hittable
    /// gives 512. The ground sits on Ground; trees and zombies sit on Hittable.
    /// </summary>
    public const int Ground = 8, Hittable = 9;
    /// <summary>
    /// Holds the build index of the scene last built. Play compares it with the active scene after
    /// each frame to know when to build again.
    /// </summary>
    public static int built;
    public static ButtonSounds button;
    /// <summary>
    /// Play and Report read these back after Build. Building scene 0 sets only button, so the
    /// others keep pointing at the last game scene's objects.
    /// </summary>
    public static GameObject player, cam, zombiePrefab, blood, endLabel, prompt;
    public static Text healthLabel, woodLabel;
    public static TreeEntity[] trees;
    public static FenceEntity fence;
    public static HideRoof house;
    public static MonsterHandler monsters;

    /// <summary>
    /// Gives the position of the first active phase object, counted from 1. At the start only
    /// phases[1] is active, so this gives 2; with none active, FindIndex gives -1 and this gives 0.
    /// </summary>
    public static int FencePhase => Array.FindIndex(fence.phases, p => p.activeSelf) + 1;

    // The menu's Play button covers this part of the screen, in pixels.
    public static bool OnButton(Vector3 mouse) => mouse.x >= 300 && mouse.x <= 500 && mouse.y >= 250 && mouse.y <= 350;

    /// <summary>
    /// Builds whichever scene is active: the menu gets only the Play button and returns early, and
    /// scene 1 gets the whole game. Everything made here joins the engine's world at the start of
    /// the next frame.
    /// </summary>
    public static void Build()
    {
        built = SceneManager.GetActiveScene().buildIndex;
        // Without this, the static list would keep growing with the previous scenes' zombies.
        Census.zombies.Clear();
        if (built == 0)
        {
            GameObject play = Make("Play", 0, 0);
            // Kept in button so Play can send pointer events to it by hand.
            button = play.AddComponent<ButtonSounds>();
            button.audioSource = play.AddComponent<AudioSource>();
            button.highlightSound = Clip("highlight");
            button.clickSound = Clip("click");
            return;
        }
        // The box is centred half a unit down with a height of 1, so its top is at y = 0. It spans
        // -50 to 50 on x and z.
        Box(Make("Ground", 0, 0, layer: Ground), new Vector3(0, -0.5f, 0), new Vector3(100, 1, 100));
        cam = Make("Camera", 0, 0);
        // Placed 15 units above the origin and turned 90 degrees about x, so it looks straight
        // down; follow.height below uses the same 15.
        cam.transform.position = new Vector3(0, 15, 0);
        cam.transform.rotation = Quaternion.Euler(90, 0, 0);
        Camera camera = cam.AddComponent<Camera>();
        healthLabel = Make("HealthLabel", 0, 0).AddComponent<Text>();
        woodLabel = Make("WoodLabel", 0, 0).AddComponent<Text>();
        // Both labels start hidden, and Report prints shown once either becomes active.
        endLabel = Label("EndLabel", "You died");
        prompt = Label("RepairPrompt", "Right click to repair");
        Resources resources = Make("Resources", 0, 0).AddComponent<Resources>();
        resources.woodcount = woodLabel;
        blood = Make("Blood", 0, 0);
        blood.AddComponent<BloodSplatter>().decayTime = 12;
        // A hidden template for attack.bloodSpatters. Because it is inactive, the engine sends it
        // no messages.
        blood.SetActive(false);

        player = Make("Char", 0, 0, "Player");
        CharMove move = player.AddComponent<CharMove>();
        move.cam = camera;
        // Covers only the ground layer: 1 << 8 = 256.
        move.lookMask = 1 << Ground;
        move.movementSpeed = 5;
        move.backwards_modificator = 0.5f;
        move.forwardAnimationAngle = 45;
        move.backwardsAnimationAngle = 135;
        CharAttack attack = player.AddComponent<CharAttack>();
        attack.cam = camera;
        attack.woodChopps = Clips("woodChop");
        attack.attackChops = Clips("fleshChop");
        attack.axeSlashes = Clips("axeSlash");
        attack.attackRayMask = 1 << Ground;
        // Covers the Hittable layer (512), where the trees and the zombie copies are.
        attack.attackHitRayMask = 1 << Hittable;
        attack.bloodSpatters = new[] { blood };
        attack.resourceManager = resources;
        attack.attackDamage = 10;
        attack.harvestRate = 10;
        attack.attackCD = 0.5f;
        attack.chopDur = 0.5f;
        attack.swingDur = 0.3f;
        attack.attackRange = 2;
        attack.harvestAmount = 2;
        CharEntity entity = player.AddComponent<CharEntity>();
        entity.health = 50;
        entity.deathsounds = Clips("playerDeath");
        entity.hitSound = Clips("playerHit");
        entity.healthLabel = healthLabel;
        entity.endLabel = endLabel;
        player.AddComponent<Animator>();
        player.AddComponent<AudioSource>();
        player.AddComponent<Rigidbody>();
        // Lifted by 1 so the collider's middle sits above the ground at y = 0.
        player.AddComponent<CapsuleCollider>().center = new Vector3(0, 1, 0);
        CamMove follow = cam.AddComponent<CamMove>();
        follow.target = player.transform;
        follow.height = 15;

        // Report lists the trees in this order, each as its health, or as gone once it converts to
        // false.
        trees = new[] { Tree(4, 0), Tree(4, -6) };

        GameObject fenceObject = Make("Fence", 0, -3, "Fence");
        // A trigger, because the engine only reports pairs in which at least one collider is a
        // trigger. It measures 3 by 2 by 2 and is lifted so its base sits at y = 0.
        Box(fenceObject, new Vector3(0, 1, 0), new Vector3(3, 2, 2)).isTrigger = true;
        fenceObject.AddComponent<AudioSource>();
        fence = fenceObject.AddComponent<FenceEntity>();
        fence.phases = new[] { Make("FencePhase1", 0, -3), Make("FencePhase2", 0, -3), Make("FencePhase3", 0, -3) };
        // Only the middle phase stays active, so FencePhase starts at 2, with health at 60 of 90.
        fence.phases[0].SetActive(false);
        fence.phases[2].SetActive(false);
        fence.healPart = Make("HealParticles", 0, -3).AddComponent<ParticleSystem>();
        fence.damagePart = Make("DamageParticles", 0, -3).AddComponent<ParticleSystem>();
        fence.resourceManager = resources;
        fence.repairsounds = Clips("fenceRepair");
        fence.damagesounds = Clips("fenceDamage");
        fence.repairText = prompt;
        fence.maxHealth = 90;
        fence.health = 60;
        fence.repairAmount = 20;
        fence.repairCost = 4;

        GameObject houseObject = Make("House", -6, 0);
        // A 4 by 3 by 4 trigger at (-6, 0), with its base at y = 0.
        Box(houseObject, new Vector3(0, 1.5f, 0), new Vector3(4, 3, 4)).isTrigger = true;
        house = houseObject.AddComponent<HideRoof>();
        // The roof must come first, because Report reads the alpha of hideItems[0]'s first
        // material. Each item gets one fresh material.
        house.hideItems = new[] { Painted(Make("Roof", -6, 0, "roof"), 1), Painted(Make("Wall", -6, 0), 1) };
        house.fadeSpeed = 2;
        house.targetAlpha = 0.2f;

        // Tag enemy on the Hittable layer; copies made by Instantiate keep both.
        zombiePrefab = Make("Zombie", 0, 0, "enemy", Hittable);
        ZombieEntity zombie = zombiePrefab.AddComponent<ZombieEntity>();
        zombie.health = 20;
        zombie.deathsounds = Clips("zombieDeath");
        zombie.hitSound = Clips("zombieHit");
        zombie.idleSound = Clips("groan");
        zombie.attacksounds = Clips("punch");
        zombie.minIdleSoundDelay = 5;
        zombie.randomRangeGroan = 2;
        zombie.attackDamage = 10;
        zombie.decay = 3;
        zombie.attackSpeed = 1;
        zombiePrefab.AddComponent<ZombieFollow>();
        RandomizeZombie looks = zombiePrefab.AddComponent<RandomizeZombie>();
        looks.shirtColors = new[] { new Color(0.8f, 0.1f, 0.1f, 1), new Color(0.1f, 0.2f, 0.8f, 1) };
        looks.skinColors = new[] { new Color(0.4f, 0.6f, 0.3f, 1), new Color(0.5f, 0.5f, 0.4f, 1) };
        looks.shoesColors = new[] { new Color(0.1f, 0.1f, 0.1f, 1), new Color(0.3f, 0.2f, 0.1f, 1) };
        looks.pantsColors = new[] { new Color(0.2f, 0.2f, 0.5f, 1), new Color(0.4f, 0.3f, 0.2f, 1) };
        // Gives the zombie four fresh materials of its own.
        looks.model = Painted(zombiePrefab, 4);
        zombiePrefab.AddComponent<NavMeshAgent>().speed = 1.5f;
        zombiePrefab.AddComponent<Animator>();
        zombiePrefab.AddComponent<AudioSource>();
        zombiePrefab.AddComponent<CapsuleCollider>().center = new Vector3(0, 1, 0);
        // A second collider, a 1.5 by 2 by 1.5 trigger beside the solid capsule, so trigger
        // messages reach the zombie.
        Box(zombiePrefab, new Vector3(0, 1, 0), new Vector3(1.5f, 2, 1.5f)).isTrigger = true;
        // On each copy, Census adds that copy's ZombieEntity to the list when it is woken.
        zombiePrefab.AddComponent<Census>();
        // Hidden so the prefab itself is never woken, updated or counted; only its copies run.
        zombiePrefab.SetActive(false);

        GameObject handler = Make("MonsterHandler", 0, 0);
        monsters = handler.AddComponent<MonsterHandler>();
        monsters.zombiePrefab = zombiePrefab;
        // Two spawn points 9 units up the z axis, one on either side of the centre line.
        monsters.spawnpoints = new[] { Make("SpawnA", -2, 9).transform, Make("SpawnB", 2, 9).transform };
        monsters.audioS = handler.AddComponent<AudioSource>();
        monsters.soundtrack = Clip("soundtrack");
        monsters.waveCooldown = 10;
        monsters.startCooldown = 3;
    }

    /// <summary>
    /// The constructor queues the object in the engine's pending list. The object is placed on the
    /// ground plane at y = 0 and joins the world on the next tick.
    /// </summary>
    static GameObject Make(string name, float x, float z, string tag = "Untagged", int layer = 0)
    {
        var made = new GameObject(name) { tag = tag, layer = layer };
        made.transform.position = new Vector3(x, 0, z);
        return made;
    }

    static BoxCollider Box(GameObject owner, Vector3 center, Vector3 size)
    {
        BoxCollider box = owner.AddComponent<BoxCollider>();
        box.center = center;
        box.size = size;
        return box;
    }

    static GameObject Label(string name, string text)
    {
        GameObject label = Make(name, 0, 0);
        label.AddComponent<Text>().text = text;
        label.SetActive(false);
        return label;
    }

    static GameObject Painted(GameObject owner, int materials)
    {
        // Gives each slot its own new material, so no two slots or objects share one.
        owner.AddComponent<Renderer>().sharedMaterials = Enumerable.Range(0, materials).Select(i => new Material()).ToArray();
        return owner;
    }

    static TreeEntity Tree(float x, float z)
    {
        GameObject tree = Make("Tree", x, z, "tree", Hittable);
        Box(tree, new Vector3(0, 1, 0), new Vector3(1, 2, 1));
        tree.AddComponent<AudioSource>();
        TreeEntity entity = tree.AddComponent<TreeEntity>();
        entity.fallingTree = Clip("treeFalling");
        entity.health = 30;
        entity.mass = 50;
        entity.chopVelocity = 2;
        return entity;
    }

    /// <summary>
    /// Makes a new clip on each call, named so Report can print what was heard.
    /// </summary>
    static AudioClip Clip(string name) => new AudioClip { name = name };

    static AudioClip[] Clips(string name) => new[] { Clip(name) };
}

public static class Program
{
    /// <summary>
    /// The length of one frame in seconds, which gives 50 frames a second.
    /// </summary>
    public const float Frame = 0.02f;

    public static void Main()
    {
        // Makes float parsing and the report's numbers use a dot whatever the machine's locale, so
        // 0.5 reads and prints the same everywhere.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Scenes.Build();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] p = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Accepts exactly five fields: keys made only of W, A, S, D and -, two floats, one of
            // L, R, LR or -, and seconds of 0 or more. RL is rejected. Any other line is reported
            // and skipped without touching the game.
            if (p.Length != 5 || !p[0].All("WASD-".Contains) || !float.TryParse(p[1], out float x) || !float.TryParse(p[2], out float y)
                || !new[] { "L", "R", "LR", "-" }.Contains(p[3]) || !float.TryParse(p[4], out float seconds) || seconds < 0)
            {
                Console.WriteLine($"cannot read \"{line}\": a line is KEYS X Y BUTTONS SECONDS, e.g. WD 600 300 L 0.5");
                continue;
            }
            // Counts the clips already heard, so the report lists only the sounds of this line.
            int heard = AudioSource.heard.Count;
            Play(p[0], new Vector3(x, y, 0), p[3], seconds);
            Console.WriteLine(Report(AudioSource.heard.Skip(heard)));
        }
    }

    // Holds the keys, mouse and buttons for the given seconds, as frames of 0.02 s, and builds a
    // scene whenever a frame has changed the active one.
    public static void Play(string keys, Vector3 mouse, string buttons, float seconds)
    {
        // Every key is set on or off from the string, so keys not named are released; - matches no
        // key name.
        foreach (KeyCode key in Enum.GetValues<KeyCode>()) Input.SetKey(key, keys.Contains(key.ToString()));
        // Read before the mouse moves, so the enter sound plays only when the pointer comes onto
        // the button, not on every line it stays there.
        bool wasOnButton = Scenes.OnButton(Input.mousePosition);
        Input.mousePosition = mouse;
        // A press counts as down only if the button was up before. For example, a line with L
        // followed by another line with L gives one click, and the down flag clears at the end of
        // the first frame.
        Input.SetMouseButton(0, buttons.Contains('L'));
        Input.SetMouseButton(1, buttons.Contains('R'));
        // Only the menu reacts to the pointer, and only over the Play button.
        if (Scenes.built == 0 && Scenes.OnButton(mouse))
        {
            // The engine's event system, and the button's click wiring that starts the game.
            if (!wasOnButton) Scenes.button.OnPointerEnter(new PointerEventData());
            if (Input.GetMouseButtonDown(0))
            {
                Scenes.button.OnPointerDown(new PointerEventData());
                // Marks the load. The engine removes every object at the end of the next frame
                // that runs, and then the loop below builds scene 1. If a line runs zero frames,
                // the switch waits for a later line that runs at least one.
                SceneManager.LoadScene(1);
            }
        }
        // Rounds to the nearest whole frame count, with halves going to the even number. For
        // example, 0.5 s gives 25 frames, 0.04 s gives 2, and 0.01 s gives 0.
        for (int i = 0; i < Math.Round(seconds / Frame); i++)
        {
            Engine.Tick(Frame);
            // Checked after every frame, so a load in the middle of a line rebuilds before the
            // next frame runs.
            if (SceneManager.GetActiveScene().buildIndex != Scenes.built) Scenes.Build();
        }
    }

    static string Report(IEnumerable<AudioClip> heard)
    {
        // Time and scene are always printed; the game details only in scene 1.
        string line = $"t={Time.time:0.00} scene={Scenes.built}";
        if (Scenes.built == 1)
        {
            // The player's position prints x and z, which lie on the ground plane; the camera
            // prints all three.
            Vector3 at = Scenes.player.transform.position, camera = Scenes.cam.transform.position;
            // zombies counts only copies that still exist with health above 0. The roof value is
            // the alpha of the roof's first material, read through Renderer.material.
            line += $" pos=({at.x:0.00},{at.z:0.00}) health={Scenes.healthLabel.text} wood={Scenes.woodLabel.text}"
                + $" end={(Scenes.endLabel.activeSelf ? "shown" : "-")} prompt={(Scenes.prompt.activeSelf ? "shown" : "-")}"
                + $" trees={string.Join(",", Scenes.trees.Select(t => t ? t.health.ToString() : "gone"))}"
                + $" fence={Scenes.fence.health} phase={Scenes.FencePhase} zombies={Census.zombies.Count(z => z && z.health > 0)} wave={Scenes.monsters.wave}"
                + $" camera=({camera.x:0.00},{camera.y:0.00},{camera.z:0.00}) roof={Scenes.house.hideItems[0].GetComponent<Renderer>().material.color.a:0.00}";
        }
        // Prints - when nothing was heard.
        return line + " heard: " + (heard.Any() ? string.Join(", ", heard.Select(c => c.name)) : "-");
    }
}
