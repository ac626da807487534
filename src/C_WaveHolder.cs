/*
 * Holds the units of one wave. ManageUnits moves every entry that still exists. Towers read the
 * list count, CompleteSpawned and WaveNumber to tell when the wave has ended.
 */
using UnityEngine;
using System.Collections.Generic;

public class C_WaveHolder : MonoBehaviour {

    public List<WaypointFollower> WaveData = new List<WaypointFollower>();
    public bool CompleteSpawned;
    public int WaveNumber;
    private WaypointFollower Einheit;
    public void ManageUnits()
    {
        if (WaveData.Count > 0)
        {

            for (int i = 0; i < WaveData.Count; i++)
            {

                Einheit = WaveData[i];

                if (Einheit)
                {
                    Einheit.Move();
                }
            }
        }
    }

}
