/*
 * Plays the mission levels as a player would, through Play and the shared static helpers in Moves.
 * Each fact starts a mission from the title menu, then taps building tiles (Bauplatz) and the
 * buttons of the menus they open. It advances game time with Moves.WaitFor until a state is
 * reached: money (Geld) and lives (Leben) on C_Mainframe, points on Score_Manager, or text on the
 * screen. Where unlocked levels or upgrades matter, Moves.SaveSetup writes Setup.xml into the
 * play's folder before the game starts. Moves keeps no state of its own: each call reaches the
 * game through the Play it gets or through GameObject.Find.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

/// <summary>
/// The mission jobs, each played as a player would on the mission layout of player/Scenes.cs.
/// </summary>
public class MissionTests
{
    [Fact]
    public void SetupShowsTheHudComputesTheRoutesAndUnlocksSavedUpgrades()
    {
        // Only the second stage-1 upgrade is unlocked. After a tower is built, its menu should
        // therefore show Upgrade 2 enabled and Upgrades 1 and 3 disabled, each of those two
        // covered by a lock.
        using (Play play = new Play(folder => Moves.SaveSetup(folder, new bool[10], new bool[] { false, true, false }, new bool[3], new bool[3])))
        {
            Moves.StartMission(play, "Mission 1");
            string screen = play.Screen;
            Assert.Contains("\"100 $\"", screen);
            Assert.Contains("\"30 Lives\"", screen);
            Assert.Contains("\"0 / 6\"", screen);
            foreach (string shown in new string[] { "GeldAnzeige", "LebenAnzeige", "LevelAnzeige", "Background_Links", "Background_Mitte", "Background_Rechts" })
            {
                // Each HUD item must sit in the top tenth of the screen.
                Assert.True(play.ScreenPoint(shown).y > 0.9f * Screen.height, shown + " is not at the top");
            }
            // The route runs from Start to Ziel around Levelkollider (x -4..4, z -20..10), which
            // is destroyed once the routes are computed.
            List<Vector3> path = GameObject.Find("Route Infanterie").GetComponent<WaypointMaster>().pathList;
            // There must be at least one waypoint between start and goal, since a straight line
            // between them would cross the obstacle.
            Assert.True(path.Count > 2);
            Assert.Equal(new Vector3(-55, -40, 0), path[0]);
            Assert.Equal(new Vector3(55, -40, 0), path[path.Count - 1]);
            // Samples each route segment at steps of 0.01, about 101 points, and checks that none
            // lies strictly inside the obstacle's rectangle.
            for (int i = 1; i < path.Count; i++)
            {
                for (float f = 0; f <= 1; f += 0.01f)
                {
                    Vector3 p = path[i - 1] + (path[i] - path[i - 1]) * f;
                    Assert.False(p.x > -4 && p.x < 4 && p.z > -20 && p.z < 10, "the route crosses the obstacle at " + p);
                }
            }
            // A tower has to stand on the tile before tapping that tile opens the tower menu with
            // its upgrade buttons.
            Moves.Choose(play, "Bauplatz 1", "Tower 1");
            play.Tap("Bauplatz 1");
            play.Wait(0.3f);
            Assert.Equal("DisabledButton", GameObject.Find("Upgrade 1(Clone)").tag);
            Assert.Equal("Button", GameObject.Find("Upgrade 2(Clone)").tag);
            Assert.Equal("DisabledButton", GameObject.Find("Upgrade 3(Clone)").tag);
            Assert.Equal(2, Moves.Lines(play, "Schloss(Clone)"));
        }
    }

    [Fact]
    public void WavesSpawnOneByOneAfterTenSecondsWalkTheRouteAndGrow()
    {
        using (Play play = new Play())
        {
            Moves.StartMission(play, "Mission 1");
            // The level was loaded about one second before this.
            float start = Time.time;
            // Polls every 1/30 s so the spawn time is known to within about a frame. Adding the
            // roughly one second before start makes about ten seconds from the level load.
            Assert.True(Moves.WaitFor(play, () => Moves.Units("Welle 0 ").Count > 0, 12, 1 / 30f));
            Assert.InRange(Time.time - start, 8.5f, 9.5f);
            Assert.Single(Moves.Units("Welle 0 "));
            Assert.Equal("1 / 6", Moves.Text("LevelAnzeige"));
            C_Unit first = Moves.Units("Welle 0 ")[0];
            Vector3 spawned = first.transform.position;
            // One unit comes every 1.5 s. At 0 s there is 1, at 1.5 s there are 2, and by 4.6 s
            // (1.5 + 3.1) the units from 3.0 s and 4.5 s bring the count to 4.
            play.Wait(1.5f);
            Assert.Equal(2, Moves.Units("Welle 0 ").Count);
            play.Wait(3.1f);
            Assert.Equal(4, Moves.Units("Welle 0 ").Count);
            // Towards the first waypoint at (-7, 14), not straight across to the goal at z 0.
            Assert.True(first.transform.position.x > spawned.x + 15 && first.transform.position.z > 3, "the unit stands at " + first.transform.position);
            Assert.True(Moves.WaitFor(play, () => Moves.Text("LevelAnzeige") == "4 / 6", 60));
            // The fourth wave's holder is asked directly whether it has spawned all its units.
            // Once it has, 5 of them are alive.
            Assert.True(Moves.WaitFor(play, () => GameObject.Find("feindliche Welle 3").GetComponent<C_WaveHolder>().CompleteSpawned, 10));
            Assert.Equal(5, Moves.Units("Welle 3 ").Count);
        }
    }

    [Fact]
    public void LeakedUnitsCostLivesAndTheLivesTextPulsesRedUnderSix()
    {
        using (Play play = new Play())
        {
            Moves.StartMission(play, "Mission 1");
            // No tower is built, so units reach the goal. The first one costs 2 lives. The text
            // follows a frame later, which is why the facts wait 0.1 s before reading it.
            Assert.True(Moves.WaitFor(play, () => play.Mainframe.Leben < 30, 60));
            Assert.Equal(28, play.Mainframe.Leben);
            play.Wait(0.1f);
            Assert.Equal("28 Lives", Moves.Text("LebenAnzeige"));
            Assert.True(Moves.WaitFor(play, () => play.Mainframe.Leben == 6, 60));
            play.Wait(0.1f);
            // At 6 lives the text is still white. Only below six does it pulse red: red between 0
            // and 0.34 with no green or blue, changing again within 0.3 s.
            Assert.Equal(Color.white, GameObject.Find("LebenAnzeige").renderer.material.color);
            Assert.True(Moves.WaitFor(play, () => play.Mainframe.Leben == 4, 20));
            play.Wait(0.1f);
            Assert.Equal("4 Lives", Moves.Text("LebenAnzeige"));
            Color pulse = GameObject.Find("LebenAnzeige").renderer.material.color;
            Assert.InRange(pulse.r, 0f, 0.34f);
            Assert.Equal(0f, pulse.g);
            Assert.Equal(0f, pulse.b);
            play.Wait(0.3f);
            Assert.NotEqual(pulse.r, GameObject.Find("LebenAnzeige").renderer.material.color.r);
        }
    }

    [Fact]
    public void ATileOpensTheBuildMenuAfterTheDelayAndBuildsWhatIsPaidFor()
    {
        using (Play play = new Play())
        {
            Moves.StartMission(play, "Mission 1");
            play.Tap("Bauplatz 1");
            // Right after the tap the build menu is not there yet. It appears only after the 0.3 s
            // wait.
            Assert.DoesNotContain("Tower 1(Clone)", play.Screen);
            play.Wait(0.3f);
            Assert.Contains("Tower 1(Clone)", play.Screen);
            play.Button("Tower 1");
            play.Wait(0.3f);
            GameObject tower = GameObject.Find("MG-Stellung(Clone)");
            Assert.True(tower != null);
            Assert.Equal(tower, GameObject.Find("Bauplatz 1").GetComponent<C_TowerSpace>().UsedByTower);
            // Tower 1 costs 50 of the 100 $ start.
            Assert.Equal(50, play.Mainframe.Geld);
            Assert.Equal("50 $", Moves.Text("GeldAnzeige"));

            // Tower 2 costs 75.
            Moves.Choose(play, "Bauplatz 2", "Tower 2");
            // With 50 $ the 75 of Tower 2 cannot be paid. Nothing is built and nothing is charged,
            // and the money text flashes red.
            Assert.False(GameObject.Find("Bauplatz 2").GetComponent<C_TowerSpace>().IsTileUsed());
            Assert.Equal(50, play.Mainframe.Geld);
            Color red = GameObject.Find("GeldAnzeige").renderer.material.color;
            Assert.InRange(red.r, 0.34f, 0.4f);
            Assert.InRange(red.g, 0f, 0.05f);
            // The red fades back to white over about ten seconds: green is near 0.5 after 5 s and
            // full again after 11 s.
            play.Wait(5);
            Assert.InRange(GameObject.Find("GeldAnzeige").renderer.material.color.g, 0.4f, 0.6f);
            play.Wait(6);
            Assert.True(GameObject.Find("GeldAnzeige").renderer.material.color.g >= 1);
            Assert.True(GameObject.Find("GeldAnzeige").renderer.material.color.b >= 1);
        }
    }

    [Fact]
    public void ATowerKillsAWaveForMoneyAndPointsSpendingAmmo()
    {
        using (Play play = new Play())
        {
            Moves.StartMission(play, "Mission 1");
            Moves.Choose(play, "Bauplatz 1", "Tower 1");
            C_TowerAttribute tower = GameObject.Find("MG-Stellung(Clone)").GetComponent<C_TowerAttribute>();
            // First waits for wave 0's holder to exist, then for it to be gone once the tower has
            // killed every unit.
            Assert.True(Moves.WaitFor(play, () => GameObject.Find("feindliche Welle 0") != null, 12));
            // Fixed slip: after the last kill the wave holder goes, without an exception.
            Assert.True(Moves.WaitFor(play, () => GameObject.Find("feindliche Welle 0") == null, 30));
            Assert.Equal(30, play.Mainframe.Leben);
            Assert.Empty(Moves.Units("Welle 0 "));
            // 100 - 50 for the tower + 40 for the kills = 90. The kills also gave exactly 40
            // points, as much as they paid in money.
            Assert.Equal(90, play.Mainframe.Geld);
            Assert.Equal(40, Score_Manager.Instanz.GetPoints());
            Assert.InRange(tower.Ammo, 40, 50);
            // The ammo bar is bone 3 of the tower's skinned mesh. Its x scale follows the
            // remaining ammo.
            Transform ammobar = tower.GetComponent<SkinnedMeshRenderer>().bones[3];
            Assert.Equal(tower.Ammo / 60, ammobar.localScale.x, 3);
        }
    }

    [Fact]
    public void SellingGivesHalfThePriceBackAndFreesTheTile()
    {
        using (Play play = new Play())
        {
            Moves.StartMission(play, "Mission 1");
            Moves.Choose(play, "Bauplatz 1", "Tower 1");
            Moves.Choose(play, "Bauplatz 1", "Sell");
            // 100 - 50 = 50 left after building, plus half the 50 price back when selling, gives
            // 75.
            Assert.Equal(75, play.Mainframe.Geld);
            Assert.True(GameObject.Find("MG-Stellung(Clone)") == null);
            Assert.False(GameObject.Find("Bauplatz 1").GetComponent<C_TowerSpace>().IsTileUsed());
            play.Tap("Bauplatz 1");
            play.Wait(0.3f);
            Assert.Contains("Tower 1(Clone)", play.Screen);
        }
    }

    [Fact]
    public void AnUnlockedUpgradeReplacesTheTowerWhichThenOpensMenu8()
    {
        // The first stage-1 flag unlocks Upgrade 1 for the MG tower.
        using (Play play = new Play(folder => Moves.SaveSetup(folder, new bool[10], new bool[] { true, false, false }, new bool[3], new bool[3])))
        {
            Moves.StartMission(play, "Mission 1");
            Moves.Choose(play, "Bauplatz 1", "Tower 1");
            Vector3 position = GameObject.Find("MG-Stellung(Clone)").transform.position;
            Assert.True(Moves.WaitFor(play, () => play.Mainframe.Geld >= 75, 60));
            // Money minus points is taken just before the upgrade. Kills during the menu waits add
            // the same to both, so only the 75 upgrade price moves the difference. For example, 80
            // $ and 30 points give 50; after the upgrade that is 5 $ and 30 points, or -25, which
            // is 50 - 75.
            int spendable = Moves.Spendable(play);
            Moves.Choose(play, "Bauplatz 1", "Upgrade 1");
            Assert.Equal(spendable - 75, Moves.Spendable(play));
            GameObject upgraded = GameObject.Find("MG-Stellung Stufe 2(Clone)");
            Assert.True(upgraded != null);
            Assert.True(GameObject.Find("MG-Stellung(Clone)") == null);
            Assert.Equal(position, upgraded.transform.position);
            Assert.Equal(upgraded, GameObject.Find("Bauplatz 1").GetComponent<C_TowerSpace>().UsedByTower);
            // Taps the tower rather than the tile. The upgraded tower's menu offers Sell, Reload
            // and Back but no further upgrade.
            play.Tap("MG-Stellung Stufe 2(Clone)");
            play.Wait(0.3f);
            string screen = play.Screen;
            Assert.Contains("Sell(Clone)", screen);
            Assert.Contains("Reload(Clone)", screen);
            Assert.Contains("Back(Clone)", screen);
            Assert.DoesNotContain("Upgrade", screen);
        }
    }

    [Fact]
    public void ReloadSendsACarrierThatRefillsTheAmmoAndIsNotSentTwice()
    {
        using (Play play = new Play())
        {
            Moves.StartMission(play, "Mission 1");
            // Bauplatz 5 is out of the units' reach, so the tower does not shoot.
            Moves.Choose(play, "Bauplatz 5", "Tower 1");
            C_TowerAttribute tower = GameObject.Find("MG-Stellung(Clone)").GetComponent<C_TowerAttribute>();
            Moves.Choose(play, "Bauplatz 5", "Reload");
            // Reload costs 5: 100 - 50 - 5 = 45.
            Assert.Equal(45, play.Mainframe.Geld);
            GameObject carrier = GameObject.Find("Versorger leicht(Clone)");
            Assert.True(carrier != null);
            float distance = Vector3.Distance(carrier.transform.position, tower.transform.position);
            // A second Reload while the carrier is on its way charges nothing and sends no second
            // carrier. Meanwhile the carrier has moved closer to the tower.
            Moves.Choose(play, "Bauplatz 5", "Reload");
            Assert.Equal(45, play.Mainframe.Geld);
            Assert.Single(Moves.Units("Versorger"));
            Assert.True(Vector3.Distance(carrier.transform.position, tower.transform.position) < distance);
            // The ammo stays at 60 until the carrier arrives. When the carrier is gone the ammo is
            // 120, and no support is counted as active.
            Assert.Equal(60, tower.Ammo);
            Assert.True(Moves.WaitFor(play, () => carrier == null, 20));
            Assert.Equal(120, tower.Ammo);
            Assert.Equal(0, play.Mainframe.ActivSupports);
        }
    }

    [Fact]
    public void DragPansPinchZoomsAndTheHudStaysAtTheTop()
    {
        using (Play play = new Play())
        {
            Moves.StartMission(play, "Mission 1");
            Transform root = GameObject.Find("Kamerasystem").transform;
            // A drag of -120 pixels across moves the camera system about 4 units along x and
            // leaves z unchanged.
            play.Run("drag 427 240 -120 0");
            Assert.InRange(root.position.x, 3.5f, 4.5f);
            Assert.Equal(0, root.position.z, 3);
            // Spreading the fingers by 300 pixels zooms in to an orthographic size of 13. The
            // three closing pinches below zoom out to 26.
            play.Run("pinch 427 240 300");
            Assert.Equal(13, Camera.main.orthographicSize);
            AssertHudAtTop(play);
            // Three closing pinches, each stopping before the fingers (100 pixels apart) cross.
            for (int i = 0; i < 3; i++)
            {
                play.Run("pinch 427 240 -90");
            }
            Assert.Equal(26, Camera.main.orthographicSize);
            AssertHudAtTop(play);
        }
    }

    static void AssertHudAtTop(Play play)
    {
        foreach (string text in new string[] { "GeldAnzeige", "LebenAnzeige", "LevelAnzeige" })
        {
            // The HUD texts must stay within 5 % of the top edge at any zoom.
            Assert.InRange(play.ScreenPoint(text).y, 0.95f * Screen.height, 1.05f * Screen.height);
        }
    }

    [Fact]
    public void EscapePausesAndBackRestartOrMainMenueGoOn()
    {
        using (Play play = new Play())
        {
            Moves.StartMission(play, "Mission 1");
            Moves.Choose(play, "Bauplatz 1", "Tower 1");
            play.Run("key escape");
            // Pausing sets the time scale to 0, so one second of waiting leaves Time.time
            // unchanged.
            Assert.Equal(0, Time.timeScale);
            float paused = Time.time;
            play.Wait(1);
            Assert.Equal(paused, Time.time);
            Assert.Contains("Restart(Clone)", play.Screen);
            Assert.Contains("Main Menue(Clone)", play.Screen);
            // Back resumes at once, with no wait, and removes the pause buttons.
            play.Button("Back");
            Assert.Equal(1, Time.timeScale);
            Assert.DoesNotContain("Restart(Clone)", play.Screen);
            play.Wait(0.5f);
            play.Run("key escape");
            // Restart reloads level 2, which is Mission 1 (mission n is level n + 1). It also
            // removes the built tower, restores the 100 $ start and resets the time scale to 1.
            play.Button("Restart");
            play.Wait(1);
            Assert.Equal(2, Application.loadedLevel);
            Assert.Equal(1, Time.timeScale);
            Assert.True(GameObject.Find("MG-Stellung(Clone)") == null);
            Assert.Equal("100 $", Moves.Text("GeldAnzeige"));
            // No points: Main Menue leads straight to the menu.
            play.Run("key escape");
            play.Button("Main Menue");
            play.Wait(1);
            Assert.Equal(1, Application.loadedLevel);
            Assert.Contains("New Game(Clone)", play.Screen);
            // Keyboard: marks the name entry, which must not open when there are no points.
            Assert.DoesNotContain("Keyboard:", play.Screen);
        }
    }

    [Fact]
    public void DefendingAllSixWavesWinsMission1()
    {
        using (Play play = new Play())
        {
            Moves.StartMission(play, "Mission 1");
            Moves.Win(play);
            C_Mainframe mainframe = play.Mainframe;
            Assert.True(mainframe.Leben > 0);
            // The last wave's holder went with its last unit.
            Assert.True(GameObject.Find("feindliche Welle 5") == null);
            // Every kill paid as much money as points; the towers cost 150 of the 100 $ start.
            Assert.Equal(mainframe.Geld + 50 + 2 * mainframe.Leben, Score_Manager.Instanz.GetPoints());
            Assert.Contains("Keyboard:", play.Screen);
            SetupContainer setup = Moves.LoadSetup(play);
            // Winning Mission 1 unlocks Mission 2 (slot 0) and exactly one stage-1 upgrade.
            Assert.Equal(new bool[] { true, false, false, false, false, false, false, false, false, false }, setup.LevelFreigaben);
            Assert.Equal(1, Moves.Count(setup.Stage1Upgrade));
            Assert.Equal(0, Moves.Count(setup.Stage2Upgrade) + Moves.Count(setup.Stage3Upgrade));
        }
    }

    [Fact]
    public void LosingAllLivesPausesShowsGameOverAndAddsTheMoney()
    {
        using (Play play = new Play())
        {
            Moves.StartMission(play, "Mission 1");
            // Bauplatz 5 is out of reach, so every unit leaks. Building the tower leaves 50 $, and
            // the points on losing equal that money.
            Moves.Choose(play, "Bauplatz 5", "Tower 1");
            Assert.True(Moves.WaitFor(play, () => play.Mainframe.Leben < 1, 120));
            play.Wait(0.1f);
            Assert.Equal(0, Time.timeScale);
            Assert.Equal(50, Score_Manager.Instanz.GetPoints());
            string screen = play.Screen;
            Assert.Contains("Overlay: Verloren", screen);
            Assert.Contains("Keyboard:  | Playername for your Hiscore 50", screen);
        }
    }

    [Fact]
    public void TheTypedNameIsSavedWithThePointsAndTheMenuReturns()
    {
        using (Play play = new Play())
        {
            Moves.StartMission(play, "Mission 1");
            Moves.Choose(play, "Bauplatz 1", "Tower 1");
            Assert.True(Moves.WaitFor(play, () => Score_Manager.Instanz.GetPoints() > 0, 30));
            play.Wait(0.5f);
            play.Run("key escape");
            // Computed while paused, before Main Menue adds two points for each remaining life.
            int points = Score_Manager.Instanz.GetPoints() + 2 * play.Mainframe.Leben;
            play.Button("Main Menue");
            play.Wait(0.1f);
            // Leaving with points adds two a life and opens the name entry.
            Assert.Equal(points, Score_Manager.Instanz.GetPoints());
            Assert.Contains("Playername for your Hiscore " + points, play.Screen);
            // Typing the name saves it with the points to Highscore.xml as the only entry and
            // returns to the title menu.
            play.Run("type Anna");
            play.Wait(1);
            Assert.Equal(1, Application.loadedLevel);
            Assert.Contains("New Game(Clone)", play.Screen);
            C_ScoreEintrag[] scores = new ScoreContainer().Load(Path.Combine(play.Folder, "Highscore.xml")).ScoreList;
            Assert.Single(scores);
            Assert.Equal("Anna", scores[0].m_sName);
            Assert.Equal(points, scores[0].m_iScore);
        }
    }

    [Fact]
    public void AV1FromMission7DestroysATowerForAHundredPoints()
    {
        bool[] levels = new bool[10];
        // Slot 5 unlocks mission 7, which is loaded as level 8.
        levels[5] = true;
        using (Play play = new Play(folder => Moves.SaveSetup(folder, levels, new bool[3], new bool[3], new bool[3])))
        {
            Moves.StartMission(play, "Mission 7");
            // The V1 comes 60 s in with a chance of one half; else the mission is restarted.
            bool launched = false;
            // Tries at most 30 times; each failed attempt restarts the level and builds the tower
            // again. Clearing Printed means only this attempt's V1 marker counts.
            for (int attempt = 0; attempt < 30 && !launched; attempt++)
            {
                if (attempt > 0)
                {
                    play.Run("key escape");
                    play.Button("Restart");
                    play.Wait(1);
                }
                // Out of the units' reach, so no points are made.
                Moves.Choose(play, "Bauplatz 5", "Tower 1");
                play.Printed.Clear();
                launched = Moves.WaitFor(play, () => play.Printed.Contains("--- V1 ---"), 61);
            }
            Assert.True(launched);
            Assert.Equal(8, Application.loadedLevel);
            Assert.Equal("Fliegeralarm", play.Mainframe.audio.clip.name);
            GameObject v1 = GameObject.Find("V1(Clone)");
            GameObject tower = GameObject.Find("MG-Stellung(Clone)");
            // The distance is recorded so that, half a second later, the V1 can be shown to be
            // flying towards the tower.
            float distance = Vector3.Distance(v1.transform.position, tower.transform.position);
            play.Wait(0.5f);
            Assert.True(Vector3.Distance(v1.transform.position, tower.transform.position) < distance);
            Assert.Equal(0, Score_Manager.Instanz.GetPoints());
            Assert.True(Moves.WaitFor(play, () => v1 == null, 20));
            Assert.True(tower == null);
            Assert.False(GameObject.Find("Bauplatz 5").GetComponent<C_TowerSpace>().IsTileUsed());
            // The V1 destroys the tower and frees its tile, and that costs 100 points.
            Assert.Equal(-100, Score_Manager.Instanz.GetPoints());
        }
    }
}

/// <summary>The player's moves and looks that the mission and rule tests share.</summary>
static class Moves
{
    /// <summary>
    /// Leaves the player in the mission after 2.5 s in all, with about one second passed since the
    /// level load.
    /// </summary>
    public static void StartMission(Play play, string mission)
    {
        play.Wait(1);
        play.Button("New Game");
        play.Wait(0.5f);
        play.Button(mission);
        play.Wait(1);
    }

    /// <summary>Taps a tile or tower, waits for its menu and taps one of its buttons.</summary>
    public static void Choose(Play play, string target, string button)
    {
        play.Tap(target);
        play.Wait(0.3f);
        play.Button(button);
        play.Wait(0.3f);
    }

    /// <summary>Two MG towers on Bauplatz 1 and 2, a third on 3 once paid for, until the mission is won.</summary>
    public static void Win(Play play)
    {
        Choose(play, "Bauplatz 1", "Tower 1");
        Choose(play, "Bauplatz 2", "Tower 1");
        bool third = false;
        Assert.True(WaitFor(play, () =>
        {
            // Runs inside the poll, so the third tower is bought as soon as 50 $ are there. The
            // poll stops on any overlay, and only afterwards is it checked to be Gewonnen.
            if (!third && play.Mainframe.Geld >= 50)
            {
                Choose(play, "Bauplatz 3", "Tower 1");
                third = true;
            }
            return play.Screen.Contains("Overlay: ");
        }, 200));
        Assert.Contains("Overlay: Gewonnen", play.Screen);
        // The name entry opens on the next frame.
        play.Wait(0.1f);
    }

    /// <summary>
    /// Checks done before each step of play.Wait(step) and once more after the loop, so a condition
    /// that becomes true during the last step still counts. For example, 12 s at 1/30 s allow about
    /// 360 steps. done may act as well as check, as in Win.
    /// </summary>
    public static bool WaitFor(Play play, Func<bool> done, float seconds, float step = 0.1f)
    {
        for (float waited = 0; waited < seconds; waited += step)
        {
            if (done())
            {
                return true;
            }
            play.Wait(step);
        }
        return done();
    }

    /// <summary>Money less points: kills add the same to both, so only spending changes it.</summary>
    public static int Spendable(Play play)
    {
        return play.Mainframe.Geld - Score_Manager.Instanz.GetPoints();
    }

    public static List<C_Unit> Units(string prefix)
    {
        List<C_Unit> units = new List<C_Unit>();
        foreach (UnityEngine.Object found in UnityEngine.Object.FindObjectsOfType(typeof(C_Unit)))
        {
            if (found.name.StartsWith(prefix))
            {
                units.Add((C_Unit)found);
            }
        }
        return units;
    }

    public static string Text(string name)
    {
        // Throws when no object has that name or it has no TextMesh.
        return GameObject.Find(name).GetComponent<TextMesh>().text;
    }

    public static int Lines(Play play, string part)
    {
        // Counts the screen lines that contain the text anywhere in them, for example the locks
        // over disabled upgrades.
        return Array.FindAll(play.Screen.Split('\n'), line => line.Contains(part)).Length;
    }

    public static void SaveSetup(string folder, bool[] levels, bool[] stage1, bool[] stage2, bool[] stage3)
    {
        SetupContainer setup = new SetupContainer();
        setup.LevelFreigaben = levels;
        setup.Stage1Upgrade = stage1;
        setup.Stage2Upgrade = stage2;
        setup.Stage3Upgrade = stage3;
        setup.Save(Path.Combine(folder, "Setup.xml"));
    }

    public static SetupContainer LoadSetup(Play play)
    {
        return new SetupContainer().Load(Path.Combine(play.Folder, "Setup.xml"));
    }

    public static int Count(bool[] flags)
    {
        // Counts the true flags, for example the unlocked upgrades of one stage.
        return Array.FindAll(flags, flag => flag).Length;
    }
}
