/*
 * Keeps the current menu state as a plain int on a shared static instance, read and written
 * through the getter and setter.
 */
using UnityEngine;

public class Screen_Manager {

    public static Screen_Manager Instanz = new Screen_Manager();
    int MenueState;

    public int GetMenueState()
    {
        return MenueState;
    }

    public void SetMenueState(int NewState)
    {
        MenueState = NewState;
    }

	void Start () {
	
	}
	
	void Update () {
	
	}
}
