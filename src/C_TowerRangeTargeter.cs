/*
 * Acts as a trigger sphere on a child of a tower, passing enemies that enter or leave it to the
 * parent C_TowerAttribute. Awake sizes the sphere from the tower's Range, so a Range of 2 gives a
 * radius of (1.25 + 5) * 4 = 25. An entering unit whose type equals BestAgainst can take over at
 * once from a target of another type.
 */
using UnityEngine;

[RequireComponent(typeof(SphereCollider))]
public class C_TowerRangeTargeter : MonoBehaviour {
	
    private C_TowerAttribute TargetLister;
	void OnTriggerEnter(Collider other)
    {
        

        if (other.tag == "Enemy")
        {
            // This if has no braces and guards only the type check below it. Every enemy is still
            // added to the list.
            if (TargetLister.BestAgainst != string.Empty)
            if (other.GetComponent<C_Unit>().GetUnitType() == TargetLister.BestAgainst)
            {
                if (TargetLister.Target != null)
                {
                    if (TargetLister.Target.GetComponent<C_Unit>().GetUnitType() != TargetLister.BestAgainst)
                    {
                        TargetLister.ChangeTarget(other.gameObject);
                        TargetLister.CheckTarget(other.gameObject);
                    }
                }
                else if (TargetLister.Target == null)
                {
                    TargetLister.ChangeTarget(other.gameObject);
                    TargetLister.CheckTarget(other.gameObject);
                }

            }
           
            TargetLister.AddTargetList(other.gameObject);
        }

    }
    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Enemy")
        {
            TargetLister.RemoveTargetList(other.gameObject);
        }
    }
    void Awake()
    {
        TargetLister = gameObject.transform.parent.GetComponent<C_TowerAttribute>();
        gameObject.GetComponent<SphereCollider>().radius = (1.25f + TargetLister.Range * 2.5f) * 4;
    }
}
