using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Einheiten/Wegpunkt Folger")]
public class WaypointFollower : MonoBehaviour
{
    public GameObject thePath;  // Objekt mit dem WaypointMaster, dessen Route gelaufen wird
    public float moveSpeed;     // Einheiten pro Sekunde
    public float turnSpeed;     // Wendegeschwindigkeit pro Sekunde

    private List<Vector3> Wegpunkte;
    private int NaechsterPunkt;
    private bool Initialized;
    private bool Unterstuetzer;
    private C_Unit Eigenschaften;
    private C_WaveHolder Welle;
    private C_Mainframe Mainframe;

    public bool IsInitialized()
    {
        return Initialized;
    }

    /// <summary>
    /// Takes a copy of the route as it is now, since the support router's end node is cleared
    /// right after. A unit with a SupportTarget at this point is a support carrier. Without a route
    /// the unit stays where it is.
    /// </summary>
    public void Initialize()
    {
        Wegpunkte = new List<Vector3>(thePath.GetComponent<WaypointMaster>().pathList);
        NaechsterPunkt = 0;
        Eigenschaften = gameObject.GetComponent<C_Unit>();
        Unterstuetzer = Eigenschaften.SupportTarget != null;
        if (transform.parent != null)
        {
            Welle = transform.parent.GetComponent<C_WaveHolder>();
        }
        Mainframe = GameObject.Find("Mainframe").GetComponent<C_Mainframe>();
        Initialized = Wegpunkte.Count > 0;
    }

    /// <summary>
    /// Turns toward the next point and moves onto it; at the last point the route is finished.
    /// </summary>
    public void Move()
    {
        if (!Initialized)
        {
            return;
        }
        Vector3 Ziel = Wegpunkte[NaechsterPunkt];
        Vector3 Richtung = Ziel - transform.position;
        if (Richtung != Vector3.zero)
        {
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(Richtung), turnSpeed * Time.deltaTime);
        }
        transform.position = Vector3.MoveTowards(transform.position, Ziel, moveSpeed * Time.deltaTime);
        if (transform.position == Ziel)
        {
            NaechsterPunkt++;
            if (NaechsterPunkt == Wegpunkte.Count)
            {
                Initialized = false;
                if (Unterstuetzer)
                {
                    SupportAngekommen();
                }
                else
                {
                    ZielErreicht();
                }
            }
        }
    }

    private void ZielErreicht()
    {
        Eigenschaften.DamageToPlayer();
        Welle.WaveData.Remove(this);
        Mainframe.LifeControl();
        // The last unit of a completely spawned wave ends the wave.
        if (Welle.CompleteSpawned && Welle.WaveData.Count == 0)
        {
            Mainframe.NextLevel(Welle.WaveNumber);
            Mainframe.RemoveHolder(Welle);
            Destroy(Welle.gameObject);
        }
        Destroy(gameObject);
    }

    private void SupportAngekommen()
    {
        ParticleEmitter Rauch = Eigenschaften.SupportTargetSmoke.particleEmitter;
        Rauch.emit = false;
        if (Eigenschaften.SupportTarget)
        {
            C_TowerAttribute Turm = Eigenschaften.SupportTarget.GetComponent<C_TowerAttribute>();
            Turm.ReloadTower();
            Turm.SubAktivSupporter();
            // The tower removes the smoke once its last particles have faded.
            Turm.ExternalReloadingsmokeDestructionTime = Time.time + Rauch.maxEnergy;
        }
        else
        {
            // The tower was sold or destroyed on the way, so nobody removes the smoke.
            Destroy(Eigenschaften.SupportTargetSmoke, Rauch.maxEnergy);
        }
        Mainframe.ActivSupports--;
        Destroy(gameObject);
    }

    /// <summary>
    /// For a unit killed by a tower: it leaves its wave at once, so the tower can test for an
    /// empty wave, its points go to the score, and it is removed after the delay.
    /// </summary>
    public void LateDestroy(float Delay)
    {
        Initialized = false;
        Welle.WaveData.Remove(this);
        Score_Manager.Instanz.AddPoints(Eigenschaften.Punkte);
        Destroy(gameObject, Delay);
    }
}
