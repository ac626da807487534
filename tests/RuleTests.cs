/*
 * Checks the game's rules from outside by driving whole missions through Play and the Moves
 * helpers. Each test starts a fresh player in its own Play, builds and sells towers by tapping
 * tiles and menu buttons, and lets play time run. It then reads the outcome back from the scene,
 * from the Mainframe's money and lives, or from the saved setup. The tower-target and route tests
 * also build scene objects of their own through the local Place, Obstacle and Router helpers.
 * Disposing the Play deletes its save folder and fails the test if Host recorded any exception.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Xunit;

/// <summary>
/// The rules the mission jobs rest on: wave building, build positions, reload and sell prices,
/// unlocks on a win and the camera bounds in C_Mainframe; the choice of target in the towers; the
/// route search in WaypointMaster.
/// </summary>
public class RuleTests
{
    [Fact]
    public void WaveTimer_WaveKHasFourPlusKThirdUnitsOnlyInfantryBeforeWave5AndEndlessModeCountsOn()
    {
        using (Play play = new Play())
        {
            Moves.StartMission(play, "Random Map");
            // Units are gathered on every poll, keyed by the wave number in their names, because
            // they may die before the waves end; a HashSet keeps a unit counted once however many
            // polls see it.
            Dictionary<int, HashSet<C_Unit>> waves = new Dictionary<int, HashSet<C_Unit>>();
            // Two towers are bought at the start and a third once enough money comes in, so the
            // defence holds through seven waves and lives stay above zero.
            Moves.Choose(play, "Bauplatz 1", "Tower 1");
            Moves.Choose(play, "Bauplatz 2", "Tower 1");
            bool third = false;
            Assert.True(Moves.WaitFor(play, () =>
            {
                foreach (C_Unit unit in Moves.Units("Welle "))
                {
                    int wave = int.Parse(unit.name.Split(' ')[1]);
                    if (!waves.ContainsKey(wave))
                    {
                        waves[wave] = new HashSet<C_Unit>();
                    }
                    waves[wave].Add(unit);
                }
                if (!third && play.Mainframe.Geld >= 50)
                {
                    Moves.Choose(play, "Bauplatz 3", "Tower 1");
                    third = true;
                }
                // The level display must show a bare count in every poll, never a "current/total"
                // form, which is what the test name calls endless mode counting on.
                Assert.DoesNotContain("/", Moves.Text("LevelAnzeige"));
                // Reaching 8 means waves 0 to 6 have all been sent, which are the ones checked
                // below.
                return Moves.Text("LevelAnzeige") == "8";
            }, 200));
            Assert.True(play.Mainframe.Leben > 0);
            for (int wave = 0; wave < 7; wave++)
            {
                // The count rises by one every third wave: waves 0 to 2 have 4 units, waves 3 to 5
                // have 5, and wave 6 has 6.
                Assert.Equal(4 + wave / 3, waves[wave].Count);
                foreach (C_Unit unit in waves[wave])
                {
                    // Only waves 0 to 4 are held to infantry; later waves may bring any unit type.
                    Assert.True(wave >= 5 || unit.Unittype == "Infantry", unit.name + " in wave " + wave);
                }
            }
        }
    }

    [Fact]
    public void CreateTower_BuildsOnEachOfTheTilesThreePositionsMostOftenTheFirstAndNowhereElse()
    {
        using (Play play = new Play())
        {
            Moves.StartMission(play, "Mission 1");
            int[] used = new int[3];
            for (int build = 0; build < 300; build++)
            {
                // Each loop builds and then sells, and selling returns only part of the price, so
                // money runs down. A restart refills it before a build would be refused.
                if (play.Mainframe.Geld < 50)
                {
                    play.Run("key escape");
                    play.Button("Restart");
                    play.Wait(1);
                }
                Moves.Choose(play, "Bauplatz 1", "Tower 1");
                C_TowerSpace tile = GameObject.Find("Bauplatz 1").GetComponent<C_TowerSpace>();
                Vector3 at = tile.UsedByTower.transform.position;
                // The built tower is matched to a possible position by distance rather than
                // equality, so float noise does not hide a match. An index of -1 means the tower
                // stands somewhere else.
                int index = Array.FindIndex(tile.PossiblePositions, position => Vector3.Distance(position.position, at) < 0.001f);
                Assert.True(index >= 0, "a tower was built at " + at);
                used[index]++;
                Moves.Choose(play, "Bauplatz 1", "Sell");
            }
            // The roll clusters at 0: 150, 40 and 66 in 256 (about 176, 47 and 77 of 300).
            Assert.DoesNotContain(0, used);
            Assert.True(used[0] > used[1] && used[0] > used[2], string.Join(", ", used));
        }
    }

    [Fact]
    public void Reload_IsRefusedWithoutTheMoneyAndCostsFifteenForTheFlak()
    {
        using (Play play = new Play())
        {
            Moves.StartMission(play, "Mission 1");
            Moves.Choose(play, "Bauplatz 5", "Tower 3");
            // 10 is what is left after the flak tower is bought, which is below the 15 a flak
            // reload costs.
            Assert.Equal(10, play.Mainframe.Geld);
            // 10 $ would pay the 5 of other towers.
            Moves.Choose(play, "Bauplatz 5", "Reload");
            Assert.Equal(10, play.Mainframe.Geld);
            Assert.Empty(Moves.Units("Versorger"));
            Color red = GameObject.Find("GeldAnzeige").renderer.material.color;
            // The money display turns a dark red when a purchase is refused; the ranges allow for
            // small shifts in the colour.
            Assert.InRange(red.r, 0.34f, 0.4f);
            Assert.InRange(red.g, 0f, 0.05f);

            Moves.Choose(play, "Bauplatz 5", "Sell");
            Moves.Choose(play, "Bauplatz 1", "Tower 1");
            // A Tower 1 earns money while waves run, until there is enough to rebuild the flak
            // tower and still pay for a reload.
            Assert.True(Moves.WaitFor(play, () => play.Mainframe.Geld >= 105, 120));
            Moves.Choose(play, "Bauplatz 5", "Tower 3");
            // The difference in Spendable before and after the reload is compared, so money earned
            // while the test runs does not upset the check.
            int spendable = Moves.Spendable(play);
            Moves.Choose(play, "Bauplatz 5", "Reload");
            Assert.Equal(spendable - 15, Moves.Spendable(play));
            Assert.True(GameObject.Find("Versorger schwer(Clone)") != null);
        }
    }

    [Fact]
    public void SellTower_PaysHalfThePriceRoundedDown()
    {
        using (Play play = new Play())
        {
            Moves.StartMission(play, "Mission 1");
            Moves.Choose(play, "Bauplatz 2", "Tower 2");
            Assert.Equal(25, play.Mainframe.Geld);
            // The tower itself is tapped this time, not its tile.
            Moves.Choose(play, "Pak-Stellung(Clone)", "Sell");
            // 37 is half of a 75 price, 37.5, rounded down, added to the 25 left after buying.
            Assert.Equal(25 + 37, play.Mainframe.Geld);
            // The sale also frees the tile so it can be built on again.
            Assert.False(GameObject.Find("Bauplatz 2").GetComponent<C_TowerSpace>().IsTileUsed());
        }
    }

    [Fact]
    public void NextLevel_AWinUnlocksTheNextMissionAndOneMoreUpgradeOfTheMissionsStage()
    {
        // The save prepared before the player starts unlocks the first two missions and the first
        // stage-1 upgrade.
        bool[] levels = new bool[10];
        levels[0] = true;
        levels[1] = true;
        using (Play play = new Play(folder => Moves.SaveSetup(folder, levels, new bool[] { true, false, false }, new bool[3], new bool[3])))
        {
            // Mission 3 raises stage 1 towards three unlocked, but by one a win.
            Moves.StartMission(play, "Mission 3");
            Moves.Win(play);
            SetupContainer setup = Moves.LoadSetup(play);
            // The win unlocks mission index 2, the one after Mission 3's place in the list, and
            // leaves the later ones locked.
            Assert.Equal(new bool[] { true, true, true, false, false, false, false, false, false, false }, setup.LevelFreigaben);
            Assert.True(setup.Stage1Upgrade[0]);
            Assert.Equal(2, Moves.Count(setup.Stage1Upgrade));
            Assert.Equal(0, Moves.Count(setup.Stage2Upgrade) + Moves.Count(setup.Stage3Upgrade));
            // Typing a name answers the name entry that the win opens, before the next mission can
            // be started.
            play.Run("type Eva");

            // Mission 4, now unlocked, starts stage 2.
            Moves.StartMission(play, "Mission 4");
            // Mission 4 loads scene 5, a check that the newly unlocked entry opens the right
            // scene.
            Assert.Equal(5, Application.loadedLevel);
            Moves.Win(play);
            setup = Moves.LoadSetup(play);
            Assert.Equal(new bool[] { true, true, true, true, false, false, false, false, false, false }, setup.LevelFreigaben);
            Assert.Equal(2, Moves.Count(setup.Stage1Upgrade));
            Assert.Equal(1, Moves.Count(setup.Stage2Upgrade));
            Assert.Equal(0, Moves.Count(setup.Stage3Upgrade));
        }
    }

    [Fact]
    public void ReCheckCameraPosition_LongDragsStopWithTheScreenCornersAtTheLevelBounds()
    {
        using (Play play = new Play())
        {
            Moves.StartMission(play, "Mission 1");
            // Grenze Min and Max: x -60..60, z -40..40.
            string[] drags = { "2000 0", "-4000 0", "0 2000", "0 -4000" };
            float[] reached = new float[4];
            for (int i = 0; i < drags.Length; i++)
            {
                play.Run("drag 427 240 " + drags[i]);
                Vector3 min = Camera.main.ScreenToWorldPoint(new Vector3(0, 0, 40));
                Vector3 max = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 40));
                // All four screen corners must stay inside the bounds after every drag; the 0.001
                // margin absorbs float error.
                Assert.InRange(min.x, -60.001f, 60.001f);
                Assert.InRange(max.x, -60.001f, 60.001f);
                Assert.InRange(min.z, -40.001f, 40.001f);
                Assert.InRange(max.z, -40.001f, 40.001f);
                // The i-th drag is paired with the edge it pushes against, in the order min x, max
                // x, min z, max z.
                reached[i] = new float[] { min.x, max.x, min.z, max.z }[i];
            }
            // Rounding to two places lets a camera stopped exactly on a bound pass despite float
            // error.
            Assert.Equal(new float[] { -60, 60, -40, 40 }, Array.ConvertAll(reached, edge => (float)Math.Round(edge, 2)));
        }
    }

    [Fact]
    public void TowerTargets_PreferBestAgainstAndNeverWhatTheTowerCannotDamage()
    {
        using (Play play = new Play())
        {
            Moves.StartMission(play, "Mission 1");
            // Bauplatz 5 is out of the routes' reach: only the units placed here come into range.
            Moves.Choose(play, "Bauplatz 5", "Tower 1");
            C_TowerAttribute tower = GameObject.Find("MG-Stellung(Clone)").GetComponent<C_TowerAttribute>();
            C_WaveHolder wave = new GameObject("feindliche Welle 99").AddComponent<C_WaveHolder>();
            C_Mainframe mainframe = play.Mainframe;

            // A Tower 1 cannot damage an air unit, so it must neither aim at the plane nor take
            // any of its 40 hitpoints.
            C_Unit plane = Place(wave, mainframe.UnitTypeAir[0], tower, 6);
            play.Wait(0.5f);
            Assert.True(tower.Target == null);
            Assert.Equal(40, plane.GetHitpoints());

            C_Unit lightTank = Place(wave, mainframe.UnitTypeLightTank[0], tower, 7);
            play.Wait(0.1f);
            Assert.Equal(lightTank.gameObject, tower.Target);
            C_Unit infantry = Place(wave, mainframe.UnitTypeInfantry[0], tower, 8);
            play.Wait(0.1f);
            // The infantry stands farther away than the light tank, yet takes the target over, so
            // preference ranks above distance.
            Assert.Equal(infantry.gameObject, tower.Target);
            // The infantry's bar is drawn at 0.4 size and shrinks with its hitpoints.
            Assert.True(Moves.WaitFor(play, () => infantry.GetHitpoints() < 30, 2, 1 / 30f));
            Transform lifebar = infantry.GetComponent<SkinnedMeshRenderer>().bones[0];
            // The bar's x scale is the share of hitpoints left times 0.4, compared to three
            // decimals.
            Assert.Equal(infantry.GetHitpoints() / 30 * 0.4f, lifebar.localScale.x, 3);
        }
    }

    // A unit of the prefab's kind standing still in the tower's range, in a wave of its own.
    static C_Unit Place(C_WaveHolder wave, GameObject prefab, C_TowerAttribute tower, float distance)
    {
        // The unit is offset along x only, so distance is its exact range from the tower.
        GameObject unit = (GameObject)UnityEngine.Object.Instantiate(prefab, tower.transform.position + new Vector3(distance, 0, 0), Quaternion.identity);
        unit.transform.parent = wave.transform;
        // Registering the follower in the holder's WaveData makes the unit part of the wave, as a
        // spawned unit would be.
        wave.WaveData.Add(unit.GetComponent<WaypointFollower>());
        C_Unit attributes = unit.GetComponent<C_Unit>();
        // Initialized without AddHitpoints, as a support carrier is.
        attributes.Initialize();
        return attributes;
    }

    [Fact]
    public void WaypointMaster_TakesTheShortestWayRoundAndLeavesAnEndItCannotReachWithoutARoute()
    {
        using (Play play = new Play())
        {
            // A post near the start and a wall before the end: the way over both is shorter than
            // the one under them, which the search first finds through (7, -26).
            Obstacle(new Vector3(12, 0, 1), new Vector3(2, 2, 15));
            // Both obstacles use layer 20, which Router marks in LayerToIgnore.
            Obstacle(new Vector3(79, 0, -5), new Vector3(10, 2, 24));
            foreach (Vector3 marker in new Vector3[] { new Vector3(7, 0, -26), new Vector3(78, 0, 17), new Vector3(5, 0, 7), new Vector3(43, 0, 22) })
            {
                GameObject waypoint = new GameObject("Umweg");
                waypoint.transform.position = marker;
                waypoint.tag = "Umweg";
            }
            WaypointMaster ground = Router("Umweg", Vector3.zero);
            ground.Initialize();
            // The marker at (7, -26) is absent, so the search did not stop at the first way round
            // it found.
            Assert.Equal(new Vector3[] { Vector3.zero, new Vector3(5, 0, 7), new Vector3(43, 0, 22), new Vector3(78, 0, 17), new Vector3(100, 0, 0) }, ground.pathList);

            // A support route to behind a wall whose markers stand in its shadow, and whose
            // collider lies beside the wall's own position.
            GameObject wall = Obstacle(new Vector3(40, 0, 100), new Vector3(4, 4, 40));
            // Moving the collider's centre 10 along x places the solid part at x 48 to 52, beside
            // the markers at x 45.
            wall.GetComponent<BoxCollider>().center = new Vector3(10, 0, 0);
            foreach (float z in new float[] { 85, 115 })
            {
                GameObject marker = new GameObject("Versorgungsweg");
                marker.transform.position = new Vector3(45, 0, z);
                marker.transform.parent = wall.transform;
                marker.tag = "Support";
            }
            WaypointMaster support = Router("Support", new Vector3(0, 0, 100));
            // The search runs on a worker task with a ten-second limit, so a search that never
            // ends fails the test instead of hanging it.
            Assert.True(System.Threading.Tasks.Task.Run(support.Initialize).Wait(TimeSpan.FromSeconds(10)), "the route search does not end");
            Assert.Empty(support.pathList);
            // Play routes Host.Print into Printed, which is how the message is read back.
            Assert.Contains("---------- resolved path is null for Support ----------", play.Printed);
            // A unit given no route stays where it is.
            GameObject carrier = new GameObject("Versorger");
            WaypointFollower follower = carrier.AddComponent<WaypointFollower>();
            carrier.AddComponent<C_Unit>().Initialize();
            follower.thePath = support.gameObject;
            follower.Initialize();
            follower.Move();
            // With an empty route, one Move call leaves the carrier at its starting point, the
            // origin.
            Assert.Equal(Vector3.zero, carrier.transform.position);
        }
    }

    static GameObject Obstacle(Vector3 position, Vector3 size)
    {
        GameObject obstacle = new GameObject("Hindernis");
        obstacle.transform.position = position;
        obstacle.layer = 20;
        obstacle.AddComponent<BoxCollider>().size = size;
        return obstacle;
    }

    // A route from start to 100 further along x around the obstacles of layer 20.
    static WaypointMaster Router(string tag, Vector3 start)
    {
        WaypointMaster router = new GameObject("Route").AddComponent<WaypointMaster>();
        router.WaypointSystemTag = tag;
        // Bit 20 of the mask is layer 20, the layer Obstacle gives every obstacle.
        router.LayerToIgnore = 1 << 20;
        router.startNode = new GameObject("Start");
        router.startNode.transform.position = start;
        router.endNode = new GameObject("Ziel");
        // The end always lies 100 further along x than the start, whatever the start is.
        router.endNode.transform.position = start + new Vector3(100, 0, 0);
        return router;
    }
}
