/*
 * Checks how scores, level unlocks and watch variables are saved, loaded and read back. Each test
 * points Application.persistentDataPath at a new temporary folder in the constructor, then
 * restores it and deletes the folder in Dispose. Scores are built with WithScores, written by one
 * Score_Manager and read back by a new one, so nothing is held over in memory.
 */
using UnityEngine;
using System;
using System.IO;
using Xunit;

/// <summary>
/// The files that the mission list, the high scores, a won mission and the name entry rest on
/// (Highscore.xml, Setup.xml), saved to a folder of each test's own; and the watch variables.
/// </summary>
public sealed class SaveTests : IDisposable
{
    readonly string folder = Path.Combine(Path.GetTempPath(), "td-save-" + Guid.NewGuid().ToString("N"));
    readonly string before = Application.persistentDataPath;

    public SaveTests()
    {
        Directory.CreateDirectory(folder);
        // Redirecting the path makes every test start with no saved files.
        Application.persistentDataPath = folder;
    }

    public void Dispose()
    {
        // Restoring the path before deleting the folder keeps later tests from writing into a
        // removed folder.
        Application.persistentDataPath = before;
        Directory.Delete(folder, true);
    }

    /// <summary>
    /// Entries come in name and points pairs, so the index steps by two; Reset runs after each
    /// entry is added and before the next pair is set.
    /// </summary>
    static Score_Manager WithScores(params object[] entries)
    {
        Score_Manager scores = new Score_Manager();
        for (int i = 0; i < entries.Length; i += 2)
        {
            scores.SetName((string)entries[i]);
            scores.AddPoints((int)entries[i + 1]);
            scores.AddScoreEintrag();
            scores.Reset();
        }
        return scores;
    }

    [Fact]
    public void SavedScoresLoadBestFirst()
    {
        WithScores("Ben", 120, "Anna", 480, "Carl", 75).Save();
        Score_Manager loaded = new Score_Manager();
        loaded.Load();
        // The entries are saved as Ben, Anna, Carl and load in descending score order.
        Assert.Equal(new[] { "Anna 480", "Ben 120", "Carl 75" }, Array.ConvertAll(loaded.GetScore().ToArray(), e => ((C_ScoreEintrag)e).m_sName + " " + ((C_ScoreEintrag)e).m_iScore));
    }

    [Fact]
    public void LoadWithoutFileKeepsTheScores()
    {
        Score_Manager scores = WithScores("Anna", 480);
        // The new folder holds no Highscore.xml, so Load must leave the in-memory entry in place.
        scores.Load();
        Assert.Single(scores.GetScore());
        Assert.Equal("Anna", ((C_ScoreEintrag)scores.GetScore()[0]).m_sName);
    }

    [Fact]
    public void SavedSetupLoadsTheUnlocks()
    {
        Score_Manager won = new Score_Manager();
        won.Levelfreigaben[0] = true;
        won.Levelfreigaben[3] = true;
        won.Stage2Upgrades[1] = true;
        won.SaveSetup();
        Score_Manager loaded = new Score_Manager();
        loaded.LoadSetup();
        // Unlocks cover ten levels and three upgrades per stage, and only the flags set before
        // saving come back true.
        Assert.Equal(new[] { true, false, false, true, false, false, false, false, false, false }, loaded.Levelfreigaben);
        Assert.Equal(new[] { false, false, false }, loaded.Stage1Upgrades);
        Assert.Equal(new[] { false, true, false }, loaded.Stage2Upgrades);
        Assert.Equal(new[] { false, false, false }, loaded.Stage3Upgrades);
    }

    [Fact]
    public void WatchVarsRegisterAndGiveTheirCurrentValue()
    {
        WatchInt waves = new WatchInt("test waves");
        WatchFloat speed = new WatchFloat("test speed");
        WatchBool paused = new WatchBool("test paused");
        waves.Value = 4;
        speed.Value = 2.5f;
        paused.Value = true;
        // Creating a watch variable registers it under its name, and GetValue returns the value
        // set afterwards, not the value at creation.
        Assert.Equal(4, DebugConsole.WatchVars["test waves"].GetValue());
        Assert.Equal(2.5f, DebugConsole.WatchVars["test speed"].GetValue());
        Assert.Equal(true, DebugConsole.WatchVars["test paused"].GetValue());
    }
}
