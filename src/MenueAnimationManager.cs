/*
 * Shows a list of menu tank models one after another: Awake hides each tank and gives it a
 * staggered start time, and on each frame Update checks only the earliest pending tank, then shows
 * and plays it once its time has passed.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenueAnimationManager : MonoBehaviour {

    public float MaxTime;

    public List<GameObject> Tanks = new List<GameObject>();
    List<float> Timer = new List<float>();

    void Awake()
    {
        for (int i = 0; i < Tanks.Count; i++)
        {
            if (i == 0)
            {
                Timer.Add(Random.Range(0,MaxTime) + Time.time);
            }
            else
            {
                // Each later tank starts 1.5 to MaxTime seconds after the one before it; for
                // example, with MaxTime 4, a first start at 2 and a draw of 3 gives 5.
                Timer.Add(Random.Range(1.5f, MaxTime) + Timer[i - 1]);
            }

            Tanks[i].animation.enabled = false;
            Tanks[i].GetComponent<SkinnedMeshRenderer>().enabled = false;
        }
    }
    void StartAnimations()
    {
        if (Time.time > Timer[0])
        {
            Tanks[0].animation.enabled = true;
            Tanks[0].animation.Play();
            Tanks[0].GetComponent<SkinnedMeshRenderer>().enabled = true;
            Tanks.RemoveAt(0);
            Timer.RemoveAt(0);
            if (Tanks.Count == 0)
            {
                Object.Destroy(gameObject.GetComponent<MenueAnimationManager>());
            }
        }
    }

    // Use this for initialization
    void Start()
    {
        
    }
	
	// Update is called once per frame
	void Update () 
    {
        StartAnimations();
	}
}
