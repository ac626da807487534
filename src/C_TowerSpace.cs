/*
 * Marks a build tile. The tile counts as used while UsedByTower refers to a living object, because
 * Unity treats destroyed objects as null.
 */
using UnityEngine;

public class C_TowerSpace : MonoBehaviour {

    public GameObject UsedByTower;
    public Transform[] PossiblePositions;
    public GameObject IsTileUsedBy()
    {
        if (UsedByTower != null)
        {
            return UsedByTower;
        }
        else
        {
            return null;
        }
    }
    public bool IsTileUsed()
    {
        if (UsedByTower != null)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}
