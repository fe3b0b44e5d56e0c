// The start: does the engine's and the scene's part in Unity's place and plays the scene from
// typed lines (q, e, f: those keys; r: right mouse button; k: an enemy dies; w: next wave).
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;

/// <summary>
/// Holds the built scene in static fields that the tests read through a static using. Build has to
/// run before Step or State, which use these fields without null checks.
/// </summary>
public static class Program
{
    public static Score score;
    public static PlayerController player;
    public static Spawner spawner;
    public static Slot_Machine_Money slotMachine;
    public static GameObject slotA, breakScreen;

    // Builds the scene as the Unity scene would and plays its first frame
    public static void Build()
    {
        // Clears the scene list and pending coroutines, so a later Build, which every test calls,
        // does not keep old objects running each frame.
        Engine.Reset();
        new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<AudioListener>();
        score = new GameObject("Score").AddComponent<Score>();
        score.money = 10;
        // Layer 3 is the one bit set in the spawner's mask below, so the player's collider is the
        // only one that Physics2D.OverlapCircleAll finds.
        player = new GameObject("Player") { layer = 3 }.AddComponent<PlayerController>();
        player.gameObject.AddComponent<Collider2D>();
        slotA = new GameObject("slotA");
        breakScreen = new GameObject("Break screen");
        slotMachine = breakScreen.AddComponent<Slot_Machine_Money>();
        slotMachine.moneyText = breakScreen.AddComponent<TextMeshProUGUI>();
        slotMachine.moneyText.text = "Money set: 0";
        breakScreen.AddComponent<AudioSource>();
        // The sound field is private, so it is set through reflection; the tests check this clip's
        // name after a spin.
        typeof(Slot_Machine_Money).GetField("snapSound", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(slotMachine, new AudioClip { name = "snap" });
        // The order matters: Slot.payFactor and the tests index these sprites by position, so
        // index 0 pays nothing and index 6 pays twice the stake.
        foreach (string name in new[] { "tax", "lemon", "cherry", "debuff", "bell", "bar", "seven" })
            slotMachine.sprites.Add(new Sprite { name = name });
        for (int i = 1; i <= 3; i++)
            slotMachine.slotsSprite.Add(new GameObject("Reel " + i).AddComponent<SpriteRenderer>());
        spawner = new GameObject("Spawner").AddComponent<Spawner>();
        // Centred at the origin, a size of 60 by 60 spans x and y from -30 to 30, which is the
        // area the tests expect enemies to spawn within.
        spawner.gameObject.AddComponent<Collider2D>().size = new Vector2(60, 60);
        spawner.melee = Prefab<Enemy_Themplate>("Melee");
        spawner.ranged = Prefab<Range>("Ranged");
        spawner.bomber = Prefab<Bomb>("Bomber");
        spawner.slotA = slotA;
        spawner.inBetweenScreen = breakScreen;
        spawner.mask = 1 << 3;
        Engine.Frame();
    }

    // Prefab assets are out of play
    static GameObject Prefab<T>(string name) where T : Component, new()
    {
        var prefab = new GameObject(name);
        prefab.AddComponent<T>();
        // While inactive, the prefab stays in the scene list, but the frame loop never starts or
        // updates it and FindObjectOfType skips it.
        prefab.SetActive(false);
        return prefab;
    }

    // One frame with the line's input, then about 3.5 s of game time
    public static void Step(string line)
    {
        switch (line)
        {
            case "q": Input.keys.Add(KeyCode.Q); break;
            case "e": Input.keys.Add(KeyCode.E); break;
            case "f": Input.keys.Add(KeyCode.F); break;
            case "r": Input.buttons.Add(1); break;
            case "w": spawner.StartWave(); break;
            case "k":
                // Destroyed enemies compare equal to null, so this picks the first live one;
                // checkLeft runs even when none is left.
                GameObject enemy = spawner.spawnList.FirstOrDefault(e => e != null);
                if (enemy != null) Object.Destroy(enemy);
                spawner.checkLeft();
                break;
        }
        // 3.5 / 0.02 is about 175, so i from 0 to 175 gives about 176 frames; input added above is
        // cleared after the first frame, so it acts as one press.
        for (int i = 0; i <= 3.5f / Engine.deltaTime; i++)
            Engine.Frame();
    }

    public static string State() =>
        $"{slotMachine.moneyText.text} | money {score.money} | reels {string.Join(" ", slotMachine.slotsSprite.Select(r => r.sprite?.name ?? "-"))}" +
        $" | enemies {spawner.spawnList.Count(e => e != null)} | break {breakScreen.activeSelf} | playing {player.isPlaying} | bullets {string.Join(",", player.bulletList)}";

    static void Main()
    {
        Build();
        System.Console.WriteLine(State());
        for (string line; (line = System.Console.ReadLine()) != null;)
        {
            Step(line.Trim());
            System.Console.WriteLine(State());
        }
    }
}
