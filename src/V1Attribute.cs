using UnityEngine;

[AddComponentMenu("Einheiten/V1 Attribute")]
public class V1Attribute : MonoBehaviour
{
    public C_Mainframe Mainframe;
    public float fSpeed;    // Fluggeschwindigkeit pro Sekunde

    private C_TowerSpace ZielFeld;
    private Vector3 ZielPosition;

    /// <summary>
    /// Picks a random tower of the scene; its tile is remembered, since the tower itself may be
    /// sold or upgraded while the missile is on its way.
    /// </summary>
    public void SetTarget()
    {
        GameObject[] Tuerme = GameObject.FindGameObjectsWithTag("PlayerTower");
        if (Tuerme.Length > 0)
        {
            GameObject Ziel = Tuerme[Random.Range(0, Tuerme.Length)];
            ZielFeld = Ziel.GetComponent<C_TowerAttribute>().UsedTile.GetComponent<C_TowerSpace>();
            ZielPosition = Ziel.transform.position;
        }
    }

    public void Move()
    {
        if (ZielFeld != null)
        {
            transform.LookAt(ZielPosition);
            transform.position = Vector3.MoveTowards(transform.position, ZielPosition, fSpeed * Time.deltaTime);
            if (transform.position != ZielPosition)
            {
                return;
            }
            if (ZielFeld.IsTileUsed())
            {
                Mainframe.RemoveTower(ZielFeld);
            }
        }
        Mainframe.RemoveV1(this);
        Destroy(gameObject);
    }
}
