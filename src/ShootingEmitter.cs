/*
 * Switches every particle emitter under this object on or off together. EmitParticles also records
 * when emission should end, but nothing here stops emitting at that time; callers read it through
 * GetEmitterEndTime.
 */
using UnityEngine;

public class ShootingEmitter : MonoBehaviour {

    ParticleEmitter[] Emitters;

    public float EmittingTime;
    float EndEmittingTime;

    void Start()
    {
        Emitters = GetComponentsInChildren<ParticleEmitter>();
    }

    public float GetEmitterEndTime()
    {
        return EndEmittingTime;
    }

    public void EmitParticles()
    {
        foreach(ParticleEmitter Em in Emitters)
        {
            Em.emit = true;
        }
        EndEmittingTime = Time.time + EmittingTime;
    }

    public void DontEmitParticles()
    {
        foreach (ParticleEmitter Em in Emitters)
        {
            Em.emit = false;
        }
    }
}
