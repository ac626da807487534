/*
 * Unity component whose start, GUI, gizmo and update callbacks do nothing.
 */
using UnityEngine;

[System.Serializable]
public class _TestFile : MonoBehaviour
{
	void Start ()
	{
	
	}
	
	void OnGUI ()
	{
      
	}
	
	void OnDrawGizmos ()
	{
	
	}
	
	void Update ()
	{
	
	}
	

}
