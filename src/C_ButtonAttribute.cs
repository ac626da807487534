using UnityEngine;

[System.Serializable]
public class C_ButtonAttribute : MonoBehaviour {
	
	/// <summary>
	/// Names the action this button triggers; read by other components.
	/// </summary>
	public string ButtonFunktion; //!< ButtonFunktion wird benutzt um bestimmte Anfragen an das Handy zu senden.
	
}
