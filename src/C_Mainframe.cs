/*
 * Runs a touch-driven Unity game from one component: waves of enemy units follow waypoint paths
 * while the player builds, sells, upgrades and resupplies towers on tiles. Scene 1 is the menu
 * scene and higher scenes are levels. Awake calls Init. Update drives wave building or spawning,
 * the camera, the HUD, delayed menus, V1 spawns, name entry and pause, then Selection; LateUpdate
 * moves holders, towers, carriers and V1 objects. Selection raycasts clicks into ButtonReader, and
 * all paths share SelectionObject, Geld, NextKlick and the menu state held by Screen_Manager.
 * Marker objects kept across loads carry modes forward.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Public fields are filled in the inspector, and most methods below dereference the assigned
/// prefabs, screens and transforms without null checks, so the scene must provide them.
/// </summary>
[Serializable]
public class C_Mainframe : MonoBehaviour
{
    #region Parameters
    // Public, Seriealizable Values
    public int Geld = 100;
    /// <summary>
    /// Shown with a " Lives" suffix by GeldUpdate. LifeColorChanger pulses its text red while it is
    /// below 6, and LifeControl ends the game once it drops below 1. A won level, or leaving a
    /// level with a non-zero score through Main Menue, adds Leben * 2 points, so 30 remaining lives
    /// give 60.
    /// </summary>
    public int Leben = 30;
    /// <summary>
    /// CreateButtons picks one of these arrays by menu state number. There is no array for state 5,
    /// the plain in-game state, which yields no buttons. Init overwrites AllowedToUse on State2 to
    /// State4 entries from the upgrade flags and on State9 entries from the level unlock flags, so
    /// those arrays must be at least as long as the flags they receive (State9 one longer).
    /// </summary>
    public C_MeshButton[] State0Buttons;
    public C_MeshButton[] State1Buttons;
    public C_MeshButton[] State2Buttons;
    public C_MeshButton[] State3Buttons;
    public C_MeshButton[] State4Buttons;
    public C_MeshButton[] State6Buttons;
    public C_MeshButton[] State7Buttons;
    public C_MeshButton[] State8Buttons;
    public C_MeshButton[] State9Buttons;
    public C_MeshButton[] State10Buttons;
    public C_MeshButton[] State11Buttons;
    public C_MeshButton[] State12Buttons;
    public GameObject LockedButtonPrefab;
    /// <summary>
    /// Holds either a tile carrying C_TowerSpace or a tower carrying C_TowerAttribute, depending on
    /// what Selection hit last. Tower building expects a tile, while reload and upgrade expect a
    /// tower, and SellTower accepts both. Most menu exits reset it to null and hide the Pointer.
    /// </summary>
    public GameObject SelectionObject;
    /// <summary>
    /// The Tower 1, Tower 2 and Tower 3 buttons build indexes 0, 1 and 2, so at least three prefabs
    /// are needed, each with a C_TowerAttribute whose Preis is checked before building.
    /// </summary>
    public GameObject[] Towers;
    /// <summary>
    /// Reload carriers are instantiated at this object's pose. Init takes its WaypointMaster as
    /// Supportrouter, the one route object every carrier is given; when this field is null,
    /// Supportrouter stays unset.
    /// </summary>
    public GameObject SupportCenter;
    public GameObject SupportCarrierLight;
    public GameObject SupportCarrierHeavy;
    public GameObject V1;
    /// <summary>
    /// Seconds added to Time.time when a wave's last unit spawns, giving the moment WaveTimer may
    /// build the next wave.
    /// </summary>
    public float TimeBetweenWaves;
    /// <summary>
    /// Base gap in seconds between two spawns of one wave; UnitSpawner adds 1.5 seconds when the
    /// next unit is a Tank.
    /// </summary>
    public float NextUnitSpawnTime;
    /// <summary>
    /// Unit prefabs per type, picked by WaveTimer. Within an array, later indexes become reachable
    /// only as RandomRange grows, and they are forced after wave index 28 and 38. In endless mode,
    /// Init replaces each array whose type has waypoint systems with its Infinite counterpart.
    /// </summary>
    public GameObject[] UnitTypeInfantry;
    public GameObject[] UnitTypeLightTank;
    public GameObject[] UnitTypeTank;
    public GameObject[] UnitTypeAir;
    /// <summary>
    /// Each entry needs a WaypointMaster, which Init initialises on level scenes. UnitSpawner gives
    /// each spawned unit a random entry of the array that matches its GetUnitType string, and uses
    /// it as the unit's path.
    /// </summary>
    public GameObject[] InfantryWaypointSystems;
    public GameObject[] LightTankWaypointSystems;
    public GameObject[] TankWaypointSystems;
    public GameObject[] AirWaypointSystems;
    /// <summary>
    /// Destroyed in Init on level scenes before play starts.
    /// </summary>
    public GameObject LevelCollider;
    #pragma warning disable
    /// <summary>
    /// Layer mask for the Selection raycast, which reaches 100 units from the camera; objects on
    /// other layers cannot be clicked.
    /// </summary>
    public LayerMask LayerToUse;
    /// <summary>
    /// Set when a purchase or reload lacks money. At that moment the Geld text is tinted to (0.34,
    /// 0, 0), and GeldUpdate then lifts every channel by 0.1 per second until green reaches 1,
    /// about ten seconds later, before clearing the flag.
    /// </summary>
    private bool NichtGenugGeld;
    private float LebenColorchanger;
    /// <summary>
    /// Spawned units first appear here, but UnitSpawner moves them to their path's start node in
    /// the same call.
    /// </summary>
    public GameObject EnemySpawn;
    /// <summary>
    /// Its GUITexture shows the loading image chosen by SetScreen and, during play, the game-over
    /// or won image. Its pixelInset is a square one screen width wide, centred on the origin.
    /// </summary>
    public GameObject LoadingScreen;
    /// <summary>
    /// In the menu scene, SetScreen reads index target scene minus 2, so loading scene 5 shows
    /// entry 3. Elsewhere it reads entry 0, which LifeControl and NextLevel overwrite with the
    /// game-over or won texture.
    /// </summary>
    public Texture2D[] LoadingTextures;
    public Texture2D GameOverScreen;
    public Texture2D GameWonScreen;
    public GameObject HelpScreen;
    public GameObject FeatureScreen;
    public GameObject InfoScreen;
    /// <summary>
    /// Marker placed 0.0125 below the selected tile or tower. Framecounter shows it when the menu
    /// appears, and every deselecting path hides it.
    /// </summary>
    public GameObject Pointer;
    /// <summary>
    /// Frames to wait after a selection before the Pointer and buttons appear; see Framecounter.
    /// </summary>
    public int MenueDelayFrames;
    public GameObject TitelScreen;
    private GameObject NewTower;
    private byte MenuState;
    /// <summary>
    /// The array currently shown. It refers to one of the State arrays rather than a copy, and
    /// DestroyButtons works on whatever it last pointed to.
    /// </summary>
    private C_MeshButton[] Buttons;
    private C_ButtonAttribute HittedButton;
    /// <summary>
    /// True while a one-finger drag pans the camera. Selection ignores input until CameraMovement
    /// sees a finger end with a small delta.
    /// </summary>
    private bool MoveMode;
    /// <summary>
    /// Switches Update between WaveTimer, which builds a wave, and UnitSpawner, which emits it one
    /// unit at a time.
    /// </summary>
    private bool SpawnUnits;
    /// <summary>
    /// Count of waves built so far. It rises when a wave is built, so while that wave spawns its
    /// index is WaveCounter - 1.
    /// </summary>
    private int WaveCounter;
    /// <summary>
    /// Index into Wave of the next unit to spawn, reset to 0 after the last one.
    /// </summary>
    private int UnitCounter;
    /// <summary>
    /// Highest variant index WaveTimer may roll within a unit array. It rises to 1 when WaveCounter
    /// reaches 19 and to 2 at 38, and the guard keeps it from passing 2.
    /// </summary>
    private int RandomRange;
    /// <summary>
    /// Parent object of the wave being spawned. Each unit is parented under it, and it is cleared
    /// once the wave is fully spawned.
    /// </summary>
    private GameObject Waver;
    private GameObject GeldAnzeige;
    private GameObject LebenAnzeige;
    private GameObject LevelAnzeige;
    private GameObject ScoreAnzeige;
    /// <summary>
    /// Background scales captured in Init before AnzeigenAnpassung first runs, so each zoom
    /// rescales from these values instead of compounding on the previous scale.
    /// </summary>
    private Vector3 GeldAnzeigeScaling;
    private Vector3 LebenAnzeigeScaling;
    private Vector3 LevelAnzeigeScaling;
    /// <summary>
    /// Last values written to the HUD texts; GeldUpdate rewrites a text only when the live value
    /// differs.
    /// </summary>
    private int OldGeld;
    private int OldLeben;
    private int OldLevel;
    /// <summary>
    /// Pause flag. GamePauseManager and LifeControl toggle it, and Selection and the in-game Back
    /// button clear it and restore time.
    /// </summary>
    private bool bPause;
    /// <summary>
    /// Frames counted since the last selection; Selection resets it to 0 to re-arm the delayed
    /// menu.
    /// </summary>
    private int MenueDelayFrameCount;
    /// <summary>
    /// Highest type selector WaveTimer may roll. It starts at 0, so only UnitTypeInfantry is
    /// picked, and gains 1 when WaveCounter reaches 5, 10, 15 and 20, stopping at 4. Selector 4 has
    /// no array and is simply rerolled.
    /// </summary>
    private int MaxUnitType;
    /// <summary>
    /// Created on the first KeyboardInput call and kept, so later frames read the same keyboard's
    /// text and done flag.
    /// </summary>
    private TouchScreenKeyboard Keyboard;
    /// <summary>
    /// Reload carriers on which ManageSupporters calls Move each LateUpdate; destroyed entries are
    /// skipped by its null check.
    /// </summary>
    private List<WaypointFollower> Supporters = new List<WaypointFollower>();
    private V1Attribute UsedV1;
    /// <summary>
    /// ButtonReader adds one here for each reload carrier it dispatches.
    /// </summary>
    public int ActivSupports;
    public GameObject ReloadingSmoke;
    /// <summary>
    /// Slots 0, 1 and 2 back the lives, level and money texts. Init refills them by object name, so
    /// a non-empty array needs at least three slots.
    /// </summary>
    public GameObject[] AnzeigenBackgrounds;
    private float NextUnit;
    private int AktivUpgrades;
    /// <summary>
    /// 0 for the campaign, where MaximalWaves bounds the waves and the last one ends the level. 1
    /// for endless play, chosen when Init finds a "GameMode" marker object carried over from the
    /// previous scene.
    /// </summary>
    private int GameMode;
    private int MaxButtonsInRow;
    private float V1Time;
    public Transform[] V1LaunchPositions;
    /// <summary>
    /// Holds a 10-second delay until Init adds Time.time, which turns it into the absolute time of
    /// the first wave.
    /// </summary>
    private float NextWave = 10.0F;
    /// <summary>
    /// Set to 15 for towers of TowerType 2, and to 5 otherwise, each time Reload is pressed.
    /// </summary>
    private int ReloadCost = 5;
    /// <summary>
    /// MoveSpeed scales both camera panning and score scrolling. MoveRange is the per-frame touch
    /// delta, in pixels along either axis, that separates a pan from a tap.
    /// </summary>
    public float MoveSpeed;
    public float MoveRange;
    private Vector2 touchDeltaPosition;
    /// <summary>
    /// Awake and the HUD layout in Init use this as set in the inspector. Init then replaces it
    /// with Camera.main for the raycasts and zooming that follow.
    /// </summary>
    public Camera selectedCamera;
    private float touchDelta;
    private float speedTouch0;
    private float speedTouch1;
    private float ZoomValue;
    private C_WaveHolder ActivHolder;
    private WaypointFollower SupportUnit;
    private Screen_Manager ScreenManagement;
    private Score_Manager ScoreManagement;
    private WaypointFollower EinheitMover;
    private C_Unit EinheitenEigenschaften;
    private C_Unit NewerEinheitenEigenschaften;
    private C_TowerAttribute TowerEigenschaften;
    private C_WaveHolder WaveHolder;
    private C_TowerAttribute ActivTower;
    private TextMesh GeldText;
    private TextMesh LebenText;
    private TextMesh LevelText;
    private WaypointMaster Supportrouter;
    /// <summary>
    /// The root of this object's hierarchy, moved when panning. The reference corner objects are
    /// its children, so they travel with it.
    /// </summary>
    private Transform CameraMover;
    /// <summary>
    /// Earliest time the next click is accepted. Most actions push it NextKlickTime, 0.25 seconds,
    /// ahead so that one press is not read twice.
    /// </summary>
    private float NextKlick;
    private float NextKlickTime = 0.25F;
    private Ray ray;
    private RaycastHit hit;
    /// <summary>
    /// The camera may pan only while PositionsReferenzMax stays at or below MaximalPosition, and
    /// PositionsReferenzMin at or above MinimalPosition, on x and z. On level scenes, Init replaces
    /// both reference transforms with objects it creates.
    /// </summary>
    public Transform MaximalPosition;
    public Transform MinimalPosition;
    public Transform PositionsReferenzMax;
    public Transform PositionsReferenzMin;
    private float fReferenz;
    #pragma warning restore
    /// <summary>
    /// Number of waves in campaign mode; NextLevel treats wave index MaximalWaves - 1 as the last.
    /// </summary>
    public int MaximalWaves;
    /// <summary>
    /// Replacement unit arrays for endless mode, copied over the UnitType arrays in Init.
    /// </summary>
    public GameObject[] InfiniteInfantry;
    public GameObject[] InfiniteLightTank;
    public GameObject[] InfiniteTank;
    public GameObject[] InfiniteAir;
    public AudioClip V1Alert;
    /// <summary>
    /// These three addresses are opened by three ButtonReader branches, each of which also hides
    /// the score list.
    /// </summary>
    private string FacebookTargetURL = "http://www.facebook.com/ExampleGameStudio";
    private string GooglePlusTargetURL = "https://plus.google.com/";
    private string MarketVollversionURL = "https://play.google.com/store/apps/details?id=com.example_studio.KrautAttack";
    /// <summary>
    /// Wave holders whose ManageUnits runs each LateUpdate. WaveTimer adds to it directly, and
    /// other objects use AddHolder and RemoveHolder.
    /// </summary>
    private List<C_WaveHolder> Holders = new List<C_WaveHolder>();
    public int MaxActivSupports = 4;
    public Color[] ColorsSmokeHalf = new Color[5];
    public Color[] ColorsSmokeEmpty = new Color[5];
    /// <summary>
    /// Name typed on the touch keyboard. KeyboardInput copies it every frame, and
    /// FinishScoreEintrag stores it as the score name.
    /// </summary>
    private string m_sTextEingabe = string.Empty;
    private List<C_TowerAttribute> BuiltTowers = new List<C_TowerAttribute>();
    private List<V1Attribute> ActivV1 = new List<V1Attribute>();
    /// <summary>
    /// Prefabs of the wave being built or spawned, in spawn order. It fills to WaveMaximum and is
    /// cleared after the last spawn.
    /// </summary>
    private List<GameObject> Wave = new List<GameObject>();
    /// <summary>
    /// Units per wave, starting at 4 and rising by one whenever a wave is built while WaveCounter
    /// is a non-zero multiple of 3. Waves with index 0 to 2 hold 4 units, 3 to 5 hold 5, and 6 to 8
    /// hold 6.
    /// </summary>
    private int WaveMaximum = 4;
    private Vector3 BackgroundLookDirection = new Vector3(0.0F, 180.0F, 0.0F);
    /// <summary>
    /// Seconds between V1 chances. Each chance succeeds half the time, so spawns average one per
    /// 120 seconds.
    /// </summary>
    private float V1AddTime = 60.0F;
    /// <summary>
    /// Step by which each qualifying pinch frame changes orthographicSize or fieldOfView.
    /// </summary>
    public float speed = 0.75F;
    /// <summary>
    /// Zoom clamp limits; on level scenes BildschirmAnpassung overwrites them with the starting
    /// size and half of it.
    /// </summary>
    public float MINSCALE = 15.0F;
    public float MAXSCALE = 90.0F;
    public float minPinchSpeed = 5.0F;
    /// <summary>
    /// Reset to 4 in Awake. It is added to the pinch distance change before the comparison with 1,
    /// which sends frames with little change to the branch that shrinks the view size.
    /// </summary>
    public float varianceInDistances = 5.0F;
    private Vector2 prevDist = Vector2.zero;
    private Vector2 curDist = Vector2.zero;
    #endregion
    #region Other Methods
    /// <summary>
    /// Returns a new array one longer, with the old items in order and Object last: for [a, b] and
    /// c it gives [a, b, c]. The input array is left as it was, and a null array throws.
    /// </summary>
    public static T[] AddToArray<T>(T Object, T[] Array)
    {
        T[] NewArray = new T[Array.Length + 1];
        Array.CopyTo(NewArray, 0);
        NewArray[NewArray.Length - 1] = Object;
        return NewArray;
    }
    /// <summary>
    /// Searches the object's SkinnedMeshRenderer bones for the first exact name match and returns
    /// that transform. It returns null when the object has no such renderer or no bone has the
    /// name.
    /// </summary>
    public static Transform FindBone(string Name, GameObject Object)
    {
        if (Object.GetComponent<SkinnedMeshRenderer>())
        {
            for (int i = 0; i < Object.GetComponent<SkinnedMeshRenderer>().bones.Length; i++)
            {
                if (Object.GetComponent<SkinnedMeshRenderer>().bones[i].name == Name)
                {
                    return Object.GetComponent<SkinnedMeshRenderer>().bones[i];
                }
            }
            return null;
        }
        return null;
    }
    /// <summary>
    /// Adds Income to Geld with no upper limit; a negative Income lowers the balance.
    /// </summary>
    public void GetPreisgeld(int Income)
    {
        Geld = Geld + Income;
    }
    public void AddHolder(C_WaveHolder Holder)
    {
        Holders.Add(Holder);
    }
    /// <summary>
    /// List.Remove drops the first matching entry and does nothing if the holder is absent.
    /// </summary>
    public void RemoveHolder(C_WaveHolder Holder)
    {
        Holders.Remove(Holder);
    }
    public void RemoveV1(V1Attribute V)
    {
        ActivV1.Remove(V);
    }
    #endregion
    #region Menu
    /// <summary>
    /// Calls DestroyButton on every button of the current array but leaves Buttons pointing at it,
    /// so a second call repeats DestroyButton on the same buttons.
    /// </summary>
    public void DestroyButtons()
    {
        if (Buttons != null)
        {
            for (int i = 0; i < Buttons.Length; i++)
            {
                Buttons[i].DestroyButton();
            }
        }
    }
    /// <summary>
    /// Clears the shown buttons, picks the array and row width for the current menu state, then
    /// creates each button with its column index.
    /// </summary>
    private void CreateButtons()
    {
        DestroyButtons();
        switch (ScreenManagement.GetMenueState())
        {
            case 0:
            {
                Buttons = State0Buttons;
                MaxButtonsInRow = 4;
            }
            break;
            case 1:
            {
                Buttons = State1Buttons;
                MaxButtonsInRow = 4;
            }
            break;
            case 2:
            {
                Buttons = State2Buttons;
                MaxButtonsInRow = 4;
            }
            break;
            case 3:
            {
                Buttons = State3Buttons;
                MaxButtonsInRow = 4;
            }
            break;
            case 4:
            {
                Buttons = State4Buttons;
                MaxButtonsInRow = 4;
            }
            break;
            case 6:
            {
                Buttons = State6Buttons;
                MaxButtonsInRow = 3;
            }
            break;
            case 7:
            {
                // State 7 sets no row width, so it keeps whatever MaxButtonsInRow the previous
                // state left.
                Buttons = State7Buttons;
            }
            break;
            case 8:
            {
                Buttons = State8Buttons;
                MaxButtonsInRow = 3;
            }
            break;
            case 9:
            {
                Buttons = State9Buttons;
                MaxButtonsInRow = 3;
            }
            break;
            case 10:
            {
                Buttons = State10Buttons;
                MaxButtonsInRow = 1;
            }
            break;
            case 11:
            {
                Buttons = State11Buttons;
                MaxButtonsInRow = 1;
            }
            break;
            case 12:
            {
                Buttons = State12Buttons;
                MaxButtonsInRow = 1;
            }
            break;
            // States not listed, including 5 for plain play, show no buttons.
            default:
            {
                Buttons = null;
            }
            break;
        }
        if (Buttons != null)
        {
            int Counter = 0;
            foreach (C_MeshButton Button in Buttons)
            {
                if (Button.ScreenAdaption)
                {
                    Counter++;
                }
            }
            // Column index cycling from 0 to MaxButtonsInRow - 1: six buttons with four per row
            // get 0, 1, 2, 3, 0, 1.
            int Modder = 0;
            foreach (C_MeshButton Button in Buttons)
            {
                if (Modder == MaxButtonsInRow)
                {
                    Modder = 0;
                }
                Button.CreateButton(this.gameObject, MaxButtonsInRow, Modder, LockedButtonPrefab);
                Modder++;
            }
        }
    }
    /// <summary>
    /// Chooses the loading texture and shows it once, sized as a square of screen width centred on
    /// the origin; on an 800-pixel-wide screen that is 800 by 800 at inset (-400, -400).
    /// </summary>
    private void SetScreen(int WishedScreen)
    {
        // From the menu scene the picture depends on the target scene, with scene 2 using entry 0;
        // loads started in a level show entry 0.
        if (Application.loadedLevel == 1)
        {
            LoadingScreen.guiTexture.texture = LoadingTextures[WishedScreen - 2];
        }
        else
        {
            LoadingScreen.guiTexture.texture = LoadingTextures[0];
        }
        if (!LoadingScreen.guiTexture.enabled)
        {
            LoadingScreen.guiTexture.pixelInset = new Rect(-(Screen.width * 0.5F), -(Screen.width * 0.5F), Screen.width, Screen.width);
            LoadingScreen.guiTexture.enabled = true;
        }
    }
    /// <summary>
    /// Shows the loading screen and sets the menu state that the next CreateButtons call reads,
    /// then removes the current buttons before asking Unity to load the scene.
    /// </summary>
    public void LoadLevelWithScreen(int NewLevel, int NewMenueState)
    {
        SetScreen(NewLevel);
        ScreenManagement.SetMenueState(NewMenueState);
        DestroyButtons();
        Application.LoadLevel(NewLevel);
    }
    /// <summary>
    /// Acts on the button's ButtonFunktion through exact, case-sensitive string comparisons; a
    /// string that matches no branch does nothing. Most branches push NextKlick forward, and the
    /// ones that change menus end with CreateButtons or DestroyButtons.
    /// </summary>
    private void ButtonReader(C_ButtonAttribute Button)
    {
        // The running score is reset before the application quits.
        if (Button.ButtonFunktion == "Quit Game")
        {
            ScoreManagement.Reset();
            Application.Quit();
        }
        else
        {
            // OK acts only during name entry, state 7. It stores the score, returns to the menu
            // scene in state 0 and vibrates the device.
            if (Button.ButtonFunktion == "OK")
            {
                if (ScreenManagement.GetMenueState() == 7)
                {
                    FinishScoreEintrag();
                    LoadLevelWithScreen(1, 0);
                    Handheld.Vibrate();
                    NextKlick = Time.time + NextKlickTime;
                }
            }
            else
            {
                // New Game switches to state 9, the mission list, and hides the title and score
                // overlays.
                if (Button.ButtonFunktion == "New Game")
                {
                    ScreenManagement.SetMenueState(9);
                    CreateButtons();
                    if (ScoreAnzeige.renderer.enabled)
                    {
                        ScoreAnzeige.renderer.enabled = false;
                    }
                    NextKlick = Time.time + NextKlickTime;
                    TitelScreen.renderer.enabled = false;
                }
                else
                {
                    // Mission N resets the score and loads scene N + 1 in state 5, so Mission 1
                    // loads scene 2 and Mission 11 loads scene 12.
                    if (Button.ButtonFunktion == "Mission 1")
                    {
                        ScoreManagement.Reset();
                        LoadLevelWithScreen(2, 5);
                        NextKlick = Time.time + NextKlickTime;
                    }
                    else
                    {
                        if (Button.ButtonFunktion == "Mission 2")
                        {
                            ScoreManagement.Reset();
                            LoadLevelWithScreen(3, 5);
                            NextKlick = Time.time + NextKlickTime;
                        }
                        else
                        {
                            if (Button.ButtonFunktion == "Mission 3")
                            {
                                ScoreManagement.Reset();
                                LoadLevelWithScreen(4, 5);
                                NextKlick = Time.time + NextKlickTime;
                            }
                            else
                            {
                                if (Button.ButtonFunktion == "Mission 4")
                                {
                                    ScoreManagement.Reset();
                                    LoadLevelWithScreen(5, 5);
                                    NextKlick = Time.time + NextKlickTime;
                                }
                                else
                                {
                                    if (Button.ButtonFunktion == "Mission 5")
                                    {
                                        ScoreManagement.Reset();
                                        LoadLevelWithScreen(6, 5);
                                        NextKlick = Time.time + NextKlickTime;
                                    }
                                    else
                                    {
                                        if (Button.ButtonFunktion == "Mission 6")
                                        {
                                            ScoreManagement.Reset();
                                            LoadLevelWithScreen(7, 5);
                                            NextKlick = Time.time + NextKlickTime;
                                        }
                                        else
                                        {
                                            if (Button.ButtonFunktion == "Mission 7")
                                            {
                                                ScoreManagement.Reset();
                                                LoadLevelWithScreen(8, 5);
                                                NextKlick = Time.time + NextKlickTime;
                                            }
                                            else
                                            {
                                                if (Button.ButtonFunktion == "Mission 8")
                                                {
                                                    ScoreManagement.Reset();
                                                    LoadLevelWithScreen(9, 5);
                                                    NextKlick = Time.time + NextKlickTime;
                                                }
                                                else
                                                {
                                                    if (Button.ButtonFunktion == "Mission 9")
                                                    {
                                                        ScoreManagement.Reset();
                                                        LoadLevelWithScreen(10, 5);
                                                        NextKlick = Time.time + NextKlickTime;
                                                    }
                                                    else
                                                    {
                                                        if (Button.ButtonFunktion == "Mission 10")
                                                        {
                                                            ScoreManagement.Reset();
                                                            LoadLevelWithScreen(11, 5);
                                                            NextKlick = Time.time + NextKlickTime;
                                                        }
                                                        else
                                                        {
                                                            if (Button.ButtonFunktion == "Mission 11")
                                                            {
                                                                ScoreManagement.Reset();
                                                                LoadLevelWithScreen(12, 5);
                                                                NextKlick = Time.time + NextKlickTime;
                                                            }
                                                            else
                                                            {
                                                                if (Button.ButtonFunktion == "Random Map")
                                                                {
                                                                    ScoreManagement.Reset();
                                                                    // The "GameMode" object outlives the load, and Init
                                                                    // in the next scene turns it into endless mode and
                                                                    // destroys it.
                                                                    GameObject GameInformation = new GameObject();
                                                                    GameInformation.name = "GameMode";
                                                                    DontDestroyOnLoad(GameInformation);
                                                                    // Random.Range with ints excludes the top value, so
                                                                    // with 13 scenes this picks scene 2 to 11.
                                                                    LoadLevelWithScreen(UnityEngine.Random.Range(2, Application.levelCount - 1), 5);
                                                                    NextKlick = Time.time + NextKlickTime;
                                                                }
                                                                else
                                                                {
                                                                    if (Button.ButtonFunktion == "Score")
                                                                    {
                                                                        // Each toggle clears the text. When shown, the list
                                                                        // is placed near the top centre and rebuilt as one
                                                                        // "name - score" line per entry.
                                                                        ScoreAnzeige.renderer.enabled = !ScoreAnzeige.renderer.enabled;
                                                                        ScoreAnzeige.GetComponent<TextMesh>().text = string.Empty;
                                                                        if (ScoreAnzeige.renderer.enabled)
                                                                        {
                                                                            ScoreAnzeige.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width / 2, Screen.height - 25, Camera.main.nearClipPlane + 0.1F));
                                                                            ScoreManagement.Load();
                                                                            for (int i = 0; i < Score_Manager.Instanz.GetScore().Count; i++)
                                                                            {
                                                                                C_ScoreEintrag Eintrag = (C_ScoreEintrag)Score_Manager.Instanz.GetScore()[i];
                                                                                ScoreAnzeige.GetComponent<TextMesh>().text = ScoreAnzeige.GetComponent<TextMesh>().text + Eintrag.m_sName + " - " + Eintrag.m_iScore + "\n";
                                                                            }
                                                                        }
                                                                    }
                                                                    else
                                                                    {
                                                                        if (Button.ButtonFunktion == "Sell")
                                                                        {
                                                                            SellTower(SelectionObject);
                                                                            NextKlick = Time.time + NextKlickTime;
                                                                        }
                                                                        else
                                                                        {
                                                                            // Reload dispatches a carrier only when the tower
                                                                            // holds less than twice its base ammo and has no
                                                                            // carrier on the way; money is taken only then. Lack
                                                                            // of money tints the Geld text instead. Every
                                                                            // outcome closes the menu and clears the selection.
                                                                            if (Button.ButtonFunktion == "Reload")
                                                                            {
                                                                                if (SelectionObject.GetComponent<C_TowerAttribute>().TowerType == 2)
                                                                                {
                                                                                    ReloadCost = 15;
                                                                                }
                                                                                else
                                                                                {
                                                                                    ReloadCost = 5;
                                                                                }
                                                                                if (Geld >= ReloadCost)
                                                                                {
                                                                                    // Example: a tower with base ammo 10 can be
                                                                                    // resupplied while it holds 19 or fewer rounds.
                                                                                    if (SelectionObject.GetComponent<C_TowerAttribute>().Ammo < SelectionObject.GetComponent<C_TowerAttribute>().GetBaseAmmo() * 2
                                                                                   && SelectionObject.GetComponent<C_TowerAttribute>().GetAktivSupporter() < 1)
                                                                                    {
                                                                                        // The smoke is created at the tower's tile and
                                                                                        // handed to both the tower and the carrier.
                                                                                        GameObject Smoke = (GameObject)Instantiate(ReloadingSmoke, SelectionObject.GetComponent<C_TowerAttribute>().UsedTile.transform.position, Quaternion.identity);
                                                                                        // A temporary end node at the tower lets the shared
                                                                                        // Supportrouter rebuild its route from SupportCenter
                                                                                        // to that tower. endNode is cleared right after the
                                                                                        // carrier is set up, so each reload builds the route
                                                                                        // again.
                                                                                        GameObject NewSupportTarget = new GameObject();
                                                                                        NewSupportTarget.name = "SupportRouteEnd";
                                                                                        NewSupportTarget.tag = "Support";
                                                                                        NewSupportTarget.transform.position = SelectionObject.transform.position;
                                                                                        Supportrouter.endNode = NewSupportTarget;
                                                                                        Supportrouter.Initialize();
                                                                                        GameObject NewSupport;
                                                                                        // Towers whose GetTypOfTower is 2 receive the heavy
                                                                                        // carrier; the others get the light one.
                                                                                        if (SelectionObject.GetComponent<C_TowerAttribute>().GetTypOfTower() == 2)
                                                                                        {
                                                                                            NewSupport = (GameObject)Instantiate(SupportCarrierHeavy, SupportCenter.transform.position, SupportCenter.transform.rotation);
                                                                                        }
                                                                                        else
                                                                                        {
                                                                                            NewSupport = (GameObject)Instantiate(SupportCarrierLight, SupportCenter.transform.position, SupportCenter.transform.rotation);
                                                                                        }
                                                                                        NewSupport.GetComponent<WaypointFollower>().thePath = Supportrouter.gameObject;
                                                                                        SelectionObject.GetComponent<C_TowerAttribute>().ExternalReloadingsmoke = Smoke;
                                                                                        SelectionObject.GetComponent<C_TowerAttribute>().AddAktivSupporter();
                                                                                        // Only a carrier not yet initialised gets its unit
                                                                                        // data, target, smoke and path setup here.
                                                                                        if (!NewSupport.GetComponent<WaypointFollower>().IsInitialized())
                                                                                        {
                                                                                            NewSupport.GetComponent<C_Unit>().Initialize();
                                                                                            NewSupport.GetComponent<C_Unit>().SupportTarget = SelectionObject;
                                                                                            NewSupport.GetComponent<C_Unit>().SupportTargetSmoke = Smoke;
                                                                                            NewSupport.GetComponent<WaypointFollower>().Initialize();
                                                                                        }
                                                                                        Supportrouter.endNode = null;
                                                                                        Supporters.Add(NewSupport.GetComponent<WaypointFollower>());
                                                                                        // The cost is subtracted only after the carrier
                                                                                        // exists, so a refused dispatch costs nothing.
                                                                                        Geld = Geld - ReloadCost;
                                                                                        ActivSupports++;
                                                                                        // Unity's Destroy removes the node at the end of the
                                                                                        // frame, after the route has been built from it.
                                                                                        Destroy(NewSupportTarget);
                                                                                    }
                                                                                }
                                                                                else
                                                                                {
                                                                                    GeldAnzeige.renderer.material.color = new Color(0.34F, 0.0F, 0.0F);
                                                                                    NichtGenugGeld = true;
                                                                                }
                                                                                DestroyButtons();
                                                                                NextKlick = Time.time + NextKlickTime;
                                                                                ScreenManagement.SetMenueState(5);
                                                                                // The menu state goes to 5 here but the buttons were
                                                                                // already destroyed, so Framecounter has nothing
                                                                                // left to show.
                                                                                SelectionObject = null;
                                                                                Pointer.renderer.enabled = false;
                                                                            }
                                                                            else
                                                                            {
                                                                                if (Button.ButtonFunktion == "Back")
                                                                                {
                                                                                    // During play, Back hides the RangePlane, deselects,
                                                                                    // closes the menu and resumes time even if it was
                                                                                    // paused. In the menu scene, states 9, 10 and 11
                                                                                    // lead back to the title state 0.
                                                                                    if (ScreenManagement.GetMenueState() != 9 && ScreenManagement.GetMenueState() != 10 && ScreenManagement.GetMenueState() != 11)
                                                                                    {
                                                                                        if (SelectionObject != null && SelectionObject.GetComponent<C_TowerAttribute>() && SelectionObject.GetComponent<C_TowerAttribute>().RangePlane)
                                                                                        {
                                                                                            SelectionObject.GetComponent<C_TowerAttribute>().RangePlane.renderer.enabled = false;
                                                                                        }
                                                                                        NextKlick = Time.time + NextKlickTime;
                                                                                        ScreenManagement.SetMenueState(5);
                                                                                        SelectionObject = null;
                                                                                        Pointer.renderer.enabled = false;
                                                                                        DestroyButtons();
                                                                                        bPause = false;
                                                                                        Play();
                                                                                    }
                                                                                    else
                                                                                    {
                                                                                        if (ScreenManagement.GetMenueState() == 9)
                                                                                        {
                                                                                            ScreenManagement.SetMenueState(0);
                                                                                            CreateButtons();
                                                                                            NextKlick = Time.time + NextKlickTime;
                                                                                            TitelScreen.renderer.enabled = true;
                                                                                        }
                                                                                        else
                                                                                        {
                                                                                            if (ScreenManagement.GetMenueState() == 10)
                                                                                            {
                                                                                                ScreenManagement.SetMenueState(0);
                                                                                                CreateButtons();
                                                                                                NextKlick = Time.time + NextKlickTime;
                                                                                                HelpScreen.renderer.enabled = false;
                                                                                                InfoScreen.renderer.enabled = false;
                                                                                                FeatureScreen.renderer.enabled = false;
                                                                                            }
                                                                                            else
                                                                                            {
                                                                                                if (ScreenManagement.GetMenueState() == 11)
                                                                                                {
                                                                                                    ScreenManagement.SetMenueState(0);
                                                                                                    CreateButtons();
                                                                                                    NextKlick = Time.time + NextKlickTime;
                                                                                                    HelpScreen.renderer.enabled = false;
                                                                                                    InfoScreen.renderer.enabled = false;
                                                                                                    FeatureScreen.renderer.enabled = false;
                                                                                                }
                                                                                            }
                                                                                        }
                                                                                    }
                                                                                }
                                                                                else
                                                                                {
                                                                                    if (Button.ButtonFunktion == "Main Menue")
                                                                                    {
                                                                                        // In a level with a non-zero score it opens name
                                                                                        // entry; with zero points it resets and loads the
                                                                                        // menu in state 0. In the menu scene it hides the
                                                                                        // three info overlays and shows state 0.
                                                                                        if (Application.loadedLevel > 1)
                                                                                        {
                                                                                            if (ScoreManagement.GetPoints() != 0)
                                                                                            {
                                                                                                // Remaining lives are converted into points before
                                                                                                // the name prompt reads the total.
                                                                                                ScoreManagement.AddPoints(Leben * 2);

                                                                                                ScreenManagement.SetMenueState(7);
                                                                                                CreateButtons();
                                                                                                NextKlick = Time.time + NextKlickTime;
                                                                                                Debug.Log(ScoreManagement.GetPoints());
                                                                                            }
                                                                                            else
                                                                                            {
                                                                                                ScoreManagement.Reset();
                                                                                                LoadLevelWithScreen(1, 0);
                                                                                                NextKlick = Time.time + NextKlickTime;
                                                                                            }
                                                                                        }
                                                                                        else if (Application.loadedLevel == 1)
                                                                                        {
                                                                                            HelpScreen.renderer.enabled = false;
                                                                                            FeatureScreen.renderer.enabled = false;
                                                                                            InfoScreen.renderer.enabled = false;
                                                                                            ScreenManagement.SetMenueState(0);
                                                                                            CreateButtons();
                                                                                        }
                                                                                    }
                                                                                    else
                                                                                    {
                                                                                        // Builds on SelectionObject, which must be an empty
                                                                                        // tile here, since CreateTower reads its
                                                                                        // C_TowerSpace.
                                                                                        if (Button.ButtonFunktion == "Tower 1")
                                                                                        {
                                                                                            CreateTower(Towers[0], SelectionObject);
                                                                                        }
                                                                                        else
                                                                                        {
                                                                                            if (Button.ButtonFunktion == "Tower 2")
                                                                                            {
                                                                                                CreateTower(Towers[1], SelectionObject);
                                                                                            }
                                                                                            else
                                                                                            {
                                                                                                if (Button.ButtonFunktion == "Tower 3")
                                                                                                {
                                                                                                    CreateTower(Towers[2], SelectionObject);
                                                                                                }
                                                                                                else
                                                                                                {
                                                                                                    // Upgrade N picks entry N - 1 of the selected
                                                                                                    // tower's Upgrades array.
                                                                                                    if (Button.ButtonFunktion == "Upgrade 1")
                                                                                                    {
                                                                                                        UpgradeTower(0);
                                                                                                    }
                                                                                                    else
                                                                                                    {
                                                                                                        if (Button.ButtonFunktion == "Upgrade 2")
                                                                                                        {
                                                                                                            UpgradeTower(1);
                                                                                                        }
                                                                                                        else
                                                                                                        {
                                                                                                            if (Button.ButtonFunktion == "Upgrade 3")
                                                                                                            {
                                                                                                                UpgradeTower(2);
                                                                                                            }
                                                                                                            else
                                                                                                            {
                                                                                                                // Reloads the current scene in state 5; a fresh
                                                                                                                // "GameMode" marker keeps endless mode across the
                                                                                                                // restart.
                                                                                                                if (Button.ButtonFunktion == "Restart")
                                                                                                                {
                                                                                                                    ScoreManagement.Reset();
                                                                                                                    if (GameMode == 1)
                                                                                                                    {
                                                                                                                        GameObject GameInformation = new GameObject();
                                                                                                                        GameInformation.name = "GameMode";
                                                                                                                        DontDestroyOnLoad(GameInformation);
                                                                                                                    }
                                                                                                                    LoadLevelWithScreen(Application.loadedLevel, 5);
                                                                                                                }
                                                                                                                else
                                                                                                                {
                                                                                                                    // Opens a fixed address and hides the score list.
                                                                                                                    if (Button.ButtonFunktion == "Facebook")
                                                                                                                    {
                                                                                                                        Application.OpenURL(FacebookTargetURL);
                                                                                                                        if (ScoreAnzeige.renderer.enabled)
                                                                                                                        {
                                                                                                                            ScoreAnzeige.renderer.enabled = false;
                                                                                                                        }
                                                                                                                    }
                                                                                                                    else
                                                                                                                    {
                                                                                                                        if (Button.ButtonFunktion == "GooglePlus")
                                                                                                                        {
                                                                                                                            Application.OpenURL(GooglePlusTargetURL);
                                                                                                                            if (ScoreAnzeige.renderer.enabled)
                                                                                                                            {
                                                                                                                                ScoreAnzeige.renderer.enabled = false;
                                                                                                                            }
                                                                                                                        }
                                                                                                                        else
                                                                                                                        {
                                                                                                                            if (Button.ButtonFunktion == "Vollversion")
                                                                                                                            {
                                                                                                                                Application.OpenURL(MarketVollversionURL);
                                                                                                                                if (ScoreAnzeige.renderer.enabled)
                                                                                                                                {
                                                                                                                                    ScoreAnzeige.renderer.enabled = false;
                                                                                                                                }
                                                                                                                            }
                                                                                                                            else
                                                                                                                            {
                                                                                                                                // Info, Features and Help each show one overlay,
                                                                                                                                // hide the other two, and switch to states 12, 11
                                                                                                                                // and 10, whose buttons form a single column.
                                                                                                                                if (Button.ButtonFunktion == "Info")
                                                                                                                                {
                                                                                                                                    HelpScreen.renderer.enabled = false;
                                                                                                                                    FeatureScreen.renderer.enabled = false;
                                                                                                                                    InfoScreen.renderer.enabled = true;
                                                                                                                                    ScreenManagement.SetMenueState(12);
                                                                                                                                    CreateButtons();
                                                                                                                                    Debug.Log("Info Screen");
                                                                                                                                }
                                                                                                                                else
                                                                                                                                {
                                                                                                                                    if (Button.ButtonFunktion == "Features")
                                                                                                                                    {
                                                                                                                                        FeatureScreen.renderer.enabled = true;
                                                                                                                                        HelpScreen.renderer.enabled = false;
                                                                                                                                        InfoScreen.renderer.enabled = false;
                                                                                                                                        if (ScoreAnzeige.renderer.enabled)
                                                                                                                                        {
                                                                                                                                            ScoreAnzeige.renderer.enabled = false;
                                                                                                                                        }
                                                                                                                                        ScreenManagement.SetMenueState(11);
                                                                                                                                        CreateButtons();
                                                                                                                                        Debug.Log("Feature Screen");
                                                                                                                                    }
                                                                                                                                    else
                                                                                                                                    {
                                                                                                                                        if (Button.ButtonFunktion == "Help")
                                                                                                                                        {
                                                                                                                                            HelpScreen.renderer.enabled = true;
                                                                                                                                            FeatureScreen.renderer.enabled = false;
                                                                                                                                            InfoScreen.renderer.enabled = false;
                                                                                                                                            if (ScoreAnzeige.renderer.enabled)
                                                                                                                                            {
                                                                                                                                                ScoreAnzeige.renderer.enabled = false;
                                                                                                                                            }
                                                                                                                                            ScreenManagement.SetMenueState(10);
                                                                                                                                            CreateButtons();
                                                                                                                                            Debug.Log("Help Screen");
                                                                                                                                        }
                                                                                                                                    }
                                                                                                                                }
                                                                                                                            }
                                                                                                                        }
                                                                                                                    }
                                                                                                                }
                                                                                                            }
                                                                                                        }
                                                                                                    }
                                                                                                }
                                                                                            }
                                                                                        }
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
    #endregion
    #region MyVoids
    /// <summary>
    /// If Geld covers the prefab's Preis, it spawns the tower on one of the tile's
    /// PossiblePositions with a random yaw. It then parents the tower to the tile, links tile and
    /// tower both ways, charges the price and registers the tower; otherwise it tints the Geld
    /// text. Either way the menu closes and the selection clears.
    /// </summary>
    private void CreateTower(GameObject TowerToCreate, GameObject TileToBuildOn)
    {
        if (Geld >= TowerToCreate.GetComponent<C_TowerAttribute>().Preis)
        {
            int TilePosition;
            if (TileToBuildOn.GetComponent<C_TowerSpace>().PossiblePositions.Length > 1)
            {
                // Two sums of two rolls in 0 to 3 are subtracted, giving -6 to 6 with a peak at 0,
                // then clamped into the index range. With three positions, a draw of 3 becomes 2
                // and any negative draw becomes 0, so index 0 receives about 59 percent of builds.
                TilePosition = (UnityEngine.Random.Range(0, 4) + UnityEngine.Random.Range(0, 4)) - (UnityEngine.Random.Range(0, 4) + UnityEngine.Random.Range(0, 4));
                while (TilePosition < 0 || TilePosition > TileToBuildOn.GetComponent<C_TowerSpace>().PossiblePositions.Length - 1)
                {
                    while (TilePosition < 0)
                    {
                        TilePosition = TilePosition + 1;
                    }
                    while (TilePosition > TileToBuildOn.GetComponent<C_TowerSpace>().PossiblePositions.Length - 1)
                    {
                        TilePosition = TilePosition - 1;
                    }
                }
            }
            else
            {
                TilePosition = 0;
            }
            Vector3 NewTowerPosition = TileToBuildOn.GetComponent<C_TowerSpace>().PossiblePositions[TilePosition].position;
            NewTower = (GameObject)Instantiate(TowerToCreate, NewTowerPosition, Quaternion.identity);
            // The two-argument Vector3 leaves z at 0, so only the y angle is random, a whole
            // degree from 0 to 359.
            NewTower.transform.localEulerAngles = new Vector3(0, UnityEngine.Random.Range(0, 360));
            // Read from SelectionObject rather than TileToBuildOn; ButtonReader passes the same
            // object for both.
            NewTower.GetComponent<C_TowerAttribute>().UsedTile = SelectionObject;
            NewTower.transform.parent = TileToBuildOn.transform;
            // Initialize receives this component, giving the new tower a link back to it.
            NewTower.GetComponent<C_TowerAttribute>().Initialize(this);
            SelectionObject.GetComponent<C_TowerSpace>().UsedByTower = NewTower;
            Geld = Geld - TowerToCreate.GetComponent<C_TowerAttribute>().Preis;
            BuiltTowers.Add(NewTower.GetComponent<C_TowerAttribute>());
        }
        else
        {
            GeldAnzeige.renderer.material.color = new Color(0.34F, 0.0F, 0.0F);
            NichtGenugGeld = true;
        }
        ScreenManagement.SetMenueState(5);
        SelectionObject = null;
        Pointer.renderer.enabled = false;
        DestroyButtons();
    }
    /// <summary>
    /// Accepts a tile or a tower, swapping a tile for the tower it holds. The tile is freed, the
    /// tower unregistered and destroyed at once, so later code in this frame no longer finds it,
    /// and then the menu closes.
    /// </summary>
    private void SellTower(GameObject TargetObject)
    {
        if (TargetObject.GetComponent<C_TowerSpace>())
        {
            TargetObject = TargetObject.GetComponent<C_TowerSpace>().UsedByTower;
        }
        TargetObject.GetComponent<C_TowerAttribute>().UsedTile.GetComponent<C_TowerSpace>().UsedByTower = null;
        // The refund is half the price in integer division, so a price of 75 returns 37.
        Geld = Geld + (TargetObject.GetComponent<C_TowerAttribute>().Preis / 2);
        BuiltTowers.Remove(TargetObject.GetComponent<C_TowerAttribute>());
        DestroyImmediate(TargetObject);
        ScreenManagement.SetMenueState(5);
        SelectionObject = null;
        Pointer.renderer.enabled = false;
        DestroyButtons();
    }
    /// <summary>
    /// Called from outside to remove a tile's tower without a refund. It unregisters and destroys
    /// the tower, takes 100 points and frees the tile; the tile must hold a tower.
    /// </summary>
    public void RemoveTower(C_TowerSpace TargetTile)
    {
        BuiltTowers.Remove(TargetTile.UsedByTower.GetComponent<C_TowerAttribute>());
        DestroyImmediate(TargetTile.UsedByTower);
        ScoreManagement.RemovePoints(100);
        TargetTile.UsedByTower = null;
    }
    /// <summary>
    /// Replaces the selected tower with the chosen upgrade prefab at the same pose, parent and
    /// tile, and marks it with SetUpgrade(1). The price is checked on the prefab and charged from
    /// the new instance's Preis. The old tower leaves BuiltTowers and is destroyed at once;
    /// SelectionObject must be a tower.
    /// </summary>
    public void UpgradeTower(int TowerUpgrade)
    {
        if (Geld >= SelectionObject.GetComponent<C_TowerAttribute>().Upgrades[TowerUpgrade].GetComponent<C_TowerAttribute>().Preis)
        {
            GameObject NewUpgradedTower = (GameObject)Instantiate(SelectionObject.GetComponent<C_TowerAttribute>().Upgrades[TowerUpgrade], SelectionObject.transform.position, SelectionObject.transform.rotation);
            NewUpgradedTower.GetComponent<C_TowerAttribute>().UsedTile = SelectionObject.GetComponent<C_TowerAttribute>().UsedTile;
            NewUpgradedTower.transform.parent = SelectionObject.transform.parent;
            NewUpgradedTower.GetComponent<C_TowerAttribute>().Initialize(this);
            NewUpgradedTower.GetComponent<C_TowerAttribute>().UsedTile.GetComponent<C_TowerSpace>().UsedByTower = NewUpgradedTower;
            Geld = Geld - NewUpgradedTower.GetComponent<C_TowerAttribute>().Preis;
            NewUpgradedTower.GetComponent<C_TowerAttribute>().SetUpgrade(1);
            BuiltTowers.Remove(SelectionObject.GetComponent<C_TowerAttribute>());
            BuiltTowers.Add(NewUpgradedTower.GetComponent<C_TowerAttribute>());
            DestroyImmediate(SelectionObject);
        }
        else
        {
            GeldAnzeige.renderer.material.color = new Color(0.34F, 0.0F, 0.0F);
            NichtGenugGeld = true;
        }
        SelectionObject = null;
        Pointer.renderer.enabled = false;
        ScreenManagement.SetMenueState(5);
        DestroyButtons();
    }
    /// <summary>
    /// Once per LateUpdate, each built tower runs TargetRotateShoot. Every RangePlane except the
    /// selected tower's is hidden, so at most one range shows at a time.
    /// </summary>
    public void ManageTowers()
    {
        if (BuiltTowers.Count > 0)
        {
            foreach (C_TowerAttribute ActivTower in BuiltTowers)
            {
                ActivTower.TargetRotateShoot();
                if (SelectionObject == null)
                {
                    if (ActivTower.RangePlane && ActivTower.RangePlane.renderer.enabled)
                    {
                        ActivTower.RangePlane.renderer.enabled = false;
                    }
                }
                else
                {
                    if (SelectionObject != ActivTower.gameObject)
                    {
                        if (ActivTower.RangePlane && ActivTower.RangePlane.renderer.enabled)
                        {
                            ActivTower.RangePlane.renderer.enabled = false;
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Calls ManageUnits on each holder in list order, skipping entries whose objects were
    /// destroyed, which Unity's overloaded comparison treats as false.
    /// </summary>
    public void ManageHolders()
    {
        if (Holders.Count > 0)
        {
            for (int i = 0; i < Holders.Count; i++)
            {
                ActivHolder = Holders[i];
                if (ActivHolder)
                {
                    ActivHolder.ManageUnits();
                }
            }
        }
    }
    /// <summary>
    /// Calls Move on each tracked V1 entry and skips destroyed ones; RemoveV1 takes entries out of
    /// the list.
    /// </summary>
    private void ManageV1()
    {
        if (ActivV1.Count > 0)
        {
            for (int i = 0; i < ActivV1.Count; i++)
            {
                UsedV1 = ActivV1[i];
                if (UsedV1)
                {
                    UsedV1.Move();
                }
            }
        }
    }
    /// <summary>
    /// Calls Move on each reload carrier and skips destroyed ones.
    /// </summary>
    public void ManageSupporters()
    {
        if (Supporters.Count > 0)
        {
            for (int i = 0; i < Supporters.Count; i++)
            {
                SupportUnit = Supporters[i];
                if (SupportUnit)
                {
                    SupportUnit.Move();
                }
            }
        }
    }
    /// <summary>
    /// Scrolls the score list vertically by the first touch's delta, scaled by MoveSpeed and frame
    /// time.
    /// </summary>
    public void ScoreMovement()
    {
		if(Input.touchCount > 0)
		{
        	touchDeltaPosition = Input.GetTouch(0).deltaPosition;
        	ScoreAnzeige.transform.Translate(0, touchDeltaPosition.y * MoveSpeed * Time.deltaTime, 0);
		}
    }
	/// <summary>
	/// Reads the current zoom value from whichever property the camera's projection uses.
	/// </summary>
	private void CheckCameraViewType()
	{
		if(selectedCamera.orthographic)
		{
			ZoomValue = selectedCamera.orthographicSize;
		}
		else
		{
			ZoomValue = selectedCamera.fieldOfView;
		}
	}
	/// <summary>
	/// Pushes CameraMover back when a reference corner passes its bound, one axis at a time. On x,
	/// a max corner at 12 against a bound of 10 moves the camera by -2. A min corner at 3 against a
	/// bound of 5 gives a difference of -2 and moves it by +2. If both sides overflow, only the max
	/// side is corrected.
	/// </summary>
	private void ReCheckCameraPosition()
	{
		if(PositionsReferenzMax.position.x > MaximalPosition.position.x)
		{
			fReferenz = PositionsReferenzMax.position.x - MaximalPosition.position.x;
			CameraMover.position = new Vector3(CameraMover.position.x - fReferenz,CameraMover.position.y,CameraMover.position.z);
		}
		else
		{
			if(PositionsReferenzMin.position.x < MinimalPosition.position.x)
			{
				fReferenz = PositionsReferenzMin.position.x - MinimalPosition.position.x;
				CameraMover.position = new Vector3(CameraMover.position.x - fReferenz,CameraMover.position.y,CameraMover.position.z);
			}
		}
		if(PositionsReferenzMax.position.z > MaximalPosition.position.z)
		{
			fReferenz = PositionsReferenzMax.position.z - MaximalPosition.position.z;
			CameraMover.position = new Vector3(CameraMover.position.x,CameraMover.position.y,CameraMover.position.z - fReferenz);
		}
		else
		{
			if(PositionsReferenzMin.position.z < MinimalPosition.position.z)
			{
				fReferenz = PositionsReferenzMin.position.z - MinimalPosition.position.z;
				CameraMover.position = new Vector3(CameraMover.position.x,CameraMover.position.y,CameraMover.position.z - fReferenz);
			}
		}
	}

	/// <summary>
	/// One finger pans and two fingers zoom. Both deselect, close the menu and return to state 5,
	/// then re-clamp the camera position.
	/// </summary>
	public void CameraMovement()
	{
		if (Input.touchCount == 1)
		{
			touchDeltaPosition = Input.GetTouch(0).deltaPosition;
			// Selection stays blocked through the whole drag and is released only when a finger
			// lifts with a delta inside MoveRange.
			if (touchDeltaPosition.x < MoveRange && touchDeltaPosition.x > -MoveRange && touchDeltaPosition.y < MoveRange && touchDeltaPosition.y > -MoveRange)
			{
				Touch Finger = Input.GetTouch(0);
				if (Finger.phase == TouchPhase.Ended)
				{
					MoveMode = false;
				}
			}
			// Any axis beyond MoveRange counts as a pan: with MoveRange 5, a delta of (6, 0) pans
			// while (4, -4) does not. The camera moves opposite to the finger on x and z, scaled
			// by MoveSpeed and frame time.
			if (touchDeltaPosition.x > MoveRange || touchDeltaPosition.x < -MoveRange || touchDeltaPosition.y > MoveRange || touchDeltaPosition.y < -MoveRange)
			{
				if (SelectionObject != null && SelectionObject.GetComponent<C_TowerAttribute>())
				{
					SelectionObject.GetComponent<C_TowerAttribute>().RangePlane.renderer.enabled = false;
				}
				NextKlick = Time.time + NextKlickTime;
				MoveMode = true;
				SelectionObject = null;
				Pointer.renderer.enabled = false;
				DestroyButtons();
				ScreenManagement.SetMenueState(5);
				CameraMover.Translate(-touchDeltaPosition.x * MoveSpeed * Time.deltaTime, 0, -touchDeltaPosition.y * MoveSpeed * Time.deltaTime);
				ReCheckCameraPosition();
			}
		}
		else
		{
			if (Input.touchCount == 2)
			{
				if(Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(1).phase == TouchPhase.Moved) 
				{
					CheckCameraViewType();
					// touchDelta is this frame's change in finger distance, current spacing minus
					// the spacing before the deltas; it is positive when the fingers spread.
					curDist = Input.GetTouch(0).position - Input.GetTouch(1).position;
					prevDist = ((Input.GetTouch(0).position - Input.GetTouch(0).deltaPosition) - (Input.GetTouch(1).position - Input.GetTouch(1).deltaPosition));
					touchDelta = curDist.magnitude - prevDist.magnitude;
					speedTouch0 = Input.GetTouch(0).deltaPosition.magnitude / Input.GetTouch(0).deltaTime;
					speedTouch1 = Input.GetTouch(1).deltaPosition.magnitude / Input.GetTouch(1).deltaTime;
					// With varianceInDistances 4, a touchDelta of -5 gives -1, which is at most 1,
					// so the view size grows by speed. A touchDelta of 0 gives 4, and the size
					// shrinks by speed. Either step needs a finger moving faster than
					// minPinchSpeed pixels per second, and the result is clamped to
					// MINSCALE..MAXSCALE.
					if (touchDelta + varianceInDistances <= 1)
					{
						if(speedTouch0 > minPinchSpeed || speedTouch1 > minPinchSpeed)
						{
							if(selectedCamera.orthographic)
							{
								selectedCamera.orthographicSize = Mathf.Clamp(ZoomValue+1 * speed, MINSCALE, MAXSCALE);
							}
							else
							{
								selectedCamera.fieldOfView = Mathf.Clamp(ZoomValue+1 * speed, MINSCALE, MAXSCALE);
							}
							// The HUD and the reference corners are recomputed after each zoom
							// step, because their world positions depend on the view size.
							AnzeigenAnpassung();
						}
					}
					if (touchDelta + varianceInDistances > 1)
					{
						if(speedTouch0 > minPinchSpeed || speedTouch1 > minPinchSpeed)
						{
							if(selectedCamera.orthographic)
							{
								selectedCamera.orthographicSize = Mathf.Clamp(ZoomValue-1 * speed, MINSCALE, MAXSCALE);
							}
							else
							{
								selectedCamera.fieldOfView = Mathf.Clamp(ZoomValue-1 * speed, MINSCALE, MAXSCALE);
							}
							AnzeigenAnpassung();
						}
					}
					// Any two-finger movement clears the selection, even when neither finger's
					// speed passes minPinchSpeed.
					NextKlick = Time.time + NextKlickTime;
					SelectionObject = null;
					Pointer.renderer.enabled = false;
					DestroyButtons();
					ScreenManagement.SetMenueState(5);
					ReCheckCameraPosition();
				}
			}
		}
	}
	
	/// <summary>
	/// Runs on one touch or a mouse press when no pan is active and the debounce has passed,
	/// casting a ray through Input.mousePosition. Buttons go to ButtonReader, and disabled buttons
	/// only reset the debounce. Towers and tiles become the selection; anything else, or a miss,
	/// clears it.
	/// </summary>
	private void Selection()
    {
        #region NewControlls
        if (Input.touchCount == 1 || Input.GetKeyDown(KeyCode.Mouse0))
        {
            if (!MoveMode)
            {
                if (Time.time > NextKlick)
                {
                    ray = selectedCamera.ScreenPointToRay(Input.mousePosition);
                    if (Physics.Raycast(ray, out hit, 100.0F, LayerToUse))
                    {
                        if (hit.transform.CompareTag("Button"))
                        {
                            // ButtonReader may load a scene or rebuild buttons; the debounce is
                            // refreshed afterwards in every case.
                            ButtonReader(hit.transform.GetComponent<C_ButtonAttribute>());
                            NextKlick = Time.time + NextKlickTime;
                        }
                        else
                        {
                            if (hit.transform.CompareTag("DisabledButton"))
                            {
                                NextKlick = Time.time + NextKlickTime;
                            }
                            else
                            {
                                // Selecting a tower or a tile also ends a pause. The menu state is
                                // set here, but buttons appear only after Framecounter has waited
                                // MenueDelayFrames.
                                if (hit.transform.CompareTag("PlayerTower") || hit.transform.CompareTag("TowerSpace"))
                                {
                                    if (SelectionObject != null && SelectionObject.GetComponent<C_TowerAttribute>())
                                    {
                                        SelectionObject.GetComponent<C_TowerAttribute>().RangePlane.renderer.enabled = false;
                                    }
                                    if (bPause)
                                    {
                                        bPause = !bPause;
                                        Play();
                                    }
                                    if (hit.transform.CompareTag("PlayerTower"))
                                    {
                                        SelectionObject = hit.transform.gameObject;
                                        // The Pointer takes the tower's x and z but sits just
                                        // under its tile's height.
                                        Pointer.transform.position = new Vector3(hit.transform.position.x, SelectionObject.GetComponent<C_TowerAttribute>().UsedTile.transform.position.y - 0.0125F, hit.transform.position.z);
                                        if (SelectionObject.GetComponent<C_TowerAttribute>().IsTowerUpgraded() == 0)
                                        {
                                            // Towers whose IsTowerUpgraded is 0 open state type +
                                            // 2, so types 0, 1 and 2 open states 2, 3 and 4;
                                            // upgraded towers open state 8.
                                            ScreenManagement.SetMenueState(SelectionObject.GetComponent<C_TowerAttribute>().GetTypOfTower() + 2);
                                            SelectionObject.GetComponent<C_TowerAttribute>().RangePlane.renderer.enabled = true;
                                            MenueDelayFrameCount = 0;
                                        }
                                        else
                                        {
                                            ScreenManagement.SetMenueState(8);
                                            SelectionObject.GetComponent<C_TowerAttribute>().RangePlane.renderer.enabled = true;
                                            MenueDelayFrameCount = 0;
                                        }
                                    }
                                    else
                                    {
                                        if (hit.transform.CompareTag("TowerSpace"))
                                        {
                                            if (SelectionObject != null && SelectionObject.GetComponent<C_TowerAttribute>())
                                            {
                                                SelectionObject.GetComponent<C_TowerAttribute>().RangePlane.renderer.enabled = false;
                                            }
                                            SelectionObject = hit.transform.gameObject;
                                            // A tile holding a tower selects that tower instead,
                                            // so tapping either opens the same menu. An empty tile
                                            // opens state 1.
                                            if (SelectionObject.GetComponent<C_TowerSpace>().IsTileUsed())
                                            {
                                                SelectionObject = SelectionObject.GetComponent<C_TowerSpace>().UsedByTower;
                                                Pointer.transform.position = new Vector3(SelectionObject.transform.position.x, hit.transform.position.y - 0.0125F, SelectionObject.transform.position.z);
                                                if (SelectionObject.GetComponent<C_TowerAttribute>().IsTowerUpgraded() == 0)
                                                {
                                                    ScreenManagement.SetMenueState(SelectionObject.GetComponent<C_TowerAttribute>().GetTypOfTower() + 2);
                                                    if(SelectionObject.GetComponent<C_TowerAttribute>().RangePlane)
                                                    {
                                                        SelectionObject.GetComponent<C_TowerAttribute>().RangePlane.renderer.enabled = true;
                                                    }
                                                    MenueDelayFrameCount = 0;
                                                }
                                                else
                                                {
                                                    ScreenManagement.SetMenueState(8);
                                                    if(SelectionObject.GetComponent<C_TowerAttribute>().RangePlane)
                                                    {
                                                        SelectionObject.GetComponent<C_TowerAttribute>().RangePlane.renderer.enabled = true;
                                                    }
                                                    MenueDelayFrameCount = 0;
                                                }
                                            }
                                            else
                                            {
                                                if (!SelectionObject.GetComponent<C_TowerSpace>().IsTileUsed())
                                                {
                                                    Pointer.transform.position = new Vector3(hit.transform.position.x, hit.transform.position.y - 0.0125F, hit.transform.position.z);
                                                    ScreenManagement.SetMenueState(1);
                                                    MenueDelayFrameCount = 0;
                                                }
                                            }
                                        }
                                    }
                                    NextKlick = Time.time + NextKlickTime;
                                }
                                else
                                {
                                    // A hit on any other layer-matched object drops the selection
                                    // and its buttons without changing the menu state.
                                    if (SelectionObject != null)
                                    {
                                        if (SelectionObject.GetComponent<C_TowerAttribute>())
                                        {
                                            SelectionObject.GetComponent<C_TowerAttribute>().RangePlane.renderer.enabled = false;
                                        }
                                        Pointer.renderer.enabled = false;
                                        DestroyButtons();
                                        SelectionObject = null;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        if (SelectionObject != null)
                        {
                            if (SelectionObject.GetComponent<C_TowerAttribute>())
                            {
                                SelectionObject.GetComponent<C_TowerAttribute>().RangePlane.renderer.enabled = false;
                            }
                            Pointer.renderer.enabled = false;
                            DestroyButtons();
                            SelectionObject = null;
                        }
                    }
                }
            }
        }
        #endregion
    }
    private void Pause()
    {
        // With timeScale 0, Time.time stands still, so waves, spawns, V1 timing and the NextKlick
        // debounce do not advance until Play restores 1.
        Time.timeScale = 0;
    }
    private void Play()
    {
        Time.timeScale = 1;
    }
    /// <summary>
    /// Menu or Escape toggles the pause. Pausing freezes time and shows state 6's buttons at once;
    /// resuming returns to state 5 without buttons.
    /// </summary>
    private void GamePauseManager()
    {
        if (Input.GetKeyDown(KeyCode.Menu) || Input.GetKeyDown(KeyCode.Escape))
        {
            bPause = !bPause;
            if (bPause)
            {
                Time.timeScale = 0;
                ScreenManagement.SetMenueState(6);
                CreateButtons();
            }
            else
            {
                Time.timeScale = 1;
                ScreenManagement.SetMenueState(5);
                DestroyButtons();
            }
        }
    }
    /// <summary>
    /// Sets the starting orthographic size from screen height as 26 + (height - 480) / 25, capped
    /// at 30: 480 pixels give 26, 540 give 28.4, and 600 or more give 30. Zoom may then range from
    /// half that size up to it.
    /// </summary>
    private void BildschirmAnpassung()
    {
        selectedCamera.orthographicSize = 26 + ((Screen.height - 480) / 25f);
        if (selectedCamera.orthographicSize > 30)
        {
            selectedCamera.orthographicSize = 30;
        }
        MAXSCALE = selectedCamera.orthographicSize;
        MINSCALE = selectedCamera.orthographicSize / 2;
    }
    /// <summary>
    /// Re-anchors the HUD to the current view. The texts go 2.5 percent above the top edge, at
    /// 97.5, 2.5 and 50 percent of the width, with characterSize orthographicSize / 10, and the
    /// reference corners are re-projected. Background scale is the captured scale times (size / 26)
    /// * 0.95, so a size of 26 keeps 0.95 of it.
    /// </summary>
    private void AnzeigenAnpassung()
    {
        float NewScale = selectedCamera.orthographicSize / 10;
        float AnzeigenAnpassungScaleValue = NewScale / 2.6f;
        GeldAnzeige.transform.position = selectedCamera.ScreenToWorldPoint(new Vector3(Screen.width - Screen.width * 0.025f, Screen.height + Screen.height * 0.025f, selectedCamera.nearClipPlane + 0.1F));
        GeldAnzeige.GetComponent<TextMesh>().characterSize = NewScale;
        LebenAnzeige.transform.position = selectedCamera.ScreenToWorldPoint(new Vector3(Screen.width * 0.025f, Screen.height + Screen.height * 0.025f, selectedCamera.nearClipPlane + 0.1F));
        LebenAnzeige.GetComponent<TextMesh>().characterSize = NewScale;
        LevelAnzeige.transform.position = selectedCamera.ScreenToWorldPoint(new Vector3(Screen.width * 0.5f, Screen.height + Screen.height * 0.025f, selectedCamera.nearClipPlane + 0.1F));
        LevelAnzeige.GetComponent<TextMesh>().characterSize = NewScale;
        // Each corner's y is folded into z and then zeroed, placing the corner on the y = 0 plane
        // that ReCheckCameraPosition compares on x and z.
        PositionsReferenzMax.position = selectedCamera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
        PositionsReferenzMax.position = new Vector3(PositionsReferenzMax.position.x,0,PositionsReferenzMax.position.z + PositionsReferenzMax.position.y);
        PositionsReferenzMin.position = selectedCamera.ScreenToWorldPoint(new Vector3(0, 0, 0));
        PositionsReferenzMin.position = new Vector3(PositionsReferenzMin.position.x,0,PositionsReferenzMin.position.z + PositionsReferenzMin.position.y);
        if (AnzeigenBackgrounds.Length > 0)
        {
            AnzeigenBackgrounds[2].transform.position = GeldAnzeige.transform.position;
            AnzeigenBackgrounds[2].transform.Translate(-1.75F, 0, -1.0F, AnzeigenBackgrounds[2].transform);
            AnzeigenBackgrounds[2].transform.localEulerAngles = BackgroundLookDirection;
            AnzeigenBackgrounds[2].transform.localScale = GeldAnzeigeScaling * (AnzeigenAnpassungScaleValue * 0.95f);
            AnzeigenBackgrounds[0].transform.position = LebenAnzeige.transform.position;
            AnzeigenBackgrounds[0].transform.Translate(1.75F, 0, -1.0F, AnzeigenBackgrounds[0].transform);
            AnzeigenBackgrounds[0].transform.localEulerAngles = BackgroundLookDirection;
            AnzeigenBackgrounds[0].transform.localScale = LebenAnzeigeScaling * (AnzeigenAnpassungScaleValue * 0.95f);
            AnzeigenBackgrounds[1].transform.position = LevelAnzeige.transform.position;
            AnzeigenBackgrounds[1].transform.Translate(0.0F, 0, -1.0F, AnzeigenBackgrounds[1].transform);
            AnzeigenBackgrounds[1].transform.localEulerAngles = BackgroundLookDirection;
            AnzeigenBackgrounds[1].transform.localScale = LevelAnzeigeScaling * (AnzeigenAnpassungScaleValue * 0.95f);
        }
    }
    /// <summary>
    /// Keeps the screen awake, allows only landscape rotation, fetches the two Instanz managers
    /// that Init needs, sizes the camera on level scenes and runs Init.
    /// </summary>
    private void Awake()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Screen.autorotateToLandscapeLeft = true;
        Screen.autorotateToLandscapeRight = true;
        Screen.autorotateToPortrait = false;
        Screen.autorotateToPortraitUpsideDown = false;
        Screen.orientation = ScreenOrientation.AutoRotation;
        ScreenManagement = Screen_Manager.Instanz;
        ScoreManagement = Score_Manager.Instanz;
        varianceInDistances = 4.0F;
        if (Application.loadedLevel > 1)
        {
            BildschirmAnpassung();
        }
        Init();
    }
    /// <summary>
    /// Sets up the scene. The objects named GeldAnzeige, LebenAnzeige, LevelAnzeige and Score must
    /// exist, because their components are read without null checks.
    /// </summary>
    private void Init()
    {
        #region MeinCode
        // IgnoreLayerCollision is a global physics setting, so these pairs stay non-colliding for
        // every object on those layers, not only this scene's.
        Physics.IgnoreLayerCollision(10, 10, true);
        Physics.IgnoreLayerCollision(10, 11, true);
        Physics.IgnoreLayerCollision(10, 12, true);
        Physics.IgnoreLayerCollision(11, 11, true);
        GeldAnzeige = GameObject.Find("GeldAnzeige");
        LebenAnzeige = GameObject.Find("LebenAnzeige");
        LevelAnzeige = GameObject.Find("LevelAnzeige");
        ScoreAnzeige = GameObject.Find("Score");
        if (GeldAnzeige.GetComponent<TextMesh>())
        {
            GeldText = GeldAnzeige.GetComponent<TextMesh>();
        }
        if (LebenAnzeige.GetComponent<TextMesh>())
        {
            LebenText = LebenAnzeige.GetComponent<TextMesh>();
        }
        if (LevelAnzeige.GetComponent<TextMesh>())
        {
            LevelText = LevelAnzeige.GetComponent<TextMesh>();
        }
        if (AnzeigenBackgrounds.Length > 0)
        {
            // This first layout offsets the texts 10 pixels from the sides; AnzeigenAnpassung
            // later uses 2.5 percent of the width instead.
            GeldAnzeige.transform.position = selectedCamera.ScreenToWorldPoint(new Vector3(Screen.width - 10, Screen.height + Screen.height * 0.025f, selectedCamera.nearClipPlane + 0.1F));
            GeldAnzeige.GetComponent<TextMesh>().characterSize = selectedCamera.orthographicSize / 10;
            AnzeigenBackgrounds[2] = GameObject.Find("Background_Rechts");
            AnzeigenBackgrounds[2].transform.parent = selectedCamera.transform;
            AnzeigenBackgrounds[2].transform.position = GeldAnzeige.transform.position;
            AnzeigenBackgrounds[2].transform.Translate(2.5F, 0, 1.0F, selectedCamera.transform);
            LebenAnzeige.transform.position = selectedCamera.ScreenToWorldPoint(new Vector3(10, Screen.height + Screen.height * 0.025f, selectedCamera.nearClipPlane + 0.1F));
            LebenAnzeige.GetComponent<TextMesh>().characterSize = selectedCamera.orthographicSize / 10;
            AnzeigenBackgrounds[0] = GameObject.Find("Background_Links");
            AnzeigenBackgrounds[0].transform.parent = selectedCamera.transform;
            AnzeigenBackgrounds[0].transform.position = LebenAnzeige.transform.position;
            AnzeigenBackgrounds[0].transform.Translate(-2.5F, 0, 1.0F, selectedCamera.transform);
            LevelAnzeige.transform.position = selectedCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2, Screen.height + Screen.height * 0.025f, selectedCamera.nearClipPlane + 0.1F));
            LevelAnzeige.GetComponent<TextMesh>().characterSize = selectedCamera.orthographicSize / 10;
            AnzeigenBackgrounds[1] = GameObject.Find("Background_Mitte");
            AnzeigenBackgrounds[1].transform.parent = selectedCamera.transform;
            AnzeigenBackgrounds[1].transform.position = LevelAnzeige.transform.position;
            AnzeigenBackgrounds[1].transform.Translate(0.0F, 0, 1.0F, selectedCamera.transform);
        }
        // The score list scales with screen width against 854 pixels and is capped at 0.125; a
        // screen 640 pixels wide gives about 0.094.
        float ScoreSize = 0.125f * (Screen.width / 854f);
        if (ScoreSize > 0.125f)
        {
            ScoreSize = 0.125f;
        }
        ScoreAnzeige.transform.localScale = new Vector3(ScoreSize, ScoreSize, ScoreSize);
        // Buttons for the menu state set before the load are built here, before selectedCamera is
        // switched to Camera.main.
        CreateButtons();
        selectedCamera = Camera.main;
        NextKlick = Time.time + NextKlickTime;
        Play();
        #endregion
        #region MainGameTasks
        if (Application.loadedLevel > 1)
        {
            // Two empty objects under the camera root mark the projections of the screen's
            // top-right and bottom-left corners, with y folded into z. They move with the camera
            // and are clamped against MaximalPosition and MinimalPosition.
            CameraMover = transform.root;
            GameObject InCamMaximum = new GameObject();
            InCamMaximum.name = "Referenz Position Max";
            Vector3 Position = selectedCamera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
            InCamMaximum.transform.parent = CameraMover;
            Position = new Vector3(Position.x, 0, Position.z + Position.y);
            InCamMaximum.transform.position = Position;
            PositionsReferenzMax = InCamMaximum.transform;
            GameObject InCamMinimum = new GameObject();
            InCamMinimum.name = "Referenz Position Min";
            Position = selectedCamera.ScreenToWorldPoint(new Vector3(0, 0, 0));
            InCamMinimum.transform.parent = CameraMover;
            Position = new Vector3(Position.x, 0, Position.z + Position.y);
            InCamMinimum.transform.position = Position;
            PositionsReferenzMin = InCamMinimum.transform;        
            // The first clamp pulls a camera that starts outside the bounds back in before play.
            ReCheckCameraPosition();
            if (InfantryWaypointSystems.Length > 0)
            {
                for (int i = 0; i < InfantryWaypointSystems.Length; i++)
                {
                    InfantryWaypointSystems[i].GetComponent<WaypointMaster>().Initialize();
                }
            }
            if (LightTankWaypointSystems.Length > 0)
            {
                for (int i = 0; i < LightTankWaypointSystems.Length; i++)
                {
                    LightTankWaypointSystems[i].GetComponent<WaypointMaster>().Initialize();
                }
            }
            if (TankWaypointSystems.Length > 0)
            {
                for (int i = 0; i < TankWaypointSystems.Length; i++)
                {
                    TankWaypointSystems[i].GetComponent<WaypointMaster>().Initialize();
                }
            }
            if (AirWaypointSystems.Length > 0)
            {
                for (int i = 0; i < AirWaypointSystems.Length; i++)
                {
                    AirWaypointSystems[i].GetComponent<WaypointMaster>().Initialize();
                }
            }
            Destroy(LevelCollider);
            // The first wave therefore arrives 10 seconds after the scene starts.
            NextWave = Time.time + NextWave;
            if (SupportCenter != null)
            {
                Supportrouter = SupportCenter.GetComponent<WaypointMaster>();
            }
            // The marker is used up here, so a later scene starts in campaign mode unless a new
            // marker is made.
            if(GameObject.Find("GameMode"))
            {
                GameMode = 1;
                Destroy(GameObject.Find("GameMode"));
            }
            if (GameMode == 0)
            {
                LevelText.text = "0 / " + MaximalWaves.ToString();
            }
            else
            {
                LevelText.text = "0";
                // Only types that have waypoint systems switch to endless prefabs; a type without
                // paths keeps its campaign array.
                if (InfantryWaypointSystems.Length > 0)
                {
                    UnitTypeInfantry = InfiniteInfantry;
                }
                if (LightTankWaypointSystems.Length > 0)
                {
                    UnitTypeLightTank = InfiniteLightTank;
                }
                if (TankWaypointSystems.Length > 0)
                {
                    UnitTypeTank = InfiniteTank;
                }
                if (AirWaypointSystems.Length > 0)
                {
                    UnitTypeAir = InfiniteAir;
                }
            }
            if (Application.loadedLevel > 7 || GameMode == 1)
            {
                // V1 spawns run on scenes above 7 and in endless mode, the first chance coming
                // V1AddTime seconds after start.
                V1Time = Time.time + V1AddTime;
            }
            // Unlock flags map one to one onto buttons: Stage1Upgrades[i] enables
            // State2Buttons[i], and stages 2 and 3 map onto states 3 and 4 the same way. Those are
            // the states that towers of types 0, 1 and 2 open.
            for (int i = 0; i < ScoreManagement.Stage1Upgrades.Length; i++)
            {
                State2Buttons[i].AllowedToUse = ScoreManagement.Stage1Upgrades[i];
            }
            for (int i = 0; i < ScoreManagement.Stage2Upgrades.Length; i++)
            {
                State3Buttons[i].AllowedToUse = ScoreManagement.Stage2Upgrades[i];
            }
            for (int i = 0; i < ScoreManagement.Stage3Upgrades.Length; i++)
            {
                State4Buttons[i].AllowedToUse = ScoreManagement.Stage3Upgrades[i];
            }
            if (AnzeigenBackgrounds.Length > 0)
            {
                // Captured before the first AnzeigenAnpassung so that later rescaling starts from
                // the original sizes.
                GeldAnzeigeScaling = AnzeigenBackgrounds[2].transform.localScale;
                LebenAnzeigeScaling = AnzeigenBackgrounds[0].transform.localScale;
                LevelAnzeigeScaling = AnzeigenBackgrounds[1].transform.localScale;
                AnzeigenAnpassung();
            }
        }
        #endregion
        ScoreManagement.Load();
        // In the menu scene the setup is loaded, then mission buttons are unlocked: button i + 1
        // follows Levelfreigaben[i], and button 0 stays as set in the inspector.
        if (Application.loadedLevel == 1)
        {
            ScoreManagement.LoadSetup();
            Debug.Log("Setup Initalisiert");
            // With fewer than 12 scenes, the loop stops at the last mission present. With 6
            // scenes, levelCount - 2 is 4, so flags 0 to 2 set buttons 1 to 3 and the loop ends at
            // i = 3.
            if (Application.levelCount < 12)
            {
                for (int i = 0; i < ScoreManagement.Levelfreigaben.Length; i++)
                {
                    if (Application.levelCount-2 == i + 1)
                    {
                        i = ScoreManagement.Levelfreigaben.Length;
                    }
                    else
                    {
                        State9Buttons[i + 1].AllowedToUse = ScoreManagement.Levelfreigaben[i];
                    }
                }
            }
            else
            {
                for (int i = 0; i < ScoreManagement.Levelfreigaben.Length; i++)
                {
                    State9Buttons[i + 1].AllowedToUse = ScoreManagement.Levelfreigaben[i];
                }
            }
            // A "Demoende" marker from the previous scene opens the feature screen once and is
            // destroyed.
            if (GameObject.Find("Demoende"))
            {
                Destroy(GameObject.Find("Demoende"));
                FeatureScreen.renderer.enabled = true;
            }
        }
    }
    /// <summary>
    /// Once NextWave has passed, and only while campaign waves remain or in endless mode, it grows
    /// the wave parameters and fills Wave with WaveMaximum prefabs. It then creates a holder object
    /// for the wave and switches on spawning.
    /// </summary>
    private void WaveTimer()
    {
        if (Time.time > NextWave)
        {
            if ((WaveCounter < MaximalWaves && GameMode == 0) || GameMode == 1)
            {
                GameObject[] LaufArray = new GameObject[0];
                int WhichType;
                // Growth checks use the count of waves already built, so the first wave uses the
                // starting values.
                if (WaveCounter % 3 == 0 && WaveCounter != 0)
                {
                    WaveMaximum = WaveMaximum + 1;
                }

                if (WaveCounter % 5 == 0 && WaveCounter != 0 && MaxUnitType < 4)
                {
                    MaxUnitType = MaxUnitType + 1;
                }
                if (WaveCounter % 19 == 0 && RandomRange < 2 && WaveCounter != 0)
                {
                    RandomRange = RandomRange + 1;
                }
                int CurrentMaxRandomRange = RandomRange;
                // Each slot rerolls a type selector until it names a non-empty array. At least one
                // array reachable under MaxUnitType must be non-empty, or this loop cannot end.
                while (Wave.Count < WaveMaximum)
                {
                    int WhichTypeSelector = -1;
                    while (WhichTypeSelector < 0)
                    {
                        WhichTypeSelector = UnityEngine.Random.Range(0, MaxUnitType + 1);
                        switch (WhichTypeSelector)
                        {
                            case 0:
                                {
                                    if (UnitTypeInfantry.Length == 0)
                                    {
                                        WhichTypeSelector = -1;
                                    }
                                    else
                                    {
                                        LaufArray = UnitTypeInfantry;
                                    }
                                }
                                break;
                            case 1:
                                {
                                    if (UnitTypeLightTank.Length == 0)
                                    {
                                        WhichTypeSelector = -1;
                                    }
                                    else
                                    {
                                        LaufArray = UnitTypeLightTank;
                                    }
                                }
                                break;
                            case 2:
                                {
                                    if (UnitTypeTank.Length == 0)
                                    {
                                        WhichTypeSelector = -1;
                                    }
                                    else
                                    {
                                        LaufArray = UnitTypeTank;
                                    }
                                }
                                break;
                            case 3:
                                {
                                    if (UnitTypeAir.Length == 0)
                                    {
                                        WhichTypeSelector = -1;
                                    }
                                    else
                                    {
                                        LaufArray = UnitTypeAir;
                                    }
                                }
                                break;
                            default:
                                {
                                    WhichTypeSelector = -1;
                                }
                                break;
                        }
                    }
                    // The variant cap shrinks to fit the chosen array and is not restored for
                    // later units of the same wave, so one short array lowers it for the rest of
                    // that wave.
                    while (CurrentMaxRandomRange > LaufArray.Length - 1)
                    {
                        CurrentMaxRandomRange = CurrentMaxRandomRange - 1;
                    }
                    // A cap of 0 always takes the array's first prefab.
                    if (CurrentMaxRandomRange == 0)
                    {
                        Wave.Add(LaufArray[CurrentMaxRandomRange]);
                    }
                    else
                    {
                        // Beyond wave index 28 the roll is raised to at least 1, and beyond 38 to
                        // the last index. With a cap of 2 and three prefabs, a roll of 0 at index
                        // 30 becomes 1, and any roll at index 40 becomes 2, before the final clamp
                        // to the array.
                        WhichType = UnityEngine.Random.Range(0, CurrentMaxRandomRange + 1);
                        if (WaveCounter > 28)
                        {
                            while (WhichType < 1)
                            {
                                WhichType = WhichType + 1;
                            }
                            if(WaveCounter>38)
                            {
                                while (WhichType < LaufArray.Length - 1)
                                {
                                    WhichType = WhichType + 1;
                                }
                            }
                        }
                        while (WhichType > LaufArray.Length - 1)
                        {
                            WhichType = WhichType - 1;
                        }
                        Wave.Add(LaufArray[WhichType]);
                    }
                }
                // The holder is registered directly and tagged, and WaveCounter rises now, before
                // any unit of this wave spawns.
                Waver = new GameObject();
                Waver.name = "feindliche Welle " + WaveCounter;
                WaveHolder = Waver.AddComponent<C_WaveHolder>();
                WaveHolder.WaveNumber = WaveCounter;
                Holders.Add(WaveHolder);
                Waver.tag = "WaveHolder";
                Debug.Log("Neue Welle");
                WaveCounter++;
                SpawnUnits = true;
            }
        }
    }
    /// <summary>
    /// When NextUnit has passed, it spawns the next unit of Wave. It gives the unit a random path
    /// chosen by its type string and places it one unit behind the path's start node, facing the
    /// node's rotation. It then parents the unit to the wave holder, scales its hitpoints by wave,
    /// and either schedules the next spawn or closes the wave.
    /// </summary>
    private void UnitSpawner()
    {
        if (Time.time > NextUnit)
        {
            if (UnitCounter < WaveMaximum)
            {
                GameObject Unit;
                GameObject Lookahead = Wave[UnitCounter];
                NewerEinheitenEigenschaften = Lookahead.GetComponent<C_Unit>();
                // The unit is instantiated at EnemySpawn and then moved to its path's start node
                // below.
                Unit = (GameObject)Instantiate(Wave[UnitCounter], EnemySpawn.transform.position, Quaternion.identity);
                EinheitenEigenschaften = Unit.GetComponent<C_Unit>();
                EinheitMover = Unit.GetComponent<WaypointFollower>();
                if (EinheitenEigenschaften.GetUnitType() == "Tank")
                {
                    EinheitMover.thePath = TankWaypointSystems[UnityEngine.Random.Range(0, TankWaypointSystems.Length)];
                }
                else
                {
                    if (EinheitenEigenschaften.GetUnitType() == "LightTank")
                    {
                        EinheitMover.thePath = LightTankWaypointSystems[UnityEngine.Random.Range(0, LightTankWaypointSystems.Length)];
                    }
                    else
                    {
                        if (EinheitenEigenschaften.GetUnitType() == "Infantry")
                        {
                            EinheitMover.thePath = InfantryWaypointSystems[UnityEngine.Random.Range(0, InfantryWaypointSystems.Length)];
                        }
                        else
                        {
                            if (EinheitenEigenschaften.GetUnitType() == "Air")
                            {
                                EinheitMover.thePath = AirWaypointSystems[UnityEngine.Random.Range(0, AirWaypointSystems.Length)];
                            }
                        }
                    }
                }
                // Placement comes from the chosen path, so each path's WaypointMaster needs a
                // startNode.
                Unit.transform.position = EinheitMover.thePath.GetComponent<WaypointMaster>().startNode.transform.position;
                Unit.transform.rotation = EinheitMover.thePath.GetComponent<WaypointMaster>().startNode.transform.rotation;
                Unit.transform.Translate(Unit.transform.forward * -1.0f, Space.World);
                Unit.transform.parent = Waver.transform;
                // The name uses WaveCounter - 1 because the counter was raised when the wave was
                // built.
                Unit.name = "Welle " + (WaveCounter - 1) + " " + Unit.name;
                WaveHolder.WaveData.Add(EinheitMover);
                if (!EinheitMover.IsInitialized())
                {
                    EinheitenEigenschaften.Initialize();
                    // Hitpoints grow by 1 percent of their current value per wave index: a unit of
                    // wave index 10 gains GetHitpoints() * 0.1 on top.
                    EinheitenEigenschaften.AddHitpoints(EinheitenEigenschaften.GetHitpoints() * ((WaveCounter - 1) * 0.01f));
                    EinheitMover.Initialize();
                }
                // Only the first unit of a wave plays its AudioSource.
                if (UnitCounter == 0)
                {
                    Unit.audio.Play();
                }
                UnitCounter++;
                // The unit is cleared to shoot only after it has been placed on its path.
                EinheitenEigenschaften.FreeToShoot = true;
                if (UnitCounter != WaveMaximum)
                {
                    Lookahead = Wave[UnitCounter];
                    NewerEinheitenEigenschaften = Lookahead.GetComponent<C_Unit>();
                    // The test reduces to whether the next unit is a Tank, which adds 1.5 seconds
                    // to the gap.
                    if (EinheitenEigenschaften.GetUnitType() == "Tank" && NewerEinheitenEigenschaften.GetUnitType() == "Tank" || NewerEinheitenEigenschaften.GetUnitType() == "Tank")
                    {
                        NextUnit = Time.time + NextUnitSpawnTime + 1.5F;
                    }
                    else
                    {
                        NextUnit = Time.time + NextUnitSpawnTime;
                    }
                }
                else
                {
                    if (UnitCounter == WaveMaximum)
                    {
                        // After the last unit, the holder is marked complete and the buffer is
                        // reset, and the next wave is timed TimeBetweenWaves seconds from now.
                        // NextUnit is left in the past, so the next wave's first unit spawns on
                        // its first frame.
                        WaveHolder.CompleteSpawned = true;
                        Wave.Clear();
                        UnitCounter = 0;
                        SpawnUnits = false;
                        NextWave = Time.time + TimeBetweenWaves;
                        Waver = null;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Rewrites each HUD text only when its value has changed: money with " $", lives with "
    /// Lives", and waves as "n / MaximalWaves" in campaign or "n" in endless mode.
    /// </summary>
    private void GeldUpdate()
    {
        if (OldGeld != Geld)
        {
            OldGeld = Geld;
            GeldText.text = (Geld.ToString() + " $");
        }
        if (OldLeben != Leben)
        {
            OldLeben = Leben;
            LebenText.text = (Leben.ToString() + " Lives");
        }
        if (OldLevel != WaveCounter && GameMode == 0)
        {
            OldLevel = WaveCounter;
            LevelText.text = (WaveCounter.ToString() + " / " + MaximalWaves.ToString());
        }
        else
        {
            if (OldLevel != WaveCounter && GameMode == 1)
            {
                OldLevel = WaveCounter;
                LevelText.text = (WaveCounter.ToString());
            }
        }
        // Fading from (0.34, 0, 0) at 0.1 per second, red reaches 1 after 6.6 seconds and green
        // after 10, which ends the fade; red keeps rising above 1 until then.
        if (NichtGenugGeld)
        {
            GeldAnzeige.renderer.material.color = new Color(GeldAnzeige.renderer.material.color.r + (0.1F * Time.deltaTime), GeldAnzeige.renderer.material.color.g + (0.1F * Time.deltaTime), GeldAnzeige.renderer.material.color.b + (0.1F * Time.deltaTime));
            if (GeldAnzeige.renderer.material.color.g >= 1.0F)
            {
                NichtGenugGeld = false;
            }
        }
    }
    /// <summary>
    /// Outside state 5, it counts frames up to MenueDelayFrames, then shows the Pointer and builds
    /// the state's buttons once, parking the counter one past the limit. With MenueDelayFrames 3,
    /// the menu appears on the fourth frame after the selection.
    /// </summary>
    private void Framecounter()
    {
        if (ScreenManagement.GetMenueState() != 5)
        {
            if (MenueDelayFrameCount == MenueDelayFrames)
            {
                Pointer.renderer.enabled = true;
                CreateButtons();
                MenueDelayFrameCount = (byte)(MenueDelayFrames + 1);
            }
            else
            {
                if (MenueDelayFrameCount < MenueDelayFrames)
                {
                    MenueDelayFrameCount++;
                }
            }
        }
    }
    /// <summary>
    /// Called from outside. Once Leben falls below 1, it flips bPause, freezes time and opens name
    /// entry, state 7, with its buttons. It also adds the remaining Geld as points and shows the
    /// game-over image.
    /// </summary>
    public void LifeControl()
    {
        if (Leben < 1)
        {
            bPause = !bPause;
            Pause();
            ScreenManagement.SetMenueState(7);
            CreateButtons();
            ScoreManagement.AddPoints(Geld);
            // Slot 0 now holds the game-over texture, so SetScreen shows it too on the next load
            // from this scene.
            LoadingTextures[0] = GameOverScreen;
            LoadingScreen.guiTexture.texture = LoadingTextures[0];
            LoadingScreen.guiTexture.pixelInset = new Rect(-(Screen.width * 0.5F), -(Screen.width * 0.5F), Screen.width, Screen.width);
            LoadingScreen.guiTexture.enabled = true;
            Debug.Log("Spiel Verloren");
        }
    }
    /// <summary>
    /// Below 6 lives, the text's red channel ping-pongs between 0 and 0.34, rising for 0.68 seconds
    /// and falling for 0.68. It is driven by Time.time, so it halts while time is frozen.
    /// </summary>
    private void LifeColorChanger()
    {
        if (Leben < 6)
        {
            LebenColorchanger = Mathf.PingPong(Time.time * 0.5f, 0.34f);
            LebenAnzeige.renderer.material.color = new Color(LebenColorchanger, 0, 0);
        }
    }
    /// <summary>
    /// Acts only in campaign mode, when WaveNumber is the last index, for example 19 with
    /// MaximalWaves 20. With lives left it shows the won image, adds Leben * 2 points, grants
    /// upgrade flags, unlocks the next mission by scene and saves. Without lives it shows the
    /// game-over image. Either way it ends in state 7 with no buttons shown.
    /// </summary>
    public void NextLevel(int WaveNumber)
    {
        if (GameMode == 0 && WaveNumber + 1 == MaximalWaves)
        {
            if (Leben > 0)
            {
                LoadingTextures[0] = GameWonScreen;
                LoadingScreen.guiTexture.texture = LoadingTextures[0];
                LoadingScreen.guiTexture.pixelInset = new Rect(-(Screen.width * 0.5F), -(Screen.width * 0.5F), Screen.width, Screen.width);
                LoadingScreen.guiTexture.enabled = true;
                Debug.Log("Spiel Gewonnen");
                ScoreManagement.AddPoints(Leben * 2);
                // Scenes 2 to 4 top Stage1Upgrades up toward 1, 2 and 3 set flags; scenes 5 to 7
                // do the same for Stage2, and 8 to 10 for Stage3. Scene N unlocks Levelfreigaben[N
                // - 2].
                switch (Application.loadedLevel)
                {
                    case 2:
                        {
                            AktivUpgrades = 0;
                            foreach (bool Upgrades in ScoreManagement.Stage1Upgrades)
                            {
                                if (Upgrades)
                                {
                                    AktivUpgrades++;
                                }
                            }
                            // The break leaves the loop after the first new flag, so a win adds at
                            // most one upgrade: at scene 3 with no flags set, one is set and the
                            // target of 2 is not reached. Each array needs at least as many
                            // entries as its target, otherwise a loop whose flags are all set
                            // cannot end.
                            while (AktivUpgrades < 1)
                            {
                                int RandomSelector = UnityEngine.Random.Range(0, ScoreManagement.Stage1Upgrades.Length);
                                while (RandomSelector > ScoreManagement.Stage1Upgrades.Length - 1)
                                {
                                    RandomSelector = RandomSelector - 1;
                                }
                                if (!ScoreManagement.Stage1Upgrades[RandomSelector])
                                {
                                    ScoreManagement.Stage1Upgrades[RandomSelector] = true;
                                    AktivUpgrades++;
                                    break;
                                }
                            }
                            ScoreManagement.Levelfreigaben[0] = true;
                        }
                        break;
                    case 3:
                        {
                            AktivUpgrades = 0;
                            foreach (bool Upgrades in ScoreManagement.Stage1Upgrades)
                            {
                                if (Upgrades)
                                {
                                    AktivUpgrades++;
                                }
                            }
                            while (AktivUpgrades < 2)
                            {
                                int RandomSelector = UnityEngine.Random.Range(0, ScoreManagement.Stage1Upgrades.Length);
                                while (RandomSelector > ScoreManagement.Stage1Upgrades.Length - 1)
                                {
                                    RandomSelector = RandomSelector - 1;
                                }
                                if (!ScoreManagement.Stage1Upgrades[RandomSelector])
                                {
                                    ScoreManagement.Stage1Upgrades[RandomSelector] = true;
                                    AktivUpgrades++;
                                    break;
                                }
                            }
                            ScoreManagement.Levelfreigaben[1] = true;
                        }
                        break;
                    case 4:
                        {
                            AktivUpgrades = 0;
                            foreach (bool Upgrades in ScoreManagement.Stage1Upgrades)
                            {
                                if (Upgrades)
                                {
                                    AktivUpgrades++;
                                }
                            }
                            while (AktivUpgrades < 3)
                            {
                                int RandomSelector = UnityEngine.Random.Range(0, ScoreManagement.Stage1Upgrades.Length);
                                while (RandomSelector > ScoreManagement.Stage1Upgrades.Length - 1)
                                {
                                    RandomSelector = RandomSelector - 1;
                                }
                                if (!ScoreManagement.Stage1Upgrades[RandomSelector])
                                {
                                    ScoreManagement.Stage1Upgrades[RandomSelector] = true;
                                    AktivUpgrades++;
                                    break;
                                }
                            }
                            ScoreManagement.Levelfreigaben[2] = true;
                        }
                        break;
                    case 5:
                        {
                            AktivUpgrades = 0;
                            foreach (bool Upgrades in ScoreManagement.Stage2Upgrades)
                            {
                                if (Upgrades)
                                {
                                    AktivUpgrades++;
                                }
                            }
                            while (AktivUpgrades < 1)
                            {
                                int RandomSelector = UnityEngine.Random.Range(0, ScoreManagement.Stage2Upgrades.Length);
                                while (RandomSelector > ScoreManagement.Stage2Upgrades.Length - 1)
                                {
                                    RandomSelector = RandomSelector - 1;
                                }
                                if (!ScoreManagement.Stage2Upgrades[RandomSelector])
                                {
                                    ScoreManagement.Stage2Upgrades[RandomSelector] = true;
                                    AktivUpgrades++;
                                    break;
                                }
                            }
                            ScoreManagement.Levelfreigaben[3] = true;
                        }
                        break;
                    case 6:
                        {
                            AktivUpgrades = 0;
                            foreach (bool Upgrades in ScoreManagement.Stage2Upgrades)
                            {
                                if (Upgrades)
                                {
                                    AktivUpgrades++;
                                }
                            }
                            while (AktivUpgrades < 2)
                            {
                                int RandomSelector = UnityEngine.Random.Range(0, ScoreManagement.Stage2Upgrades.Length);
                                while (RandomSelector > ScoreManagement.Stage2Upgrades.Length - 1)
                                {
                                    RandomSelector = RandomSelector - 1;
                                }
                                if (!ScoreManagement.Stage2Upgrades[RandomSelector])
                                {
                                    ScoreManagement.Stage2Upgrades[RandomSelector] = true;
                                    AktivUpgrades++;
                                    break;
                                }
                            }
                            ScoreManagement.Levelfreigaben[4] = true;
                        }
                        break;
                    case 7:
                        {
                            AktivUpgrades = 0;
                            foreach (bool Upgrades in ScoreManagement.Stage2Upgrades)
                            {
                                if (Upgrades)
                                {
                                    AktivUpgrades++;
                                }
                            }
                            while (AktivUpgrades < 3)
                            {
                                int RandomSelector = UnityEngine.Random.Range(0, ScoreManagement.Stage2Upgrades.Length);
                                while (RandomSelector > ScoreManagement.Stage2Upgrades.Length - 1)
                                {
                                    RandomSelector = RandomSelector - 1;
                                }
                                if (!ScoreManagement.Stage2Upgrades[RandomSelector])
                                {
                                    ScoreManagement.Stage2Upgrades[RandomSelector] = true;
                                    AktivUpgrades++;
                                    break;
                                }
                            }
                            ScoreManagement.Levelfreigaben[5] = true;
                        }
                        break;
                    case 8:
                        {
                            AktivUpgrades = 0;
                            foreach (bool Upgrades in ScoreManagement.Stage3Upgrades)
                            {
                                if (Upgrades)
                                {
                                    AktivUpgrades++;
                                }
                            }
                            while (AktivUpgrades < 1)
                            {
                                int RandomSelector = UnityEngine.Random.Range(0, ScoreManagement.Stage3Upgrades.Length);
                                while (RandomSelector > ScoreManagement.Stage3Upgrades.Length - 1)
                                {
                                    RandomSelector = RandomSelector - 1;
                                }
                                if (!ScoreManagement.Stage3Upgrades[RandomSelector])
                                {
                                    ScoreManagement.Stage3Upgrades[RandomSelector] = true;
                                    AktivUpgrades++;
                                    break;
                                }
                            }
                            ScoreManagement.Levelfreigaben[6] = true;
                        }
                        break;
                    case 9:
                        {
                            AktivUpgrades = 0;
                            foreach (bool Upgrades in ScoreManagement.Stage3Upgrades)
                            {
                                if (Upgrades)
                                {
                                    AktivUpgrades++;
                                }
                            }
                            while (AktivUpgrades < 2)
                            {
                                int RandomSelector = UnityEngine.Random.Range(0, ScoreManagement.Stage3Upgrades.Length);
                                while (RandomSelector > ScoreManagement.Stage3Upgrades.Length - 1)
                                {
                                    RandomSelector = RandomSelector - 1;
                                }
                                if (!ScoreManagement.Stage3Upgrades[RandomSelector])
                                {
                                    ScoreManagement.Stage3Upgrades[RandomSelector] = true;
                                    AktivUpgrades++;
                                    break;
                                }
                            }
                            ScoreManagement.Levelfreigaben[7] = true;
                        }
                        break;
                    case 10:
                        {
                            AktivUpgrades = 0;
                            foreach (bool Upgrades in ScoreManagement.Stage3Upgrades)
                            {
                                if (Upgrades)
                                {
                                    AktivUpgrades++;
                                }
                            }
                            while (AktivUpgrades < 3)
                            {
                                int RandomSelector = UnityEngine.Random.Range(0, ScoreManagement.Stage3Upgrades.Length);
                                while (RandomSelector > ScoreManagement.Stage3Upgrades.Length - 1)
                                {
                                    RandomSelector = RandomSelector - 1;
                                }
                                if (!ScoreManagement.Stage3Upgrades[RandomSelector])
                                {
                                    ScoreManagement.Stage3Upgrades[RandomSelector] = true;
                                    AktivUpgrades++;
                                    break;
                                }
                            }
                            ScoreManagement.Levelfreigaben[8] = true;
                        }
                        break;
                    // Scene 11 grants no upgrade and only unlocks Levelfreigaben[9].
                    case 11:
                        {
                            ScoreManagement.Levelfreigaben[9] = true;
                        }
                        break;
                }
                // Flags changed above are handed to SaveSetup right away, before the name prompt.
                ScoreManagement.SaveSetup();
            }
            else
            {
                if (Leben < 1)
                {
                    LoadingTextures[0] = GameOverScreen;
                    LoadingScreen.guiTexture.texture = LoadingTextures[0];
                    LoadingScreen.guiTexture.pixelInset = new Rect(-(Screen.width * 0.5F), -(Screen.width * 0.5F), Screen.width, Screen.width);
                    LoadingScreen.guiTexture.enabled = true;
                }
            }
            // Entering state 7 makes Update open the name keyboard and stops LateUpdate from
            // driving units and towers.
            ScreenManagement.SetMenueState(7);
            DestroyButtons();
        }
    }
    /// <summary>
    /// The name is set before the entry is added, and the score is saved before Reset clears the
    /// running total.
    /// </summary>
    public void FinishScoreEintrag()
    {
        #region ScoreHandling
        ScoreManagement.SetName(m_sTextEingabe);
        ScoreManagement.AddScoreEintrag();
        ScoreManagement.Save();
        ScoreManagement.Reset();
        #endregion
    }
    #endregion
    #region Unity Designed
    /// <summary>
    /// On level scenes it builds or spawns a wave, then handles the camera, HUD, delayed menu, V1
    /// timing, name entry in state 7 and pausing. In the menu scene it only scrolls a visible score
    /// list. Selection runs last in every scene, after this frame's state changes.
    /// </summary>
    private void Update()
    {
        if (Application.loadedLevel > 1)
        {
            if (!SpawnUnits)
            {
                WaveTimer();
            }
            else
            {
                UnitSpawner();
            }
            CameraMovement();
            GeldUpdate();
            LifeColorChanger();
            Framecounter();
            if (Application.loadedLevel > 7 || GameMode == 1)
            {
                V1Start();
            }
            if (ScreenManagement.GetMenueState() == 7)
            {
                // Name entry is polled only while the menu state is 7.
                KeyboardInput();
            }
            GamePauseManager();
        }
        else
        {
            if (Application.loadedLevel == 1)
            {
                // In the menu scene, scrolling runs only while the score list is shown.
                if (ScoreAnzeige.renderer.enabled)
                {
                    ScoreMovement();
                }
            }
        }
        Selection();
    }
    /// <summary>
    /// Outside name entry, it drives wave holders, towers, carriers and, where V1 spawns are
    /// active, V1 objects. In state 7 none of these are driven, even though time may still run.
    /// </summary>
    private void LateUpdate()
    {
        if (Application.loadedLevel > 1 && ScreenManagement.GetMenueState() != 7)
        {
            // Holders run before towers, so towers in this frame work with unit positions already
            // updated.
            ManageHolders();
            ManageTowers();
            ManageSupporters();
            if (Application.loadedLevel > 7 || GameMode == 1)
            {
                ManageV1();
            }
        }
    }
    /// <summary>
    /// Opens a name-phone-pad keyboard whose prompt shows the current points and copies its text
    /// into m_sTextEingabe each frame. Once the keyboard reports done, it saves the score and loads
    /// the menu scene.
    /// </summary>
    private void KeyboardInput()
    {
        if (Keyboard == null)
        {
            // The initial text is the name typed so far, so a re-created keyboard starts from it.
            Keyboard = new TouchScreenKeyboard(m_sTextEingabe, TouchScreenKeyboardType.NamePhonePad, false, false, false, false, "Playername for your Hiscore " + ScoreManagement.GetPoints());
        }
        m_sTextEingabe = Keyboard.text;
        if (Keyboard.done == true)
        {
            FinishScoreEintrag();
            // With fewer than 12 scenes, a surviving player leaving a scene above 3 returns to the
            // menu in state 11 with a "Demoende" marker, which the menu's Init uses to show the
            // feature screen. All other cases return in state 0.
            if (Application.levelCount < 12)
            {
                if (Application.loadedLevel > 3 && Leben > 0)
                {
                    LoadLevelWithScreen(1, 11);
                    GameObject Demoende = new GameObject();
                    Demoende.name = "Demoende";
                    DontDestroyOnLoad(Demoende);
                }
                else
                {
                    LoadLevelWithScreen(1, 0);
                }
            }
            else
            {
                LoadLevelWithScreen(1, 0);
            }
        }
    }
    /// <summary>
    /// Every V1AddTime seconds it rolls 0 to 99 and spawns on an even roll, 50 of the 100 values.
    /// The V1 prefab appears 10 units above a random launch position, gets this component and a
    /// target, is tracked for ManageV1, and triggers V1Alert on this object's AudioSource.
    /// </summary>
    public void V1Start()
    {
        if (Time.time > V1Time)
        {
            int ChanceForV1 = UnityEngine.Random.Range(0, 100);
            if (ChanceForV1 % 2 == 0)
            {
                Debug.Log("--- V1 ---");
                Transform Position = V1LaunchPositions[UnityEngine.Random.Range(0, V1LaunchPositions.Length)];
                // Only the height is offset; the launch position's x and z are kept, and rotation
                // starts as identity.
                GameObject NewV1 = (GameObject)Instantiate(V1, new Vector3(Position.position.x, Position.position.y + 10, Position.position.z), Quaternion.identity);
                NewV1.GetComponent<V1Attribute>().Mainframe = this;
                NewV1.GetComponent<V1Attribute>().SetTarget();
                ActivV1.Add(NewV1.GetComponent<V1Attribute>());
                // The alert replaces whatever clip this object's AudioSource held.
                this.audio.clip = V1Alert;
                this.audio.Play();
            }
            // The timer restarts whether or not the roll succeeded, so chances stay V1AddTime
            // seconds apart.
            V1Time = Time.time + V1AddTime;
        }
    }
    #endregion
}
