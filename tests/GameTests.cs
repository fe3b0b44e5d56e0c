/*
 * Drives the scene from Program through Build and Step and checks stakes, spins, pays, waves and
 * kills against the fields they change. OpenBreak, Spin and NextWave are helpers that the tests
 * chain together. Every test rebuilds the one static scene, so tests are not run in parallel.
 * Random reels and waves are checked by ranges or by repeating spins.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Program;

// The scene is static state
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    // A fresh scene, its first wave killed, the break screen open
    static void OpenBreak()
    {
        Build();
        // Kills one enemy per step until the spawner opens the break screen.
        while (!breakScreen.activeSelf)
            Step("k");
        // A large purse, so that repeated stakes never run out.
        score.money = 100000;
    }

    // Stakes 1, spins, and checks the pay, the debuff and the stake's reset against the reels
    static int[] Spin()
    {
        int money = score.money, bullets = player.bulletList.Sum();
        Step("e");
        Step("r");
        // Turns each reel into its sprite's index, which is the same index Slot.payFactor uses.
        int[] reels = slotMachine.slotsSprite.Select(r => slotMachine.sprites.IndexOf(r.sprite)).ToArray();
        bool alike = reels.Distinct().Count() == 1;
        // Example: reels 6, 6, 6 give (2 + 2 + 2) * 2 = 12; reels 2, 4, 5 give 1 + 1 + 1 = 3; any
        // 0 gives 0.
        float pay = reels.Contains(0) ? 0 : reels.Sum(i => Slot.payFactor[i]) * (alike ? 2 : 1);
        // The stake of 1 is taken, then the truncated pay is added, plus 1 more on three alike;
        // for 6, 6, 6 the money ends 12 higher.
        Assert.Equal(money - 1 + (int)pay + (alike ? 1 : 0), score.money);
        if (reels.Contains(3))
            Assert.InRange(player.bulletList.Sum() - bullets, 9, 27);
        else
            Assert.Equal(bullets, player.bulletList.Sum());
        Assert.Equal("Money set: 0", slotMachine.moneyText.text);
        return reels;
    }

    static List<GameObject> NextWave()
    {
        int before = spawner.spawnList.Count;
        Step("w");
        // New spawns are appended after the earlier entries, so skipping the old count leaves just
        // this wave.
        return spawner.spawnList.Skip(before).ToList();
    }

    [Fact]
    public void QEAndFSetTheStakeWithinOneAndTheMoney()
    {
        OpenBreak();
        // With money 2, eee is expected to raise the stake only to 2 and qq to lower it no further
        // than 1; f then sets it to 2.
        score.money = 2;
        foreach (char key in "eeeqq")
            Step(key.ToString());
        Assert.Equal("Money set: 1", slotMachine.moneyText.text);
        Step("f");
        Assert.Equal("Money set: 2", slotMachine.moneyText.text);
    }

    [Fact]
    public void NothingSpinsWithoutAStakeAndNoKeyWorksDuringASpin()
    {
        OpenBreak();
        Step("r");
        Assert.Equal(100000, score.money);
        Assert.All(slotMachine.slotsSprite, r => Assert.Null(r.sprite));
        Step("e");
        // Engine.Frame is called directly instead of Step, so the following E and F presses land
        // while the spin is still running.
        Input.buttons.Add(1);
        Engine.Frame();
        foreach (KeyCode key in new[] { KeyCode.E, KeyCode.F })
        {
            Input.keys.Add(key);
            Engine.Frame();
        }
        Assert.Equal("Money set: 0", slotMachine.moneyText.text);
        Assert.Equal(99999, score.money);
    }

    [Fact]
    public void TheRightButtonSpinsThreeReelsAndPays()
    {
        OpenBreak();
        Spin();
        Assert.Equal("snap", breakScreen.GetComponent<AudioSource>().clip.name);
    }

    [Fact]
    public void TaxCancelsThreeAlikeDoublesAndTheDebuffAddsBullets()
    {
        OpenBreak();
        bool tax = false, alike = false, debuff = false;
        // The reels are random, so spins repeat up to 2000 times until a tax, a paying three-alike
        // and a debuff have each been seen.
        for (int i = 0; i < 2000 && !(tax && alike && debuff); i++)
        {
            int[] reels = Spin();
            tax |= reels.Contains(0);
            debuff |= reels.Contains(3);
            alike |= reels.Distinct().Count() == 1 && Slot.payFactor[reels[0]] > 0;
        }
        Assert.True(tax && alike && debuff);
    }

    [Fact]
    public void TheNextWaveBuffsThePlayerAndSpawnsDebuffedEnemiesAwayFromIt()
    {
        OpenBreak();
        (spawner.pDmgBuff, spawner.pSpeedBuff, spawner.pCDTBuff, spawner.eSpeedDebuff, spawner.eCDTDebuff) = (2, 3, 4, 5, 6);
        List<GameObject> wave = NextWave();
        Assert.True(player.isPlaying && slotA.activeSelf && !breakScreen.activeSelf);
        Assert.Equal((2, 3f, 4f), (player.pDmgBuff, player.pSpeedBuff, player.pCDTBuff));
        Assert.InRange(wave.Count, 11, 20);
        foreach (GameObject enemy in wave)
        {
            Enemy_Themplate e = enemy.GetComponent<Enemy_Themplate>();
            Assert.Equal((5f, 6f), (e.eSpeedDebuff, e.eCDTDebuff));
            // This is the distance from the player's 1 by 1 box at the origin (half-size 0.5). Its
            // square must exceed 64, so more than 8 units away, while staying inside the spawner's
            // 60 by 60 area.
            float dx = System.Math.Max(0, System.Math.Abs(enemy.position.x) - 0.5f), dy = System.Math.Max(0, System.Math.Abs(enemy.position.y) - 0.5f);
            Assert.True(dx * dx + dy * dy > 64 && System.Math.Abs(enemy.position.x) <= 30 && System.Math.Abs(enemy.position.y) <= 30);
        }
    }

    [Fact]
    public void WavesGrowToTwentyAndEveryKindIsDebuffed()
    {
        Build();
        spawner.eSpeedDebuff = 5;
        var kinds = new HashSet<System.Type>();
        for (int wave = 1; wave <= 10; wave++)
        {
            List<GameObject> spawned = NextWave();
            // Each wave is expected to hold at least 10 plus its number of enemies, capped at 20.
            Assert.InRange(spawned.Count, 10 + wave, 20);
            foreach (Enemy_Themplate e in spawned.Select(g => g.GetComponent<Enemy_Themplate>()))
            {
                Assert.Equal(5f, e.eSpeedDebuff);
                kinds.Add(e.GetType());
            }
        }
        // Expects all three kinds: Enemy_Themplate, Range and Bomb.
        Assert.Equal(3, kinds.Count);
    }

    [Fact]
    public void WithTheMaskOverTheWholeAreaEnemiesSpawnAtTheOrigin()
    {
        Build();
        // A mask of -1 covers every layer, including the spawner's own 60 by 60 collider.
        spawner.mask = -1;
        Assert.All(NextWave(), e => Assert.Equal((0f, 0f), (e.position.x, e.position.y)));
    }

    [Fact]
    public void KillsPayNowAndThenAndTheLastButOneOpensTheBreak()
    {
        Build();
        // The loop stops with one enemy left, since killing the last but one is expected to open
        // the break.
        while (spawner.spawnList.Count > 1)
        {
            Assert.True(player.isPlaying && slotA.activeSelf && !breakScreen.activeSelf);
            int money = score.money;
            Step("k");
            Assert.InRange(score.money - money, 0, 2);
            Assert.DoesNotContain(spawner.spawnList, e => e == null);
        }
        Assert.True(!player.isPlaying && !slotA.activeSelf && breakScreen.activeSelf);
    }
}
