using UnityEngine;

[System.Serializable]
public class BackgroundAnpassung : MonoBehaviour {

	public Camera SelectedCamera; //!< Diese Variable beinhalltet die ausgewählte Camera die wir für Größe & Position des Objekes brauchen.
	
	
	// -------- lokale Variablen.
	private Transform CornerRightUp; //!< Referenz des Objektes im Vordergrund rechts oben, wird benutzt um die Kamerabreite zu testen.
	private Transform CornerLeftBottom; //!< Referenz des Objektes im Vordergrund links unten, wird benutzt um die Kamerabreite zu testen.
	private float SizeX; //!< Größe für die Anpassung der Breite.
	private float SizeY; //!< Größe für die Anpassung der Höhe.
	
	
	//! Wird zum anpassen benutzt, die Funktion wird aufgerufen wenn früher die Awake Funktion aufgerufen wurde.
	/**
	 * @brief
	 * Erklärung: Die Anpassung ist von einer Sellektierten Kamera abhängig und kann jederzeit verändert werden. Vorausgesetzt ist ausserdem das das eigene Objekt in der Kamera ist.
	 */
	private void Anpassung() {
		// Resets to the parent's origin before moving, so the offset is applied once from a known
		// start rather than added onto the previous position.
		transform.localPosition = Vector3.zero;
		// Moves along the camera's forward axis to 5.5 units short of the far clip plane, so the
		// plane stays visible and behind everything else.
		transform.Translate(0, 0, (SelectedCamera.farClipPlane - 5.5f), SelectedCamera.transform);
		transform.localEulerAngles = new Vector3(90, 180, 0);
		
		// Overshoots the screen by 1% on each side so the plane's edges stay out of view.
		CornerRightUp.localPosition = SelectedCamera.ScreenToWorldPoint(new Vector3(Screen.width + (Screen.width*0.01f), Screen.height + (Screen.height*0.01f), SelectedCamera.farClipPlane));
		CornerLeftBottom.localPosition = SelectedCamera.ScreenToWorldPoint(new Vector3( (-(Screen.width*0.01f) ), (-(Screen.height*0.01f)), SelectedCamera.farClipPlane));
		
		// The corner difference is scaled by 0.0981 to turn world width into the plane's scale; a
		// differently sized mesh needs another factor.
		SizeX = ((CornerRightUp.localPosition.x - CornerLeftBottom.localPosition.x)*0.0981f);
		SizeY = ((CornerRightUp.localPosition.y - CornerLeftBottom.localPosition.y)*0.0981f);
		transform.localScale = new Vector3(SizeX, 1, SizeY);
		
		// Removes only this component after one pass; the computed transform stays, but later
		// resolution changes are not followed.
		Destroy(gameObject.GetComponent<BackgroundAnpassung> ());
	}
	
		
	//! Awake wird beim starten des Spiels aufgerufen und erstellt die einzelnen Objekte falls diese nicht vorhanden sein sollten.
	/**
	 * @brief
	 * Die Awake Funktion hat ein klein wenig Ähnlichkeiten mit Start(), sie wird allerdings als erstes aufgerufen. Bitte beachten dafür sind die exisitierenden Objekte noch nicht in ihre größenfertigen Transform angepasst. 
	 */
	void Awake () {
		
		
		if (!CornerRightUp) {
			GameObject center = new GameObject();
			CornerRightUp = center.transform;
			CornerRightUp.transform.parent = transform;
			CornerRightUp.name = "CameraSizeTester1";
		}
		if (!CornerLeftBottom) {
			GameObject center = new GameObject();
			CornerLeftBottom = center.transform;
			CornerLeftBottom.transform.parent = transform;
			CornerLeftBottom.name = "CameraSizeTester2";
		}
		
		// Runs after both corner helpers exist, since the sizing writes their positions.
		Anpassung();
	}
	
	// Update is called once per frame
	//! Update wird einmal pro Frame aufgerufen solange das GameObjekt Aktiv ist.
	/**
	 * Wird momentan nicht benutzt.
	 */
	void Update () {
		
	}
}
