/*
 * Drives the title menu as a player would, through Play: it waits for game time to pass, taps
 * buttons or screen points and reads Screen. Screen is the scene printed one object per line as
 * "name (x, y)", followed by details such as text or colour. The static helpers Line, Buttons and
 * Position cut that text into single lines, sorted button lists and positions, and the facts
 * compare those. Setup.xml or Highscore.xml is first written into the play's folder by the
 * Action<string> given to Play. Most facts wait one second so the menu is up before they press
 * anything.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>The title menu (level 1), played through the player.</summary>
public class MenuTests
{
    /// <summary>
    /// The name must be followed directly by " (". Line(screen, "Score") therefore finds "Score
    /// (…)" but not "Score(Clone) (171, 270)". FirstOrDefault gives null when no line matches, and
    /// the facts rely on that to check that an object is gone.
    /// </summary>
    static string Line(string screen, string name)
    {
        return screen.Split('\n').FirstOrDefault(l => l.StartsWith(name + " ("));
    }

    // The buttons and locks on the screen, in a fixed order (the menu tanks come at random times).
    static string[] Buttons(string screen)
    {
        // Only cloned objects are kept, meaning lines containing "(Clone) (". The ordinal sort
        // makes the list independent of creation order and culture, so two screens can be compared
        // element by element.
        return screen.Split('\n').Where(l => l.Contains("(Clone) (")).OrderBy(l => l, StringComparer.Ordinal).ToArray();
    }

    static string Position(string line)
    {
        // Takes the first pair of whole numbers in brackets, for example "(171, 378)". A colour
        // such as "(1.00, 1.00, …)" cannot match because of its decimal points. A line with no
        // such pair gives an empty string.
        return Regex.Match(line, @"\(-?\d+, -?\d+\)").Value;
    }

    // Missions 2 to 11 are unlocked from Setup.xml, Mission 1 always.
    static Action<string> Unlocked(params int[] missions)
    {
        // Writes a fresh Setup.xml in which only the listed missions are unlocked. Mission n goes
        // to slot n - 2, so Unlocked(2, 4) sets slots 0 and 2. Passing 1 or anything above 11
        // falls outside the ten slots and throws.
        return folder =>
        {
            SetupContainer setup = new SetupContainer();
            setup.LevelFreigaben = new bool[10];
            foreach (int mission in missions)
            {
                setup.LevelFreigaben[mission - 2] = true;
            }
            setup.Save(Path.Combine(folder, "Setup.xml"));
        };
    }

    [Fact]
    public void TitleButtonsStandInTheirPlacesAndATapRunsOne()
    {
        using (Play play = new Play())
        {
            play.Wait(1);
            string[] expected =
            {
                "New Game(Clone) (171, 378)", "Score(Clone) (171, 270)", "Help(Clone) (171, 162)", "Features(Clone) (171, 54)",
                "Info(Clone) (427, 378)", "Facebook(Clone) (427, 270)", "GooglePlus(Clone) (427, 162)", "Vollversion(Clone) (427, 54)",
                "Quit Game(Clone) (683, 378)"
            };
            // Splitting into lines makes Assert.Contains below compare whole lines, so an expected
            // button must match both its name and its position exactly.
            string[] lines = play.Screen.Split('\n');
            Assert.All(expected, button => Assert.Contains(button, lines));
            Assert.Null(Line(play.Screen, "Hilfe"));
            // These are the Help button's coordinates from the list above. A raw tap on that point
            // must open the help screen, just as pressing the button by name would.
            play.Run("tap 171 162");
            Assert.NotNull(Line(play.Screen, "Hilfe"));
        }
    }

    [Fact]
    public void MissionListLocksMissionsNotWon()
    {
        using (Play play = new Play(Unlocked(2, 4)))
        {
            play.Wait(1);
            play.Button("New Game");
            play.Wait(0.5f);
            string screen = play.Screen;
            // Collects the positions of all lock images so each can be matched against a mission
            // button's position below.
            string[] locks = screen.Split('\n').Where(l => l.StartsWith("Schloss(Clone) (")).Select(Position).ToArray();
            for (int mission = 1; mission <= 11; mission++)
            {
                string line = Line(screen, "Mission " + mission + "(Clone)");
                // Missions 2 and 4 come from Unlocked(2, 4), and mission 1 is always open. The
                // other 8 are expected locked, which gives the count of 8 locks asserted below.
                bool locked = mission != 1 && mission != 2 && mission != 4;
                // A locked mission button is drawn at half alpha, and a lock sits exactly on its
                // position.
                Assert.Equal(locked, line.EndsWith("colour (1.00, 1.00, 1.00, 0.50)"));
                Assert.Equal(locked, locks.Contains(Position(line)));
                Assert.Equal(locked ? "DisabledButton" : "Button", GameObject.Find("Mission " + mission + "(Clone)").tag);
            }
            Assert.Equal(8, locks.Length);
            Assert.Null(Line(screen, "Titelbild"));

            // Mission 3 is locked here. Pressing it must not leave level 1, and the sorted clone
            // list must stay the same as before the press.
            play.Button("Mission 3");
            play.Wait(0.5f);
            Assert.Equal(1, Application.loadedLevel);
            Assert.Equal(Buttons(screen), Buttons(play.Screen));

            play.Button("Back");
            play.Wait(0.5f);
            Assert.Contains("New Game(Clone) (171, 378)", play.Screen);
            Assert.NotNull(Line(play.Screen, "Titelbild"));
            // Back must remove the mission list and its Back button and restore both the title
            // image and the title buttons.
            Assert.Null(Line(play.Screen, "Mission 1(Clone)"));
            Assert.Null(Line(play.Screen, "Back(Clone)"));
        }
    }

    [Fact]
    public void MissionShowsItsLoadingScreenAndLoadsItsLevel()
    {
        using (Play play = new Play(Unlocked(2, 3)))
        {
            play.Wait(1);
            play.Button("New Game");
            play.Wait(0.5f);
            play.Button("Mission 3");
            // These checks run straight after the press with no wait. So the loading overlay, the
            // load of level 4 and menu state 5 must all happen during the tap. Mission n loads
            // level n + 1.
            Assert.Contains("Loading level 4\nOverlay: Ladebild Mission 3", play.Printed);
            Assert.Equal(4, Application.loadedLevel);
            Assert.Equal(5, Screen_Manager.Instanz.GetMenueState());
            play.Wait(1);
            // The wave counter starts at 0 of the mission's 6 waves.
            Assert.Contains("\"0 / 6\"", Line(play.Screen, "LevelAnzeige"));
        }
    }

    [Fact]
    public void RandomMapPlaysEndlessAndRestartKeepsIt()
    {
        using (Play play = new Play())
        {
            Moves.StartMission(play, "Random Map");
            int level = Application.loadedLevel;
            // Random Map picks one of the mission levels 2 to 11. Its wave counter shows a bare
            // "0" with no total.
            Assert.InRange(level, 2, 11);
            Assert.EndsWith("\"0\"", Line(play.Screen, "LevelAnzeige"));

            C_Mainframe first = play.Mainframe;
            // Escape opens the pause menu. Restart must reload the same level with a new
            // C_Mainframe and reset the counter again.
            play.Run("key escape");
            play.Button("Restart");
            play.Wait(1);
            Assert.Equal(level, Application.loadedLevel);
            Assert.NotSame(first, play.Mainframe);
            Assert.EndsWith("\"0\"", Line(play.Screen, "LevelAnzeige"));
        }
    }

    [Fact]
    public void ScoreListShowsBestFirstScrollsAndHides()
    {
        Action<string> scores = folder =>
        {
            ScoreContainer file = new ScoreContainer();
            // The entries are saved out of order, so the list shown must have been sorted best
            // first.
            file.ScoreList = new C_ScoreEintrag[] { new C_ScoreEintrag("Ben", 120), new C_ScoreEintrag("Anna", 480), new C_ScoreEintrag("Carl", 75) };
            file.Save(Path.Combine(folder, "Highscore.xml"));
        };
        using (Play play = new Play(scores))
        {
            play.Wait(1);
            // Before the Score button is pressed there is no object named exactly "Score".
            Assert.Null(Line(play.Screen, "Score"));
            play.Button("Score");
            play.Wait(0.5f);
            string shown = Line(play.Screen, "Score");
            Assert.EndsWith("\"Anna - 480 | Ben - 120 | Carl - 75\"", shown);

            // Drags from (600, 300) by (0, -120) pixels. Only a change of the list's position is
            // checked, not its size.
            play.Run("drag 600 300 0 -120");
            play.Wait(0.5f);
            string moved = Line(play.Screen, "Score");
            Assert.NotNull(moved);
            Assert.NotEqual(Position(shown), Position(moved));

            play.Button("Score");
            play.Wait(0.5f);
            Assert.Null(Line(play.Screen, "Score"));
        }
    }

    [Fact]
    public void HelpFeaturesAndInfoOpenAndClose()
    {
        using (Play play = new Play())
        {
            play.Wait(1);
            // Each triple is the button that opens a screen, the object that screen shows, and the
            // button that closes it. Info closes through "Main Menue" instead of "Back".
            foreach (string[] screen in new[] { new[] { "Help", "Hilfe", "Back" }, new[] { "Features", "Features", "Back" }, new[] { "Info", "Info", "Main Menue" } })
            {
                play.Button(screen[0]);
                play.Wait(0.5f);
                Assert.NotNull(Line(play.Screen, screen[1]));
                Assert.Null(Line(play.Screen, "New Game(Clone)"));
                play.Button(screen[2]);
                play.Wait(0.5f);
                Assert.Null(Line(play.Screen, screen[1]));
                Assert.Contains("New Game(Clone) (171, 378)", play.Screen);
            }
        }
    }

    [Fact]
    public void LinkButtonsOpenTheirAddresses()
    {
        using (Play play = new Play())
        {
            play.Wait(1);
            play.Button("Facebook");
            play.Wait(0.5f);
            play.Button("GooglePlus");
            play.Wait(0.5f);
            play.Button("Vollversion");
            play.Wait(0.5f);
            // Only OpenURL lines count, in the order the three buttons were pressed.
            string[] opened = play.Printed.Where(p => p.StartsWith("OpenURL: ")).ToArray();
            Assert.Equal(3, opened.Length);
            Assert.Equal("OpenURL: http://www.facebook.com/ExampleGameStudio", opened[0]);
            Assert.StartsWith("OpenURL: https://plus.google.com/", opened[1]);
            Assert.StartsWith("OpenURL: https://play.google.com/", opened[2]);
        }
    }

    [Fact]
    public void QuitGameEndsTheProgram()
    {
        using (Play play = new Play())
        {
            play.Wait(1);
            // Quitting is seen through Host.QuitRequested. It is checked directly after the press,
            // with no wait.
            Assert.False(Host.QuitRequested);
            play.Button("Quit Game");
            Assert.True(Host.QuitRequested);
        }
    }

    [Fact]
    public void BackgroundIsFittedOnceAndTanksAppearOneByOne()
    {
        using (Play play = new Play())
        {
            // No wait precedes this, so the background must already be fitted, with a scale other
            // than one, when Play returns.
            GameObject background = GameObject.Find("Hintergrund");
            Vector3 fitted = background.transform.localScale;
            Assert.NotEqual(Vector3.one, fitted);
            // Holds the Time.time at which each tank was first seen; 0 means not seen yet.
            float[] appeared = new float[3];
            // 450 steps of 0.03 s give 13.5 s of game time for all three tanks to appear.
            for (int frame = 0; frame < 450; frame++)
            {
                play.Run("wait 0.03");
                for (int tank = 0; tank < 3; tank++)
                {
                    if (appeared[tank] == 0 && Line(play.Screen, "Panzer " + (tank + 1)) != null)
                    {
                        appeared[tank] = Time.time;
                    }
                }
            }
            // The fitting component removes itself after its one pass. The scale must then stay
            // where it was.
            Assert.Null(background.GetComponent<BackgroundAnpassung>());
            Assert.Equal(fitted, background.transform.localScale);
            Assert.All(appeared, time => Assert.True(time > 0));
            // Each tank comes at least 1.5 s after the one before (less a frame).
            Assert.True(appeared[1] - appeared[0] > 1.4f && appeared[2] - appeared[1] > 1.4f, string.Join(", ", appeared));
        }
    }
}
