using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh start of the player, as a new process would have it, saving to a folder of its own.
/// Taps go through the player's commands at the place where the screen shows the object.
/// </summary>
public sealed class Play : IDisposable
{
    public readonly string Folder = Path.Combine(Path.GetTempPath(), "td-" + Guid.NewGuid().ToString("N"));
    public readonly List<string> Printed = new List<string>();

    public Play(Action<string> prepare = null)
    {
        Directory.CreateDirectory(Folder);
        Score_Manager.Instanz = new Score_Manager();
        Screen_Manager.Instanz = new Screen_Manager();
        Host.Print = Printed.Add;
        if (prepare != null)
        {
            prepare(Folder);
        }
        Player.Start(Folder);
    }

    public C_Mainframe Mainframe
    {
        get { return GameObject.Find("Mainframe").GetComponent<C_Mainframe>(); }
    }

    public string Screen
    {
        get { return Player.ScreenText(); }
    }

    public void Run(string command)
    {
        Player.Run(command);
    }

    public void Wait(float seconds)
    {
        Player.Run("wait " + seconds.ToString(System.Globalization.CultureInfo.InvariantCulture));
    }

    public Vector3 ScreenPoint(string objectName)
    {
        GameObject shown = GameObject.Find(objectName);
        Assert.True(shown != null, objectName + " is not on screen");
        return Camera.main.WorldToScreenPoint(shown.transform.position);
    }

    public void Tap(string objectName)
    {
        Vector3 point = ScreenPoint(objectName);
        Run(string.Format(System.Globalization.CultureInfo.InvariantCulture, "tap {0:0} {1:0}", point.x, point.y));
    }

    /// <summary>Taps a button of the current menu, named as its prefab.</summary>
    public void Button(string function)
    {
        Tap(function + "(Clone)");
    }

    public void Dispose()
    {
        Host.Print = Console.WriteLine;
        Directory.Delete(Folder, true);
        Assert.Empty(Host.Exceptions);
    }
}
