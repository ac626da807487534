// The host's scene builder: Unity would load these scenes from the editor's scene files. Level 1 is
// the menu, levels 2 to 12 are the eleven missions on one small layout. Objects stand for the art.
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Scenes creates each level's objects directly in code when Host asks for a level number, and
/// fills C_Mainframe's fields with them.
/// </summary>
public static class Scenes
{
    public const int LevelCount = 13;

    /// <summary>
    /// ObstacleLayer is what the routers ignore through LayerToIgnore. TowerLayer joins the default
    /// layer 0 in the mainframe's LayerToUse.
    /// </summary>
    const int ObstacleLayer = 8;
    const int EnemyLayer = 9;
    const int RangeLayer = 10;
    const int TowerLayer = 11;
    const int SupportLayer = 12;
    /// <summary>
    /// Every mission object is placed at this height; the ground plate lies one unit below it.
    /// </summary>
    const float Ground = -40;

    /// <summary>
    /// This is a cache of button prefabs by function name. Buttons with the same function within
    /// one scene, such as the several "Back" buttons, share one prefab.
    /// </summary>
    static Dictionary<string, GameObject> buttonPrefabs;

    public static void Build(int level)
    {
        // The cache is emptied on every build, so each scene creates its own prefabs instead of
        // reusing objects from the last scene.
        buttonPrefabs = new Dictionary<string, GameObject>();
        if (level == 1)
        {
            BuildMenu();
        }
        else
        {
            BuildMission();
        }
    }

    static GameObject Make(string name, Vector3 position, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.position = position;
        return go;
    }

    static GameObject Shown(string name, Vector3 position, Transform parent = null)
    {
        GameObject go = Make(name, position, parent);
        // The MeshRenderer is what makes ScreenText list the object while it is enabled.
        go.AddComponent<MeshRenderer>();
        return go;
    }

    static GameObject Hidden(string name, Vector3 position, Transform parent = null)
    {
        GameObject go = Shown(name, position, parent);
        // A hidden object exists with a disabled renderer and is left out of ScreenText until its
        // renderer is enabled.
        go.renderer.enabled = false;
        return go;
    }

    static GameObject Prefab(GameObject go)
    {
        // Marking goes through Host. The object is returned so the call can wrap a construction
        // inline.
        Host.MarkPrefab(go);
        return go;
    }

    static GameObject Text(string name, Vector3 position, Transform parent, bool shown)
    {
        GameObject go = shown ? Shown(name, position, parent) : Hidden(name, position, parent);
        go.AddComponent<TextMesh>();
        return go;
    }

    static Texture2D Texture(string name)
    {
        // Only the name of this 1x1 texture matters; Overlay prints it when the texture is shown.
        Texture2D texture = new Texture2D(1, 1);
        texture.name = name;
        return texture;
    }

    static Camera MakeCamera(Transform parent, Vector3 eulerAngles)
    {
        GameObject go = Make("Main Camera", Vector3.zero, parent);
        go.tag = "MainCamera";
        go.transform.localEulerAngles = eulerAngles;
        Camera camera = go.AddComponent<Camera>();
        camera.orthographic = true;
        // In an orthographic view the size is half the visible height: 52 world units from bottom
        // to top. Objects beyond 100 units in front are cut off.
        camera.orthographicSize = 26;
        camera.farClipPlane = 100;
        return camera;
    }

    // A button is a mesh with a collider; its prefab is named after what it does.
    static C_MeshButton Button(string function, float x, float y = 0, bool screenAdaption = true)
    {
        GameObject prefab;
        // The prefab is created only on the first use of a function name in this scene. Later
        // buttons reuse it along with its collider and C_ButtonAttribute.
        if (!buttonPrefabs.TryGetValue(function, out prefab))
        {
            prefab = Shown(function, Vector3.zero);
            prefab.tag = "Button";
            prefab.AddComponent<BoxCollider>().size = new Vector3(7, 2.2f, 0.2f);
            prefab.AddComponent<C_ButtonAttribute>();
            buttonPrefabs[function] = Prefab(prefab);
        }
        C_MeshButton button = new C_MeshButton();
        button.AllowedToUse = true;
        button.ButtonFunktion = function;
        button.Button = prefab;
        button.ScreenAdaption = screenAdaption;
        button.ButtonPosition = new Vector2(x, y);
        return button;
    }

    static C_Mainframe MakeMainframe(Camera camera)
    {
        // WaypointFollower.Initialize finds this object with GameObject.Find("Mainframe"), so the
        // name must stay. As a child of the camera with identity local rotation, it moves and
        // turns with the camera.
        GameObject go = Make("Mainframe", camera.transform.position, camera.transform);
        go.transform.localRotation = Quaternion.identity;
        go.AddComponent<AudioSource>();
        C_Mainframe mainframe = go.AddComponent<C_Mainframe>();
        mainframe.selectedCamera = camera;
        // The mask has bit 0 (default layer) and bit 11 (towers) set.
        mainframe.LayerToUse = (1 << 0) | (1 << TowerLayer);
        mainframe.LockedButtonPrefab = Prefab(Shown("Schloss", Vector3.zero));
        mainframe.Pointer = Hidden("Zeiger", Vector3.zero);
        mainframe.LoadingScreen = Make("Ladebildschirm", Vector3.zero);
        // The GUITexture starts disabled, so Overlay skips it until it is enabled with a texture.
        mainframe.LoadingScreen.AddComponent<GUITexture>().enabled = false;
        mainframe.MoveSpeed = 1;
        // Every state gets an empty array here and the scene builders replace only the ones they
        // use. State 7's OK button is set for both scene kinds.
        mainframe.AnzeigenBackgrounds = new GameObject[0];
        mainframe.State0Buttons = new C_MeshButton[0];
        mainframe.State9Buttons = new C_MeshButton[0];
        mainframe.State10Buttons = new C_MeshButton[0];
        mainframe.State11Buttons = new C_MeshButton[0];
        mainframe.State12Buttons = new C_MeshButton[0];
        mainframe.State7Buttons = new C_MeshButton[] { Button("OK", 50, 20, false) };
        return mainframe;
    }

    static void BuildMenu()
    {
        Camera camera = MakeCamera(null, Vector3.zero);
        C_Mainframe mainframe = MakeMainframe(camera);
        Transform cameraTransform = camera.transform;
        // The HUD texts exist on the menu too, but hidden, so ScreenText does not list them there.
        Text("GeldAnzeige", new Vector3(30, 20, 10), null, false);
        Text("LebenAnzeige", new Vector3(-30, 20, 10), null, false);
        Text("LevelAnzeige", new Vector3(0, 20, 10), null, false);
        Text("Score", new Vector3(0, 20, 10), null, false);

        mainframe.TitelScreen = Shown("Titelbild", new Vector3(0, 14, 50));
        mainframe.HelpScreen = Hidden("Hilfe", new Vector3(-10, 0, 40));
        mainframe.FeatureScreen = Hidden("Features", new Vector3(-10, 0, 40));
        mainframe.InfoScreen = Hidden("Info", new Vector3(-10, 0, 40));
        // There are eleven loading textures, one per mission, named "Mission 1" to "Mission 11".
        mainframe.LoadingTextures = new Texture2D[11];
        for (int i = 0; i < 11; i++)
        {
            mainframe.LoadingTextures[i] = Texture("Ladebild Mission " + (i + 1));
        }

        mainframe.State0Buttons = new C_MeshButton[]
        {
            Button("New Game", 20), Button("Score", 20), Button("Help", 20), Button("Features", 20),
            Button("Info", 50), Button("Facebook", 50), Button("GooglePlus", 50), Button("Vollversion", 50),
            Button("Quit Game", 80)
        };
        List<C_MeshButton> missions = new List<C_MeshButton>();
        for (int i = 0; i < 11; i++)
        {
            // Integer division puts three missions per column: missions 1–3 at x 10, 4–6 at 30,
            // 7–9 at 50, 10–11 at 70, beside "Random Map" at 70 and "Back" at 90.
            missions.Add(Button("Mission " + (i + 1), 10 + 20 * (i / 3)));
        }
        missions.Add(Button("Random Map", 70));
        missions.Add(Button("Back", 90));
        mainframe.State9Buttons = missions.ToArray();
        mainframe.State10Buttons = new C_MeshButton[] { Button("Back", 90) };
        mainframe.State11Buttons = new C_MeshButton[] { Button("Back", 90) };
        mainframe.State12Buttons = new C_MeshButton[] { Button("Main Menue", 90) };

        GameObject background = Shown("Hintergrund", Vector3.zero);
        background.AddComponent<BackgroundAnpassung>().SelectedCamera = camera;

        MenueAnimationManager tanks = Make("Menuepanzer", Vector3.zero).AddComponent<MenueAnimationManager>();
        // Three tanks stand at x -30, 0 and 30 in front of the camera. Each has a
        // SkinnedMeshRenderer and an Animation.
        tanks.MaxTime = 4;
        for (int i = 0; i < 3; i++)
        {
            GameObject tank = Make("Panzer " + (i + 1), new Vector3(-30 + 30 * i, -16, 60));
            tank.AddComponent<SkinnedMeshRenderer>();
            tank.AddComponent<Animation>();
            tanks.Tanks.Add(tank);
        }
    }

    static void BuildMission()
    {
        Transform root = Make("Kamerasystem", Vector3.zero).transform;
        // Rotating 90 degrees about x turns the camera to look straight down onto the ground
        // plane.
        Camera camera = MakeCamera(root, new Vector3(90, 0, 0));
        C_Mainframe mainframe = MakeMainframe(camera);
        // The mission HUD texts are children of the camera, so they follow it as it moves. Score
        // stays hidden.
        Text("GeldAnzeige", Vector3.zero, camera.transform, true);
        Text("LebenAnzeige", Vector3.zero, camera.transform, true);
        Text("LevelAnzeige", Vector3.zero, camera.transform, true);
        Text("Score", Vector3.zero, camera.transform, false);
        mainframe.AnzeigenBackgrounds = new GameObject[]
        {
            Shown("Background_Links", Vector3.zero, root),
            Shown("Background_Mitte", Vector3.zero, root),
            Shown("Background_Rechts", Vector3.zero, root)
        };
        // The camera limits form a box from x -60 to 60 and z -40 to 40 at ground height.
        mainframe.MaximalPosition = Make("Grenze Max", new Vector3(60, Ground, 40)).transform;
        mainframe.MinimalPosition = Make("Grenze Min", new Vector3(-60, Ground, -40)).transform;
        mainframe.MoveRange = 5;
        mainframe.MenueDelayFrames = 5;
        mainframe.MaximalWaves = 6;
        mainframe.TimeBetweenWaves = 8;
        mainframe.NextUnitSpawnTime = 1.5f;
        mainframe.LoadingTextures = new Texture2D[] { Texture("Ladebild") };
        mainframe.GameOverScreen = Texture("Verloren");
        mainframe.GameWonScreen = Texture("Gewonnen");

        mainframe.State1Buttons = new C_MeshButton[] { Button("Tower 1", 90), Button("Tower 2", 90), Button("Tower 3", 90), Button("Back", 90) };
        mainframe.State2Buttons = UpgradeMenu();
        mainframe.State3Buttons = UpgradeMenu();
        mainframe.State4Buttons = UpgradeMenu();
        mainframe.State6Buttons = new C_MeshButton[] { Button("Back", 50), Button("Restart", 50), Button("Main Menue", 50) };
        mainframe.State8Buttons = new C_MeshButton[] { Button("Sell", 90), Button("Reload", 90), Button("Back", 90) };

        Shown("Boden", new Vector3(0, Ground - 1, 0));
        // The obstacle that the ground routes go around; it is only needed while they are computed.
        mainframe.LevelCollider = Obstacle("Levelkollider", new Vector3(0, Ground, -5), new Vector3(8, 6, 30));
        Shown("Felsen", new Vector3(0, Ground, -5));
        // The level collider spans x -4 to 4 and z -20 to 10. These four points at x ±7, z 14 and
        // -24 lie just outside its corners, which lets a route pass around it.
        foreach (Vector3 corner in new Vector3[] { new Vector3(-7, 0, 14), new Vector3(7, 0, 14), new Vector3(-7, 0, -24), new Vector3(7, 0, -24) })
        {
            // The tag matches the WaypointSystemTag of the three ground routes.
            Make("Wegpunkt", corner + new Vector3(0, Ground, 0)).tag = "Wegpunkt";
        }
        // The spawn point sits at x -55, where every route's start node also lies.
        mainframe.EnemySpawn = Make("Gegnerspawn", new Vector3(-55, Ground, 0));
        mainframe.InfantryWaypointSystems = new GameObject[] { Route("Route Infanterie", "Wegpunkt", Ground) };
        mainframe.LightTankWaypointSystems = new GameObject[] { Route("Route Spaehpanzer", "Wegpunkt", Ground) };
        mainframe.TankWaypointSystems = new GameObject[] { Route("Route Panzer", "Wegpunkt", Ground) };
        // Air units use their own tag and fly 10 units above the ground.
        mainframe.AirWaypointSystems = new GameObject[] { Route("Route Luft", "Luftweg", Ground + 10) };

        Vector3[] tiles = { new Vector3(-30, 0, 2), new Vector3(0, 0, 22), new Vector3(30, 0, 2), new Vector3(-40, 0, 15), new Vector3(-20, 0, -10), new Vector3(20, 0, -10) };
        for (int i = 0; i < tiles.Length; i++)
        {
            GameObject tile = Shown("Bauplatz " + (i + 1), tiles[i] + new Vector3(0, Ground, 0));
            tile.tag = "TowerSpace";
            tile.AddComponent<BoxCollider>().size = new Vector3(8, 1, 8);
            C_TowerSpace space = tile.AddComponent<C_TowerSpace>();
            space.PossiblePositions = new Transform[3];
            for (int p = 0; p < 3; p++)
            {
                // ((p + 1) % 3 - 1) gives 0, 1 and -1 for p = 0, 1 and 2. The three build
                // positions lie at x offsets 0, +2.5 and -2.5, raised 0.5 above the tile.
                space.PossiblePositions[p] = Make("Bauposition " + p, tile.transform.position + new Vector3(2.5f * ((p + 1) % 3 - 1), 0.5f, 0), tile.transform).transform;
            }
        }

        // The arguments are type, name, price, range, turn speed, fire rate, ammo, best-against
        // type and damage against Infantry, LightTank, Tank and Air.
        mainframe.Towers = new GameObject[]
        {
            Tower(0, "MG-Stellung", 50, 4, 20, 0.3f, 60, "Infantry", new int[] { 10, 5, 2, 0 }),
            Tower(1, "Pak-Stellung", 75, 5, 180, 1.0f, 20, "Tank", new int[] { 3, 15, 20, 0 }),
            Tower(2, "Flak-Stellung", 90, 6, 180, 0.5f, 30, "Air", new int[] { 0, 0, 0, 20 })
        };

        // The unit arguments are hitpoints, speed, damage to the player and reward.
        mainframe.UnitTypeInfantry = new GameObject[] { Unit("Infanterie", "Infantry", 30, 4, 2, 10) };
        mainframe.UnitTypeLightTank = new GameObject[] { Unit("Spaehpanzer", "LightTank", 60, 5, 3, 15) };
        mainframe.UnitTypeTank = new GameObject[] { Unit("Panzer", "Tank", 120, 3, 4, 25) };
        mainframe.UnitTypeAir = new GameObject[] { Unit("Flugzeug", "Air", 40, 6, 3, 20) };
        // Each endless list reuses the base prefab and adds one stronger variant.
        mainframe.InfiniteInfantry = new GameObject[] { mainframe.UnitTypeInfantry[0], Unit("Sturmtruppe", "Infantry", 45, 4.5f, 2, 12) };
        mainframe.InfiniteLightTank = new GameObject[] { mainframe.UnitTypeLightTank[0], Unit("Radpanzer", "LightTank", 80, 5.5f, 3, 18) };
        mainframe.InfiniteTank = new GameObject[] { mainframe.UnitTypeTank[0], Unit("Schwerer Panzer", "Tank", 180, 2.5f, 5, 30) };
        mainframe.InfiniteAir = new GameObject[] { mainframe.UnitTypeAir[0], Unit("Bomber", "Air", 70, 5, 4, 25) };

        // The support centre's route goes around its store house to the tower being reloaded.
        GameObject centre = Shown("Versorgungszentrum", new Vector3(0, Ground, -36));
        WaypointMaster router = centre.AddComponent<WaypointMaster>();
        router.WaypointSystemTag = "Support";
        // The route starts at the centre. No end node is set here.
        router.startNode = centre;
        router.LayerToIgnore = 1 << ObstacleLayer;
        mainframe.SupportCenter = centre;
        // The store spans x -15 to 15 and z -29.5 to -26.5. The four "Support" points at x ±17, z
        // -31 and -25 lie just outside its corners.
        GameObject store = Obstacle("Lager", new Vector3(0, Ground, -28), new Vector3(30, 6, 3));
        // Unlike the level collider, the store also gets a renderer, so it is shown.
        store.AddComponent<MeshRenderer>();
        foreach (Vector3 corner in new Vector3[] { new Vector3(-17, 0, -31), new Vector3(17, 0, -31), new Vector3(-17, 0, -25), new Vector3(17, 0, -25) })
        {
            Make("Versorgungsweg", corner + new Vector3(0, Ground, 0), store.transform).tag = "Support";
        }
        // The light carrier moves at 10 units a second and the heavy one at 7.
        mainframe.SupportCarrierLight = Carrier("Versorger leicht", 10);
        mainframe.SupportCarrierHeavy = Carrier("Versorger schwer", 7);
        GameObject smoke = Make("Nachladerauch", Vector3.zero);
        ParticleEmitter smokeEmitter = smoke.AddComponent<ParticleEmitter>();
        smokeEmitter.emit = true;
        // WaypointFollower uses maxEnergy as the time the smoke lingers after emit is turned off,
        // here 2 seconds.
        smokeEmitter.maxEnergy = 2;
        mainframe.ReloadingSmoke = Prefab(smoke);

        GameObject v1 = Shown("V1", Vector3.zero);
        // V1Attribute.Move moves the missile fSpeed times deltaTime per frame, so 15 units a
        // second.
        v1.AddComponent<V1Attribute>().fSpeed = 15;
        mainframe.V1 = Prefab(v1);
        // The missiles launch from the two far corners of the camera box.
        mainframe.V1LaunchPositions = new Transform[] { Make("Abschuss West", new Vector3(-60, Ground, 40)).transform, Make("Abschuss Ost", new Vector3(60, Ground, 40)).transform };
        mainframe.V1Alert = new AudioClip();
        mainframe.V1Alert.name = "Fliegeralarm";
    }

    static C_MeshButton[] UpgradeMenu()
    {
        // A new array is made on each call, so every upgrade state has its own button objects
        // while sharing prefabs through the cache.
        return new C_MeshButton[] { Button("Upgrade 1", 75), Button("Upgrade 2", 75), Button("Upgrade 3", 75), Button("Sell", 75), Button("Reload", 90), Button("Back", 90) };
    }

    static GameObject Obstacle(string name, Vector3 position, Vector3 size)
    {
        // An obstacle has a collider on the obstacle layer and no renderer, so it is never listed.
        GameObject go = Make(name, position);
        go.layer = ObstacleLayer;
        go.AddComponent<BoxCollider>().size = size;
        return go;
    }

    static GameObject Route(string name, string tag, float height)
    {
        GameObject system = Make(name, Vector3.zero);
        WaypointMaster master = system.AddComponent<WaypointMaster>();
        master.WaypointSystemTag = tag;
        master.LayerToIgnore = 1 << ObstacleLayer;
        // Start and end nodes sit at x -55 and 55 at the given height. The start node is turned to
        // face the end.
        master.startNode = Make("Start", new Vector3(-55, height, 0), system.transform);
        master.endNode = Make("Ziel", new Vector3(55, height, 0), system.transform);
        master.startNode.transform.LookAt(master.endNode.transform.position);
        return system;
    }

    static GameObject Unit(string name, string type, float hitpoints, float speed, int damage, int reward)
    {
        GameObject unit = Make(name, Vector3.zero);
        unit.tag = "Enemy";
        unit.layer = EnemyLayer;
        // The same reward is used as both prize money and points.
        C_Unit attributes = unit.AddComponent<C_Unit>();
        attributes.Unittype = type;
        attributes.fHitpoints = hitpoints;
        attributes.fSpeed = speed;
        attributes.fTurnSpeed = 5;
        attributes.iDamageToPlayer = damage;
        attributes.Preisgeld = reward;
        attributes.Punkte = reward;
        unit.AddComponent<WaypointFollower>();
        unit.AddComponent<AudioSource>();
        unit.AddComponent<SphereCollider>().radius = 1;
        // The life bar is the renderer's only bone, 3 units above the unit. A SkinnedMeshRenderer
        // is a Renderer, so enabled units appear in ScreenText.
        unit.AddComponent<SkinnedMeshRenderer>().bones = new Transform[] { Make("Lifebar", new Vector3(0, 3, 0), unit.transform).transform };
        return Prefab(unit);
    }

    static GameObject Carrier(string name, float speed)
    {
        GameObject carrier = Shown(name, Vector3.zero);
        carrier.layer = SupportLayer;
        C_Unit attributes = carrier.AddComponent<C_Unit>();
        // A carrier sets only the type and its speeds; hitpoints and damage are left unset.
        attributes.Unittype = "Support";
        attributes.fSpeed = speed;
        attributes.fTurnSpeed = 5;
        carrier.AddComponent<WaypointFollower>();
        return Prefab(carrier);
    }

    // Damage is given for Infantry, LightTank, Tank and Air. Each tower has three upgrades of its
    // own type, each stronger and dearer; tower 0 turns its turret and gun bones.
    static GameObject Tower(int type, string name, int price, float range, float turnSpeed, float firerate, float ammo, string bestAgainst, int[] damage)
    {
        GameObject tower = TowerObject(type, name, price, range, turnSpeed, firerate, ammo, bestAgainst, damage);
        C_TowerAttribute attributes = tower.GetComponent<C_TowerAttribute>();
        attributes.Upgrades = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            int[] better = new int[4];
            for (int d = 0; d < 4; d++)
            {
                // Integer arithmetic multiplies by 3/2, 2 and 5/2. The MG tower's infantry damage
                // of 10 goes to 15, 20 and 25, and its 5 goes to 7, 10 and 12.
                better[d] = damage[d] * (i + 3) / 2;
            }
            // The upgrades add 25, 50 and 75 to the price, 0.5, 1 and 1.5 to the range, and 0, 10
            // and 20 to the ammo. They are named "Stufe 2" to "Stufe 4".
            attributes.Upgrades[i] = TowerObject(type, name + " Stufe " + (i + 2), price + 25 * (i + 1), range + 0.5f * (i + 1), turnSpeed, firerate, ammo + 10 * i, bestAgainst, better);
        }
        return tower;
    }

    static GameObject TowerObject(int type, string name, int price, float range, float turnSpeed, float firerate, float ammo, string bestAgainst, int[] damage)
    {
        GameObject tower = Make(name, Vector3.zero);
        tower.tag = "PlayerTower";
        tower.layer = TowerLayer;
        BoxCollider body = tower.AddComponent<BoxCollider>();
        body.size = new Vector3(3, 4, 3);
        body.center = new Vector3(0, 2, 0);
        tower.AddComponent<AudioSource>();
        C_TowerAttribute attributes = tower.AddComponent<C_TowerAttribute>();
        attributes.TowerType = type;
        attributes.Preis = price;
        attributes.Range = range;
        attributes.fTurnSpeed = turnSpeed;
        attributes.fFirerate = firerate;
        attributes.Ammo = ammo;
        attributes.AmmoParticleTime = 2;
        attributes.BestAgainst = bestAgainst;
        attributes.InfantryDamage = damage[0];
        attributes.LightTankDamage = damage[1];
        attributes.TankDamage = damage[2];
        attributes.AirDamage = damage[3];
        // Every tower object starts with no upgrades. Only the base tower gets its three upgrades
        // afterwards in Tower, so an upgrade has none of its own.
        attributes.Upgrades = new GameObject[0];
        if (type == 0)
        {
            Transform towerBase = Make("Base", Vector3.zero, tower.transform).transform;
            Transform turret = Make("Turret", new Vector3(0, 2, 0), towerBase).transform;
            Transform gun = Make("Gun", new Vector3(0, 2.3f, 0.8f), turret).transform;
            Transform ammobar = Make("Ammobar", new Vector3(0, 4.5f, 0), tower.transform).transform;
            // The bones come in this order: base, turret, gun, ammo bar.
            tower.AddComponent<SkinnedMeshRenderer>().bones = new Transform[] { towerBase, turret, gun, ammobar };
        }
        else
        {
            tower.AddComponent<MeshRenderer>();
        }
        GameObject rangeTrigger = Make("Reichweite", Vector3.zero, tower.transform);
        // The range trigger is a child scaled to a quarter, on the range layer. Its range display
        // plane hangs under it, 0.1 units up.
        rangeTrigger.transform.localScale = new Vector3(0.25f, 0.25f, 0.25f);
        rangeTrigger.layer = RangeLayer;
        rangeTrigger.AddComponent<SphereCollider>().isTrigger = true;
        rangeTrigger.AddComponent<C_TowerRangeTargeter>();
        attributes.RangePlane = Shown("Reichweitenanzeige", new Vector3(0, 0.1f, 0), rangeTrigger.transform);
        attributes.AmmoParticles = Make("Munitionsrauch", Vector3.zero, tower.transform);
        attributes.AmmoParticles.AddComponent<ParticleEmitter>();
        attributes.AmmoParticles.AddComponent<ParticleAnimator>();
        GameObject muzzle = Make("Muendungsfeuer", new Vector3(0, 2.5f, 1), tower.transform);
        // The muzzle flash sits 2.5 units up and 1 forward and has an emitting time of 0.2.
        muzzle.AddComponent<ShootingEmitter>().EmittingTime = 0.2f;
        muzzle.AddComponent<ParticleEmitter>();
        return Prefab(tower);
    }
}
