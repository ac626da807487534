/*
 * Runs one tower's targeting, turning, firing and ammo. Initialize has to be called first: it
 * stores the mainframe, takes the starting Ammo as full capacity and finds the turret, gun and
 * ammobar bones. C_TowerRangeTargeter fills TargetList as enemies enter and leave range.
 * TargetRotateShoot is meant to run every frame. It picks a target through CheckTarget, which also
 * sets the damage for that unit type, and turns the bones towards a point ahead of the target. It
 * fires once aligned and off cooldown, counts ammo down with smoke at set levels, and on a kill
 * pays out and advances the level when the wave is finished.
 */
using UnityEngine;
using System.Collections.Generic;



public class C_TowerAttribute : MonoBehaviour {

    /// <summary>
    /// A value of 0 stops BoneAdaption from turning the base bone.
    /// </summary>
    public int TowerType;
    public GameObject[] Upgrades;
    private int TowerUpgrade;
	public GameObject Target;
    public GameObject UsedTile;
    /// <summary>
    /// Compared with unit types by the range targeter; an empty string turns that preference off.
    /// </summary>
    public string BestAgainst;

    /// <summary>
    /// Units in range, in order of arrival. Entries may be destroyed objects, which GetNewTarget
    /// skips.
    /// </summary>
    List <GameObject> TargetList = new List<GameObject>();
	
    public float Range;
    public float fTurnSpeed;
    public float fFirerate;
    public int InfantryDamage;
    public int LightTankDamage;
    public int TankDamage;
    public int AirDamage;
    public int Preis;
    /// <summary>
    /// Number of shots left. Initialize copies it into BaseAmmo, so the value set before then
    /// counts as full, and each shot subtracts one.
    /// </summary>
    public float Ammo;
    public GameObject RangePlane;

    private C_Mainframe Mainframe;
    private float NextShot;
    /// <summary>
    /// Only CheckTarget sets this, from the damage value that matches the target's unit type.
    /// </summary>
    private float Damage;
    /// <summary>
    /// CheckTarget replaces this on every call, even when it returns false.
    /// </summary>
    private C_Unit TargetEigenschaften;
    private C_WaveHolder TargetParent;
    private Transform TurretTransform;
    private Transform BaseTransform;
    private Vector3 TargetFakePosition;
    private Vector3 TargetFakeDirection;
    private Vector3 TargetRealDirection;
    private Vector3 TargetPos;
    private Vector3 dir;
    private Quaternion rot;
    private Vector3 dir2;
    private Quaternion rot2;
    private float BaseAmmo;
    private Transform Ammobar;
    private Transform GunTransform;

    public ShootingEmitter Emitter;
    private int AktiveSupporter;

    //für den Nachladerauch

    public GameObject AmmoParticles;
    public float AmmoParticleTime;
    public GameObject ExternalReloadingsmoke;
    public float ExternalReloadingsmokeDestructionTime;

    private float NextAmmoParticle;
    
    /// <summary>
    /// These latches make each smoke level trigger only once; ReloadTower resets them.
    /// </summary>
    private bool Half;
    private bool Empty;

    #region Methoden zur Listenverwaltung
    public void AddTargetList(GameObject NewTarget)
    {
        TargetList.Add(NewTarget);
    }
    public void RemoveTargetList(GameObject TargetToRemove)
    {
        TargetList.Remove(TargetToRemove);
        if (Target == TargetToRemove)
        {
            Target = null;
        }
    }
    #endregion
    public void AdaptAmmobar()
    {
        // The bar width is the ammo fraction, for example 15 of 20 gives 0.75. After a reload it
        // can go above 1.
        if(Ammobar!=null)
            Ammobar.localScale = new Vector3((Ammo/BaseAmmo), 1, 1);
    }

    /// <summary>
    /// Only swaps Target and its wave holder; callers run CheckTarget after it to set Damage. A new
    /// unit of the same type as the current one does not replace it.
    /// </summary>
    public void ChangeTarget(GameObject NewTarget)
    {
        if (Target != null)
        {
            if (Target.GetComponent<C_Unit>().GetUnitType() != NewTarget.GetComponent<C_Unit>().GetUnitType())
            {
                Target = NewTarget;
                TargetParent = NewTarget.transform.parent.GetComponent<C_WaveHolder>();
            }
        }
        else 
        {
            Target = NewTarget;
            TargetParent = NewTarget.transform.parent.GetComponent<C_WaveHolder>();
        }
    }

    public bool CheckTarget(GameObject TestingObject)
    {
        TargetEigenschaften = TestingObject.GetComponent<C_Unit>();
        

        // Types are tested in the order Air, Infantry, LightTank, Tank. A damage value of 0 means
        // the tower never takes that type.
        if (TargetEigenschaften.GetUnitType() == "Air" && AirDamage != 0)
        {
            Target = TestingObject;
            Damage = AirDamage;
            TargetParent = TestingObject.transform.parent.GetComponent<C_WaveHolder>();
            return true;
        }
        if (TargetEigenschaften.GetUnitType() == "Infantry" && InfantryDamage != 0)
        {
            Target = TestingObject;
            Damage = InfantryDamage;
            TargetParent = TestingObject.transform.parent.GetComponent<C_WaveHolder>();
            return true;
        }
        if (TargetEigenschaften.GetUnitType() == "LightTank" && LightTankDamage != 0)
        {
            Target = TestingObject;
            Damage = LightTankDamage;
            TargetParent = TestingObject.transform.parent.GetComponent<C_WaveHolder>();
            return true;
        }
        if (TargetEigenschaften.GetUnitType() == "Tank" && TankDamage != 0)
        {
            Target = TestingObject;
            Damage = TankDamage;
            TargetParent = TestingObject.transform.parent.GetComponent<C_WaveHolder>();
            return true;
        }
        return false;
    }
    public int GetBaseAmmo()
    {
        return Mathf.RoundToInt(BaseAmmo);
    }
    #region Unterstützerverarbeitung
    public int GetAktivSupporter()
    {
        return AktiveSupporter;
    }
    public void AddAktivSupporter()
    {
        AktiveSupporter++;
    }
    public void SubAktivSupporter()
    {
        AktiveSupporter--;
    }
    #endregion
    public void SetUpgrade(int Upgrade )
    {
        TowerUpgrade = Upgrade;
    }
    public int IsTowerUpgraded()
    {
        return TowerUpgrade;
    }
    public int GetTypOfTower()
    {
        return TowerType;
    }
    public GameObject GetUsedTile()
    {
        return UsedTile;
    }
    public void ReloadTower()
    {
        // Adds a full load to what is left instead of resetting, so 5 left plus a capacity of 20
        // gives 25.
        Ammo += BaseAmmo;
        AdaptAmmobar();
        Half = false;
        Empty = false;
    }
	public void Initialize(C_Mainframe Mother)
    {
        Mainframe = Mother;
        BaseAmmo = Ammo;
        if (RangePlane)
        {
            RangePlane.renderer.enabled = false;
            // The range plane starts hidden. A Range of 3 scales it to 7 by 7.
            RangePlane.transform.localScale = new Vector3(Range * 2 + 1, 1, Range * 2 + 1);
        }
        Sound = gameObject.GetComponent<AudioSource>();
        // A skinned tower aims its separate bones; any other tower turns the whole transform.
        if (GetComponent<SkinnedMeshRenderer>())
        {
            TurretTransform = C_Mainframe.FindBone("Turret",gameObject);
            BaseTransform = C_Mainframe.FindBone("Base", gameObject);
            Ammobar = C_Mainframe.FindBone("Ammobar", gameObject);
            GunTransform = C_Mainframe.FindBone("Gun", gameObject);
        }
        else
        {
            TurretTransform = GetComponent<Transform>();
        }
        Emitter = GetComponentInChildren<ShootingEmitter>();
        
        AmmoParticles.transform.localPosition = Vector3.zero;
        if (Ammobar != null)
        {
            Ammobar.eulerAngles = new Vector3(135, 180, 0);
        }
    }
    
    private void GetNewTarget()
    {
        for (int i = 0; i < TargetList.Count; i++)
        {
            // Takes the first entry, in list order, that still exists and that this tower can
            // damage.
            if (TargetList[i] && CheckTarget(TargetList[i]))
            {    
                break;
            }
        }

    }

    private void BoneAdaption()
    {
        
        if (BaseTransform != null && TowerType != 0)
        {
            // The base turns at half fTurnSpeed, the turret at full speed and the gun at double.
            // At a speed of 4 and 0.02 s per frame, the turret covers 8% of the remaining angle
            // each frame.
            dir = TargetPos - BaseTransform.position;
            rot = Quaternion.LookRotation(dir);
            BaseTransform.rotation = Quaternion.Slerp(BaseTransform.rotation, rot, fTurnSpeed * Time.deltaTime/2);
            // Keeps only yaw for the base and turret; the gun later keeps only its local X pitch.
            BaseTransform.localEulerAngles = new Vector3(0, BaseTransform.localEulerAngles.y, 0);
        }
        if (TurretTransform != null)
        {
            dir = TargetPos - TurretTransform.position;
            rot = Quaternion.LookRotation(dir);
            TurretTransform.rotation = Quaternion.Slerp(TurretTransform.rotation, rot, fTurnSpeed * Time.deltaTime);
            TurretTransform.localEulerAngles = new Vector3(0, TurretTransform.localEulerAngles.y, 0);
        }
        if (GunTransform != null)
        {
            dir = TargetPos - GunTransform.position;
            rot = Quaternion.LookRotation(dir);
            GunTransform.rotation = Quaternion.Slerp(GunTransform.rotation, rot, fTurnSpeed * 2 * Time.deltaTime);
            GunTransform.localEulerAngles = new Vector3(GunTransform.localEulerAngles.x, 0, 0);
            // The gun's aim direction is measured to the same point ahead of the target that is
            // used for TargetPos.
            TargetRealDirection = Target.transform.position + Target.transform.forward * TargetEigenschaften.fSpeed - GunTransform.position;
        }
        if (Ammobar != null)
        {
            // Resetting this every frame keeps the ammobar at a fixed world angle while the bones
            // turn.
            Ammobar.eulerAngles = new Vector3(135, 180, 0);
        }
    }
    public void TargetRotateShoot()
    {
        // The frame that picks a new target does no aiming or firing.
        if (TargetList.Count != 0 && (Target == null  || TargetEigenschaften.FreeToShoot == false ))
        {
            GetNewTarget();
        }
        else if (Target != null)
        {
            // Aims fSpeed units ahead along the target's facing; a speed of 2 aims 2 units in
            // front of it.
            TargetPos = Target.transform.position + Target.transform.forward * TargetEigenschaften.fSpeed;
            // The point is lifted to turret height, so the turret angle test only measures the
            // horizontal turn.
            TargetFakePosition = new Vector3(TargetPos.x, TurretTransform.position.y, TargetPos.z);
            TargetFakeDirection = TargetFakePosition - TurretTransform.position;
            if (GetComponent<SkinnedMeshRenderer>())
            {
                BoneAdaption();
            }

            

            if (Time.time > NextShot && TargetEigenschaften.FreeToShoot == true && Ammo > 0)
            {
                // Without a gun bone, the allowed angle is fTurnSpeed in degrees. With a gun bone,
                // both the gun and the turret must be within 2 degrees.
                if ((GunTransform == null && Vector3.Angle(TurretTransform.forward, TargetFakeDirection) < fTurnSpeed) || (GunTransform != null && (Vector3.Angle(GunTransform.forward, TargetRealDirection) < 2 && Vector3.Angle(TurretTransform.forward, TargetFakeDirection) < 2)))
                {

                    
                    if (AmmoParticles)
                    {
                        // The check uses the ammo before this shot is taken. With a capacity of
                        // 20, half smoke starts at 10 and empty smoke at 2. Empty smoke sets no
                        // end time, so it stays on.
                        if (Ammo / BaseAmmo <= 0.1f && !Empty)
                        {
                            AmmoParticles.transform.localPosition = Vector3.zero;
                            AmmoParticles.GetComponent<ParticleAnimator>().colorAnimation = Mainframe.ColorsSmokeEmpty;
                            AmmoParticles.particleEmitter.emit = true;
                            Empty = true;
                        }
                        else if (Ammo / BaseAmmo <= 0.5f && !Half)
                        {
                            AmmoParticles.transform.localPosition = Vector3.zero;
                            AmmoParticles.GetComponent<ParticleAnimator>().colorAnimation = Mainframe.ColorsSmokeHalf;
                            NextAmmoParticle = Time.time + AmmoParticleTime;
                            AmmoParticles.particleEmitter.emit = true;
                            Half = true;
                        }

                    }
                    
             
                    TargetEigenschaften.TakeDamage(Damage);

                    Ammo--;
                    AdaptAmmobar();

                    if (Emitter != null)
                    {
                        Emitter.EmitParticles();
                    }

                    if (Sound)
                    {
                        Sound.Play();
                    }
                    
                   

                    if (TargetEigenschaften.GetHitpoints() <= 0)
                    {

                        Mainframe.GetPreisgeld(TargetEigenschaften.Preisgeld);
                        // Destruction waits for the emitter's EmittingTime.
                        Target.GetComponent<WaypointFollower>().LateDestroy(Emitter.EmittingTime);

                        // Also clears Target, because RemoveTargetList nulls it when it is the
                        // removed object.
                        RemoveTargetList(Target);

                        // This makes other towers that aim at this unit look for a new target.
                        TargetEigenschaften.FreeToShoot = false;

                        // The wave is over only when no units are left and spawning has finished.
                        // The holder is then removed from the mainframe and destroyed.
                        if (TargetParent.WaveData.Count == 0 && TargetParent.CompleteSpawned == true)
                        {
                            Mainframe.NextLevel(TargetParent.WaveNumber);
                            Mainframe.RemoveHolder(TargetParent);
                            Destroy(TargetParent.gameObject);
                        }

                    }


                    // The cooldown only restarts after a shot that actually fires.
                    NextShot = Time.time + fFirerate;

                }
            }
           
        }
        // The checks from here on run every call, whether or not there is a target. Half smoke
        // stops once AmmoParticleTime has passed.
        if (Time.time > NextAmmoParticle && !Empty)
        {
            AmmoParticles.particleEmitter.emit = false;
        }
        if (Time.time > Emitter.GetEmitterEndTime())
        {
            Emitter.DontEmitParticles();
        }
        if (RangePlane && RangePlane.renderer.enabled == true)
        {
            RangePlane.transform.RotateAroundLocal(Vector3.up, 0.5f * Time.deltaTime);

        }
        // The external smoke is destroyed once it has stopped emitting and its destruction time
        // has passed.
        if (ExternalReloadingsmoke && !ExternalReloadingsmoke.particleEmitter.emit && Time.time > ExternalReloadingsmokeDestructionTime)
        {
            Destroy(ExternalReloadingsmoke);
        }
    }
    private AudioSource Sound;
}
