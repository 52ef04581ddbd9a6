// Stand-in for the Unity scene file: builds the game's one scene in code, as the editor held it, and wires the
// serialized references its components can't find by themselves (blank placeholders for art, labels, images, buttons).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Scene
{
    // "path: Components" - a path of object names, '!' marks an object that starts inactive.
    static readonly string[] Main =
    {
        "__Messenger: Messenger",
        "__GameData: DB ApplicationUpdate Career AccountController EventController UpgradesController NotificationsController SMSController IAPListener AndroidScreenOrientation",
        "__MenuControllers: PanelController2 PanelController EnergyController MenuScriptsController",
        "AudioController: AudioController FP_ManageListeners FP_AudioEvents",
        "__GameplayControllers: DifficultyController CatchDecider BoostController ReactionController ActionEventController StatsTracker GamePrizes GT_EveryplayController",
        "__Input: InputController",
        "PlayerSpawnPool: SpawnPool", "FootballSpawnPool: SpawnPool", "UISpawnPool: SpawnPool", "ActionSpawnPool: SpawnPool", "ObjectRendererSpawnPool: SpawnPool", "TutorialPlayerSpawnPool: SpawnPool",
        "Cameras/GamePlayCamera: Camera SmoothBlend AudioListener",
        "Cameras/MainMenuCamera: Camera",
        "Cameras/UI2 Screen Camera: Camera",
        "Cameras/IntroCamera!: Camera Animation",
        "Cameras/FinishGameCameras!/FinishGameCamera: Camera",
        "Cameras/ScoreboardCameras: ScoreBoardCameraController",
        "Cameras/ReactionCameraRig!: ReactionCamera",
        "FieldElements: EndzoneController",
        "MainMenuGroup: MainMenuGroupController",
        "Intro-Root/Intro-Fireworks!", "Intro-Root/Intro-PlayerPositions/IntroPositionsOffense", "Intro-Root/Intro-PlayerPositions/IntroPositionsDefense",
        "FinishGame-Root/FinishGame-Fireworks!", "FinishGame-Root/FinishGame-PlayerPositions/FinishGamePositionsOffense",
        "ModeVisibility/StandardGameGroups!",
        "ZoneController: ZoneController", "ZoneController/ZonePositioner",
        "LineOfScrimmageObjects",
        "EventSystem: EventSystem",
        "UI Root/UICamera/Anchor",
        "__SceneLaunch: GameplaySceneLaunch",
        "__GameModeController: GT_GameModeController",
    };

    // uGUI panels under UI2 (PanelController2 finds "Panel-<name>"): name and the panel's own components.
    static readonly string[] Panels2 =
    {
        "MainMenu", "TopMenuBar: UIMenuController_TopMenuBar2", "TeamManager: UIMenuController_TeamManager2",
        "FreeAgency: UIMenuController_FreeAgency2", "Playbook: UIMenuController_Plays2", "Uniforms: UIMenuController_Uniforms",
        "GameModes: UIMenuController_GameModes2", "GameLoading: UIMenuController_GameLoading2", "GameOver: UIMenuController_GameOver2",
        "GameSummary: UIMenuController_GameSummary2", "Characters: UIMenuController_Characters2", "BonusPrize: UIMenuController_CollectBonus",
        "Settings: UIMenuController_Settings2", "Info: UIMenuController_Info", "Share: UIMenuController_Share",
        "OnScreenText: UIMenuController_OnScreenText", "PAT: UIMenuController_PAT", "PlayerFieldLabels: UIMenuController_PlayerFieldLabels UI_NamePlateController",
        "TutorialMenu: UIMenuController_TutorialMenu", "TutorialInstructions: TutorialInstructions", "HUD: UIMenuController_HUD2 StandardGameHUD",
        "ProStore: UIMenuController_ProStore2", "Confirm: DialogueBox_Confirmation2", "Pause: DialogueBox_Pause2", "Customize: UIMenuController_Customize",
        "Notifications", "Guide", "IntroGraphics", "Blocker", "Skip: Skipper", "GameplaySkipper: Skipper", "SnapStart", "TurboMeter", "Store", "Recharge",
        "FinishGameCredits", "Debug: Panel_Debug", "MiniGame1_LevelSelect: Panel_LevelSelect", "MiniGame1_Instructions: Panel_Instructions",
        "MiniGame1_HUD", "MiniGame1_GameOver: Panel_MiniGame1_GameOver", "MiniGame1_GameSummary: Panel_GameSummary_MG1",
    };

    // Objects inside panels that the code finds by path.
    static readonly string[] PanelParts =
    {
        "UI2/Panel-TopMenuBar/Cash: AccountDisplay2", "UI2/Panel-TopMenuBar/Energy: UI_Energy2", "UI2/Panel-TopMenuBar/Energy/Meter: Slider",
        "UI2/Panel-TurboMeter/Layout/TurboSlider: Slider", "UI2/TestPanelButton!: UIMenuConttoller_TestUI",
    };

    // NGUI panels of the old PanelController under "UI Root/UICamera/Anchor".
    static readonly string[] PanelsOld =
    {
        "TutorialInstructions: UITutorialInstructions", "Characters: UIMenuController_Characters2", "ActionText", "Playbook", "PauseButton", "SelectPlayer",
        "QuickCharge", "Cash", "Pause", "FreeAgency", "TeamManager", "Info", "CurrencyManager", "Confirmation", "InteractivityBlocker", "HUD",
        "TurboMeter", "GameSummary", "Balance", "ActivePlayerScroller", "BenchPlayerScroller", "Customize", "CareerStats",
    };

    // Extra components for the object wired into a field ("Class.field"), e.g. a camera that carries its look-at script.
    static readonly Dictionary<string, string> FieldParts = new Dictionary<string, string>
    {
        { "ReactionCamera.reactionCamera", "Camera SmoothLookAt" },
        { "UIMenuController_TeamManager2.playerSlotPrefab", "UITeamPlayerSlot2 UI_PlayerRenderer" },
        { "UIMenuController_FreeAgency2.scrollSlotPrefab", "UI_ScrollPlayerSlot" },
        { "ActionEventController.actionTextPrefab", "ActionTextUGUI" },
        { "ActionEventController.targetScorePrefab", "ActionTextUGUI" },
    };

    static Dictionary<string, Type> _types;
    public static readonly Dictionary<string, GameObject> Named = new Dictionary<string, GameObject>();

    // Builds the scene for Application.LoadLevel (any scene name the code loads: the game runs in one scene and switches
    // modes by prefabs). The engine holds Awake until the whole scene is built, as Unity does while loading.
    public static void Build(string sceneName)
    {
        Named.Clear();
        Prefabs.Register();
        foreach (string line in Main) Make(line);
        foreach (string p in Panels2) Make("UI2/Panel-" + p.Replace(":", "!:") + (p.Contains(':') ? "" : "!"), true);
        foreach (string p in PanelParts) Make(p, true);
        foreach (string p in PanelsOld) Make("UI Root/UICamera/Anchor/Panel-" + p.Replace(":", "!: UIPanel") + (p.Contains(':') ? "" : "!: UIPanel"));
        Add(Named["UI2"], "Canvas");
        Child(Named["IntroPositionsOffense"], 4); Child(Named["IntroPositionsDefense"], 4); Child(Named["FinishGamePositionsOffense"], 4);
        Zones(Named["ZonePositioner"].transform);
        Prefabs.FillPools();
        foreach (GameObject r in Named.Values.Where(g => g.transform.parent == null).ToList()) Wire(r, 0);
    }

    // Creates the objects of a path line (reusing ones made before) and adds the named components to the last.
    public static GameObject Make(string line, bool ui = false) { return MakeIn(null, line, ui); }

    // The same under a given object (a prefab's parts, not named in the scene).
    public static GameObject MakeIn(GameObject under, string line, bool ui = false)
    {
        string[] parts = line.Split(new[] { ':' }, 2);
        GameObject go = under;
        foreach (string seg in parts[0].Split('/'))
        {
            string name = seg.TrimEnd('!');
            Transform found = go == null ? (Named.TryGetValue(name, out GameObject r) && r.transform.parent == null ? r.transform : null) : go.transform.Find(name);
            if (found == null)
            {
                GameObject n = New(name, go != null ? go.transform : null, ui);
                if (seg.EndsWith("!")) n.SetActive(false);
                if (under == null) Named[name] = n;
                found = n.transform;
            }
            go = found.gameObject;
        }
        Add(go, parts.Length > 1 ? parts[1] : "");
        return go;
    }

    static GameObject New(string name, Transform parent, bool ui)
    {
        GameObject go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    public static void Add(GameObject go, string comps)
    {
        foreach (string c in comps.Split((char[])null, StringSplitOptions.RemoveEmptyEntries))
        {
            if (c[0] == '#') { go.tag = c.Substring(1); continue; }
            Type t = TypeOf(c);
            if (t == null) { Console.Error.WriteLine("Player: no component type " + c + " for " + go.name); continue; }
            if (go.GetComponent(t) == null) go.AddComponent(t);
        }
        if (go.name.StartsWith("Panel-") && go.transform is RectTransform && go.GetComponent<Panel_Base>() == null) go.AddComponent<Panel_Base>();
    }

    public static Type TypeOf(string name)
    {
        if (_types == null)
        {
            _types = new Dictionary<string, Type>();
            foreach (Assembly a in new[] { typeof(Career).Assembly, typeof(GameObject).Assembly, typeof(PathologicalGames.SpawnPool).Assembly })
                foreach (Type t in a.GetTypes())
                    if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition && !_types.ContainsKey(t.Name)) _types[t.Name] = t;
        }
        return _types.TryGetValue(name, out Type ty) ? ty : null;
    }

    static void Child(GameObject parent, int n)
    {
        for (int i = 0; i < n; i++) New(parent.name + i, parent.transform, false).transform.localPosition = new Vector3(-6f + 4f * i, 0f, 0f);
    }

    // Nine defensive zones: a trigger region (scaled box) and a player alignment point each.
    static void Zones(Transform positioner)
    {
        for (int i = 0; i < 9; i++)
        {
            GameObject z = New("Zone" + i, positioner, false);
            GameObject region = New("ZoneTriggerRegion", z.transform, false);
            Add(region, "BoxCollider MeshRenderer");
            region.GetComponent<BoxCollider>().isTrigger = true;
            New("PlayerAlignment", z.transform, false);
            Add(New("ZoneIDDisplay", z.transform, false), "TextMeshPro MeshRenderer");
            Add(z, "Rigidbody DefensiveZone");
            z.GetComponent<Rigidbody>().isKinematic = true;
            z.GetComponent<DefensiveZone>().ZoneID = i;
        }
    }

    // Serialized references: a child or a named scene object of the field's name, else a blank child made for it;
    // null arrays, lists and serializable classes get empty ones (as Unity's serializer leaves them).
    public static void Wire(GameObject go, int depth)
    {
        foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
            if (mb != null) WireFields(mb, depth);
        foreach (Transform c in go.transform.Cast<Transform>().ToList()) Wire(c.gameObject, depth);
    }

    static void WireFields(MonoBehaviour mb, int depth)
    {
        for (Type t = mb.GetType(); t != null && t.Assembly != typeof(MonoBehaviour).Assembly; t = t.BaseType)
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (f.IsInitOnly || f.IsNotSerialized || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) || f.GetValue(mb) != null) continue;
                object v = Placeholder(mb, f, depth);
                if (v != null) f.SetValue(mb, v);
            }
    }

    static object Placeholder(MonoBehaviour owner, FieldInfo f, int depth)
    {
        Type t = f.FieldType;
        if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
        if (typeof(IList).IsAssignableFrom(t) && t.IsGenericType) return Activator.CreateInstance(t);
        if (!typeof(Object).IsAssignableFrom(t))
            return t.IsClass && t != typeof(string) && t.IsSerializable && t.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(t) : null;
        bool go = t == typeof(GameObject);
        if (!go && (!typeof(Component).IsAssignableFrom(t) || t.IsAbstract || typeof(FP_Controller_Base).IsAssignableFrom(t) || depth > 2)) return null;
        string name = f.Name.TrimStart('_');
        FieldParts.TryGetValue(f.DeclaringType.Name + "." + f.Name, out string extra);
        GameObject target = null;
        bool ui = owner.transform is RectTransform || t == typeof(RectTransform) || t.Namespace == "UnityEngine.UI" || t.Name.EndsWith("UGUI");
        if (name.EndsWith("Prefab", StringComparison.OrdinalIgnoreCase)) target = Prefabs.Template("Prefabs/" + name, extra, ui);
        else
        {
            Transform found = Find(owner.transform, name);
            target = found != null ? found.gameObject : Named.Where(p => string.Equals(p.Key, name, StringComparison.OrdinalIgnoreCase)).Select(p => p.Value).FirstOrDefault();
            if (target == null)
            {
                target = New(name, owner.transform, ui);
                if (extra != null) Add(target, extra);
                if (name.IndexOf("button", StringComparison.OrdinalIgnoreCase) >= 0 || t == typeof(UnityEngine.UI.Button))
                {
                    Add(target, "Button");
                    Add(New(name, target.transform, true), "TextMeshProUGUI");
                }
                Wire(target, depth + 1);
            }
        }
        if (go) return target;
        if (t == typeof(Transform) || t == typeof(RectTransform)) return target.transform;
        return target.GetComponent(t) ?? target.AddComponent(t);
    }

    static Transform Find(Transform t, string name)
    {
        foreach (Transform c in t)
        {
            if (string.Equals(c.name, name, StringComparison.OrdinalIgnoreCase)) return c;
            Transform r = Find(c, name);
            if (r != null) return r;
        }
        return null;
    }
}
