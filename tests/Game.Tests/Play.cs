using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityStandIn;
using Xunit;

// The game is one engine per process: tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the game from its start through the console player's commands, with fresh slots.
/// </summary>
public abstract class Play : IDisposable
{
    protected static readonly string DataPath = Path.Combine(Path.GetTempPath(), "restaurant-tests-" + Environment.ProcessId);
    protected static string Saves => Path.Combine(DataPath, "GameSaves");

    protected ConsolePlayer player = new ConsolePlayer();
    protected readonly StringWriter log = new StringWriter();

    static Play()
    {
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", DataPath);
    }

    protected Play()
    {
        if (Directory.Exists(Saves))
            foreach (string file in Directory.GetFiles(Saves)) File.Delete(file);
        Debug.Output = log;
        player.Start();
    }

    public void Dispose()
    {
        Engine.Reset();
        Debug.Output = null;
    }

    /// <summary>Starts the player again, as a person does after quitting.</summary>
    protected void Restart()
    {
        player = new ConsolePlayer();
        player.Start();
    }

    protected string Do(params string[] commands) => string.Concat(commands.Select(player.Run));
    protected string Screen => player.Show();
    protected GameObject Find(string path) => player.Find(path);
    protected T Get<T>(string path) where T : Component => Find(path).GetComponent<T>();
    protected string Text(string path) => Get<TMP_Text>(path).text;

    protected static CardSave Save(int slot) => Resources.Load<CardSave>("Card/Save/Save/Save " + slot);
    protected static CardMoney Money(int slot) => Resources.Load<CardMoney>("Card/Save/Money/Money " + slot);

    protected void ToFilePanel() => Do("key", "wait 1", "click Button1", "wait 1");

    protected void ToCalendar(int slot = 1)
    {
        ToFilePanel();
        Do("click Save" + slot, "wait 3");
    }

    /// <summary>Enters the slot's next day: the intro closes and the hand is being dealt.</summary>
    protected void ToDay(int slot = 1)
    {
        ToCalendar(slot);
        Do($"click DateArea ({Save(slot).GetDays() + 1})", "wait 12");
    }

    /// <summary>A seed whose first day brings the given customer.</summary>
    protected static int SeedFor(string bossAsset)
    {
        string name = Resources.Load<CardBoss>("Card/Boss/" + bossAsset).GetCardType();
        var bossList = Resources.Load<GameObject>("UI/Panel/UsePanel/FilePanel").transform.Find("BossList1").GetComponent<BossList>();
        for (int seed = 1; ; seed++)
        {
            bossList.SetBossType(seed);
            if (bossList.GetCardBoss(1).GetCardType() == name) return seed;
        }
    }

    protected void NoExceptions() => Assert.DoesNotContain("[Exception]", log.ToString());
}
