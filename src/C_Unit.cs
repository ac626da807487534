using UnityEngine;

[AddComponentMenu("Einheiten/Einheiten Attribute")]
[System.Serializable]
public class C_Unit : MonoBehaviour 
{
    // Attribute

    public string Unittype;     // Sorte des Gegners
    public int iTerrainType;    // Bewegungsart
    public float fHitpoints;    // Lebenspunkte
    public float fSpeed;        // Geschwindigkeit
    public float fTurnSpeed;    // Wendegeschwindigkeit
    public int iDamageToPlayer; // Schadenspunkte beim Spieler
    float fBaseHitpoints;
    public int Preisgeld;
    public bool FreeToShoot = true;

    public int Punkte;
    

    public GameObject SupportTarget;
    public GameObject SupportTargetSmoke;

    private C_Unit UnitItself;
    private WaypointFollower UnitFollower;
    private C_Mainframe Mainframe;
    private Transform Lifebar;

    public void SetUnitSpeed() // setzt die in der View einstellbare Geschwindigkeit an die Klasse Waypointfollower 
    {
        UnitFollower.moveSpeed = fSpeed;
        UnitFollower.turnSpeed = fTurnSpeed;
    }

    public int getMoveType() // Gelaendeart abfragen
    {
        return iTerrainType;
    }
    public string GetUnitType()
    {
        return Unittype;
    }
    /// <summary>
    /// The base is reset to the new total, so the life bar reads full. 100 + 50 gives a base of
    /// 150. Initialize sets the base first, for units that get no hitpoints added.
    /// </summary>
    public void AddHitpoints (float AddValue)
    {
        UnitItself.fHitpoints += AddValue;
        UnitItself.fBaseHitpoints = UnitItself.fHitpoints;
    }
    public float GetHitpoints()
    {
        return fHitpoints;
    }
    /// <summary>
    /// This goes through UnitItself, which Initialize sets, so calling earlier throws
    /// NullReferenceException.
    /// </summary>
    public void TakeDamage(float TakeDamage)
    {
        UnitItself.fHitpoints -= TakeDamage;
        AdaptLifebar();
    }

    /// <summary>
    /// 30 of 120 gives a scale of 0.25, or 0.1 for infantry, whose bar is drawn at 0.4 size. At
    /// zero or below the bar collapses to nothing.
    /// </summary>
    public void AdaptLifebar()
    {
        if (Lifebar != null)
        {
            if (fHitpoints > 0)
            {
                if (Unittype == "Infantry")
                {
                    Lifebar.localScale = new Vector3((fHitpoints / fBaseHitpoints), 1,1) * 0.4f;
                }
                else
                {
                    Lifebar.localScale = new Vector3((fHitpoints / fBaseHitpoints),1,1);
                }
                
            }
            else if (fHitpoints == 0)
            {
                Lifebar.localScale = new Vector3(0, 1 ,1);
            }
            else if (fHitpoints < 0)
            {
                Lifebar.localScale = new Vector3(0,1,1);
            }
        }
    }
    /// <summary>
    /// This needs a WaypointFollower on the same object and a scene object named "Mainframe".
    /// </summary>
    public void Initialize()
    {
        
        UnitItself = gameObject.GetComponent<C_Unit>();
        fBaseHitpoints = fHitpoints;
        UnitFollower = gameObject.GetComponent<WaypointFollower>();
        UnitItself.SetUnitSpeed();
        Mainframe = GameObject.Find("Mainframe").GetComponent<C_Mainframe>();
        Lifebar = C_Mainframe.FindBone("Lifebar", gameObject);
            

    }
    public void DamageToPlayer()
    {
        // The byte cast keeps only the low 8 bits, so 300 becomes 44.
        Mainframe.Leben -= (byte)iDamageToPlayer;
    }
}
