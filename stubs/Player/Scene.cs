// Stand-in for the Unity scene file: builds the game's one scene in code, as the editor held it, and wires the
// serialized references its components can't find by themselves (blank placeholders for art, labels, images, buttons).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Builds the game's scene as a GameObject tree from text path lines. Build clears Named, then Make
/// and MakeIn create each path once, reusing objects of the same name, and Add attaches the listed
/// components, tags, positions and inspector values. Held then sets the scene's stored values by
/// hand, and Wire walks every root to fill serialized fields that are still null. Named maps each
/// scene-level name to the last object made under it. Refuses checks the Buttons table before a
/// method is delivered, so a method whose button is hidden or disabled is turned away.
/// </summary>
public static class Scene
{
    // "path: Components" - a path of object names, '!' marks an object that starts inactive.
    static readonly string[] Main =
    {
        "__Messenger: Messenger",
        "__GameData: DB ApplicationUpdate Career AccountController EventController UpgradesController NotificationsController SMSController IAPListener AndroidScreenOrientation",
        "__MenuControllers: PanelController2 PanelController EnergyController MenuScriptsController",
        "AudioController: AudioController FP_ManageListeners FP_AudioEvents", "AudioManager: #AudioManager AudioSource AudioManager AudioLibrary",
        "__GameplayControllers: DifficultyController CatchDecider ActionEventController GT_EveryplayController",
        "__Input: InputController",
        "PlayerSpawnPool: SpawnPool", "FootballSpawnPool: SpawnPool", "UISpawnPool: SpawnPool", "ActionSpawnPool: SpawnPool", "ObjectRendererSpawnPool: SpawnPool", "TutorialPlayerSpawnPool: SpawnPool",
        "MainMenuGroup: MainMenuGroupController", "MainMenuGroup/MenuParticles: MainMenuParticles PerformanceTest", "__Preload: PreloadDestroy",
        "Cameras/GamePlayCamera: #MainCamera Camera SmoothBlend AudioListener",
        "Cameras/MainMenuCamera: @0,3,-8 Camera",
        "Cameras/UI2 Screen Camera: Camera AudioListener",
        "Cameras/IntroCamera!: @0,4,0 Camera Animation IntroCameraEvents",
        "Cameras/FinishGameCameras!/FinishGameCamera: Camera",
        "Cameras/ScoreboardCameras: ScoreBoardCameraController", "Cameras/ScoreboardCameras/IntroCam!: Camera CameraPathAnimator ScoreBoardPathCam camMode=Origin",
        "Cameras/ScoreboardCameras/FieldCam!: Camera CameraPathAnimator ScoreBoardPathCam camMode=BallCarrier",
        "Cameras/ScoreboardCameras/FinishCam!: Camera CameraPathAnimator ScoreBoardPathCam camMode=RandomPlayer",
        "Cameras/ReactionCameraRig: ReactionCamera",
        "FieldElements: EndzoneController", "FieldElements/Field: BoxCollider", "FieldElements/Lights/Light*4: ReflectorLightSource",
        "Intro-Root: @0,0,15", "Intro-Root/Intro-Fireworks!: GameParticles PerformanceTest", "Intro-Root/Intro-PlayerPositions/IntroPositionsOffense", "Intro-Root/Intro-PlayerPositions/IntroPositionsDefense",
        "FinishGame-Root: @0,0,15", "FinishGame-Root/FinishGame-Fireworks!: GameParticles PerformanceTest", "FinishGame-Root/FinishGame-PlayerPositions/FinishGamePositionsOffense",
        "ModeVisibility/StandardGameGroups!",
        "ModeVisibility/StandardGameGroups/ZoneController: ZoneController", "ModeVisibility/StandardGameGroups/ZoneController/ZonePositioner",
        "LineOfScrimmageObjects/passorigina", "__InstancesRoot",
        "EventSystem: EventSystem",
        "UI Root/UICamera/Anchor", "UI Root/UICamera: UICamera UI_Camera_InputFixer",
        "__SceneLaunch: GameplaySceneLaunch",
        "__GameModeController: GT_GameModeController",
    };

    // uGUI panels under UI2 (PanelController2 finds "Panel-<name>"): name and the panel's own components.
    static readonly string[] Panels2 =
    {
        "MainMenu", "TopMenuBar: UIMenuController_TopMenuBar2", "TeamManager: UIMenuController_TeamManager2",
        "FreeAgency: UIMenuController_FreeAgency2 UI_PlayerRenderer", "Playbook: UIMenuController_Plays2", "Uniforms: UIMenuController_Uniforms UI_PlayerRenderer",
        "GameModes: UIMenuController_GameModes2", "GameLoading: UIMenuController_GameLoading2", "GameOver: UIMenuController_GameOver2",
        "GameSummary: UIMenuController_GameSummary2", "Characters: UIMenuController_Characters2", "BonusPrize: UIMenuController_CollectBonus",
        "Settings: UIMenuController_Settings2",
        "OnScreenText: UIMenuController_OnScreenText", "PAT: UIMenuController_PAT", "PlayerFieldLabels: UIMenuController_PlayerFieldLabels",
        "TutorialMenu: UIMenuController_TutorialMenu", "TutorialInstructions: TutorialInstructions", "HUD: UIMenuController_HUD2 StandardGameHUD",
        "ProStore: UIMenuController_ProStore2", "Confirm: DialogueBox_Confirmation2", "Pause: DialogueBox_Pause2", "Customize: UIMenuController_Customize",
        "Notifications: UIMenuController_Notifications2 UI_IAPMessageCloseNofify", "Guide: GT_Guide2", "IntroGraphics", "Blocker", "Skip: Skipper", "GameplaySkipper: Skipper", "SnapStart", "TurboMeter", "Store", "Recharge",
        "FinishGameCredits", "Debug: Panel_Debug", "MiniGame1_LevelSelect: Panel_LevelSelect UIRectAnimator", "MiniGame1_Instructions: Panel_Instructions",
        "MiniGame1_HUD", "MiniGame1_GameOver: Panel_MiniGame1_GameOver", "MiniGame1_GameSummary: Panel_GameSummary_MG1",
    };

    // Objects inside panels that the code finds by path.
    static readonly string[] PanelParts =
    {
        "UI2/Panel-TopMenuBar/Cash: AccountDisplay2", "UI2/Panel-TopMenuBar/Energy: UI_Energy2 fillSpeed=1", "UI2/Panel-TopMenuBar/Energy/Meter: Slider",
        "UI2/Panel-TurboMeter/Layout/TurboSlider: Slider", "UI2/Panel-TeamManager/teamEditPanelRoot!: TeamEditSlot",
        "UI2/Panel-TeamManager/swapPlayerController!: UI_SwapPlayerController", "UI2/Panel-Uniforms/thumbGrid/Thumb*8: UI_UniformThumbnail",
        "UI2/Panel-Uniforms/thumbGrid: GridLayoutGroup UIGridAdjustments numberOfRows=2 UILayoutMatchParentSize", "UI2/Joystick: GT_JoystickController",
        "UI2/Panel-MainMenu/buttonGroup: Animator UIElementAnimatorControl startState=OnEnable",
        "UI2/Panel-Playbook/playPanelRoot/Play*12/priceGroup/priceText: TextMeshProUGUI", "UI2/TestPanelButton!: UIMenuController_TestUI",
        "UI2/Panel-Settings/vibrateSlot/Vibrate: Toggle", "UI2/Panel-Settings/shadowsSlot/Shadows: Toggle",
        "UI2/Panel-Settings/recordReplaysSlot/Replays: Toggle TextMeshProUGUI", "UI2/Panel-Settings/replayFaceCamSlot/FaceCam: Toggle TextMeshProUGUI",
        "UI2/Panel-Settings/musicSlot/Music: Slider", "UI2/Panel-Settings/soundFXSlot/SoundFX: Slider", "UI2/Panel-Settings/qualitySlot/Quality: Slider",
        "UI2/Panel-Settings/restorePurchasesSlot/Restore: Button", "UI2/Panel-Settings/resetAchievementsSlot/Reset: Button",
        "UI2/Panel-Settings/bracketResetSlot/BracketReset: Button", "UI2/Panel-Settings/emailSupportSlot/Email: Button", "UI2/Panel-Settings/creditsSlot/Credits: Button",
        "UI2/Panel-TeamManager/sharePanel!: UIMenuController_Share", "UI2/Panel-TeamManager/sharePanel/zDepthAnimator: Animation",
        "UI2/Panel-Store: ShopManager", "UI2/Panel-Store/gt2_starter_cash: IAPItem", "UI2/Panel-Store/gt2_pro_cash: IAPItem", "UI2/Panel-Store/gt2_all_pro_cash: IAPItem",
        "UI2/Panel-Store/gt2_platinum_cash: IAPItem", "UI2/Panel-Store/gt2_unlimited_energy: IAPItem", "UI2/Panel-Store/gt2_playbook_all: IAPItem",
        "UI2/Panel-Store/gt2_uniform_pack_all: IAPItem", "UI2/Panel-Recharge/gt2_unlimited_energy: IAPItem UI_AutoIAP",
        "UI2/Panel-TutorialInstructions: CanvasGroup", "UI2/Panel-TutorialInstructions/tryButton: Button CanvasGroup",
        "UI2/Panel-TutorialInstructions/fingerRoot", "UI2/Panel-TutorialInstructions/arrowsRoot",
        "UI2/Panel-GameModes/tourneyController: UIMenuController_Tourney2", "UI2/Panel-GameModes/tourneyController/Slot*7: UI_TourneySlot2",
        "UI2/Panel-BonusPrize/prizeText/amountLabel: TextMeshProUGUI",
        "UI2/Panel-Playbook/playPanelRoot/Play*12: PlayPreview2 Button", "UI2/Panel-HUD/ISOButton/Label: Text", "UI2/Panel-HUD/timeOutButton: UITimeOutButton2 Animator Button",
        "UI2/Panel-OnScreenText/upperTextGroup: Animator", "UI2/Panel-OnScreenText/upperTextGroup/upperText: TextMeshProUGUI", "UI2/Panel-OnScreenText/timeOutGroup: Animator", "UI2/Panel-OnScreenText/endGameGroup: Animator",
        "UI2/Panel-OnScreenText/actionTextRoot/ActionText0!: ActionTextUGUI CanvasGroup", "UI2/Panel-OnScreenText/actionTextRoot/ActionText1!: ActionTextUGUI CanvasGroup",
    };

    // NGUI panels of the old PanelController under "UI Root/UICamera/Anchor".
    static readonly string[] PanelsOld =
    {
        "TutorialInstructions: UITutorialInstructions", "Characters: UIMenuController_Characters2 Panel_Base", "ActionText", "Playbook", "PauseButton", "SelectPlayer",
        "QuickCharge", "Cash", "Pause", "FreeAgency", "TeamManager", "Info: UIMenuController_Info", "CurrencyManager", "Confirmation", "InteractivityBlocker", "HUD",
        "TurboMeter", "GameSummary", "Balance", "ActivePlayerScroller", "BenchPlayerScroller", "Customize", "CareerStats",
    };

    // Extra components for the object wired into a field ("Class.field"), e.g. a camera that carries its look-at script.
    static readonly Dictionary<string, string> FieldParts = new Dictionary<string, string>
    {
        { "ReactionCamera.reactionCamera", "Camera SmoothLookAt" },
        { "UIMenuController_TeamManager2.playerSlotPrefab", "UITeamPlayerSlot2 UI_PlayerRenderer" },
        { "UIMenuController_FreeAgency2.scrollSlotPrefab", "UI_ScrollPlayerSlot" },
        { "UIMenuController_TeamManager2.playerSlotsRoot", "DOTweenAnimation" },
        { "UI_SwapPlayerController.scrollSlotPrefab", "UI_ScrollPlayerSlot" },
        { "ActionEventController.actionTextPrefab", "ActionTextUGUI" },
        { "ActionEventController.targetScorePrefab", "ActionTextUGUI" },
    };

    // The buttons beside the methods they call ("Class.Method": button field): a button the game hides or makes
    // non-interactable can't be pressed. Billing alone calls the purchase listener's handlers and what only they call (no button).
    static readonly Dictionary<string, string> Buttons = new Dictionary<string, string>
    {
        { "UIMenuController_Uniforms.EquipUniform", "equipButton" },
        { "UIMenuController_ProStore2.BuyUpgrade", "buyButton" },
        { "UIMenuController_ProStore2.Confirm", "buyButton" }, // the answer of the dialogue its buy button raised
        { "IAPListener.*", null },
        { "EnergyController.SetUnlimitedPurchase", null },
    };

    // Why `send` can't deliver `method` to `go` as a button's listener would, or null when it can.
    public static string Refuses(GameObject go, string method)
    {
        foreach (MonoBehaviour c in go.GetComponents<MonoBehaviour>())
        {
            Type t = c.GetType();
            string field;
            if (!Buttons.TryGetValue(t.Name + "." + method, out field)
                && !(Buttons.TryGetValue(t.Name + ".*", out field) && t.GetMember(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Length > 0)) continue;
            if (field == null) return "refused: " + go.name + " " + method + " comes from billing only";
            object b = t.GetField(field).GetValue(c);
            GameObject button = b is Component ? ((Component)b).gameObject : b as GameObject;
            if (button == null || !button.activeInHierarchy) return "refused: " + go.name + " " + method + " (its button is hidden)";
            if (b is UnityEngine.UI.Selectable && !((UnityEngine.UI.Selectable)b).interactable) return "refused: " + go.name + " " + method + " (its button is disabled)";
        }
        return null;
    }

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
        foreach (SIS.IAPItem i in Named["UI2"].GetComponentsInChildren<SIS.IAPItem>(true)) i.productId = i.name;
        foreach (string p in PanelsOld) Make("UI Root/UICamera/Anchor/Panel-" + p.Replace(":", "!: UIPanel") + (p.Contains(':') ? "" : "!: UIPanel"));
        if (sceneName == "MV_Gameplay_Demo3") // the demo scene's test tools
            foreach (string p in new[] { ": UIPanel PlayerLoadAndSwap HeyZapTests", "/OffenseLevel: UILabel", "/DefenseLevel: UILabel", "/HeightLabel: UILabel" })
                Make("UI Root/UICamera/Anchor/Panel-Demo" + p);
        Held();
        Add(Named["UI2"], "Canvas CanvasScaler");
        ((RectTransform)Named["UI2"].transform).sizeDelta = new Vector2(Screen.width, Screen.height); // a screen canvas's size
        Child(Named["fingerRoot"], 12); Child(Named["arrowsRoot"], 2);
        Child(Named["IntroPositionsOffense"], 4); Child(Named["IntroPositionsDefense"], 4); Child(Named["FinishGamePositionsOffense"], 4);
        Zones(Named["ZonePositioner"].transform);
        Ground(Named["Field"]);
        Named["passorigina"].transform.localPosition = new Vector3(0f, 2f, -2.5f); // the QB's throwing hand, 3.5 behind the line
        Prefabs.FillPools();
        foreach (GameObject r in Named.Values.Where(g => g.transform.parent == null).ToList()) Wire(r, 0);
    }

    // What the scene's labels, cameras, audio and layout objects held: the guide's hints, a field label and a name plate a player (the plates in
    // the standard game's group, on from its start, as their controller's Start hides them), the scoreboard cameras by use,
    // the background music, the SMS button on the old cash panel.
    static void Held()
    {
        Make("ModeVisibility/StandardGameGroups/NamePlates: UI_NamePlateController", true);
        foreach (string t in Enum.GetNames(typeof(UI_PlayerFieldLabel.PlayerTypes)))
        {
            Make("UI2/Panel-PlayerFieldLabels/" + t + "Label: UI_PlayerFieldLabel CanvasGroup playerType=" + t, true);
            Make("ModeVisibility/StandardGameGroups/NamePlates/" + t + ": UI_NamePlateDisplay playerType=" + t, true)
                .GetComponent<UI_NamePlateDisplay>().uiCamera = Named["GamePlayCamera"].GetComponent<Camera>();
        }
        Make("UI2/Panel-Guide/" + GT_Guide2.addReceiverStr + ": TextMeshProUGUI", true).GetComponent<TMPro.TextMeshProUGUI>().text = "ADD A RECEIVER";
        Make("UI2/Panel-Guide/" + GT_Guide2.selectUniform_Step_01Str + ": TextMeshProUGUI", true).GetComponent<TMPro.TextMeshProUGUI>().text = "SELECT A UNIFORM";
        Make("UI Root/UICamera/Anchor/Panel-Cash/SMSButton: SMSButtonScript");
        var cams = Named["ScoreboardCameras"].GetComponent<ScoreBoardCameraController>();
        cams.introCameras = new[] { Named["IntroCam"] };
        cams.randomFieldCameras = cams.scoreCameras = new[] { Named["FieldCam"] };
        cams.finishGmaeCameras = new[] { Named["FinishCam"] };
        foreach (ScoreBoardPathCam c in cams.GetComponentsInChildren<ScoreBoardPathCam>(true))
        {
            c.cam = c.GetComponent<Camera>();
            c.camPathAnimator = c.GetComponent<CameraPathAnimator>();
        }
        // the intro camera's opening flight (a blank clip of its length), whose events name the teams in turn and end the intro
        var opening = new AnimationClip { name = "OpeningAnimation1", length = 10f };
        foreach (string e in new[] { "1.5 ShowOffenseName", "4 DismissOffenseName", "5 ShowDefenseName", "8 DismissDefenseName", "10 animationEnded" })
            opening.AddEvent(new AnimationEvent { time = float.Parse(e.Split(' ')[0]), functionName = e.Split(' ')[1] });
        Named["IntroCamera"].GetComponent<Animation>().AddClip(opening, opening.name);
        Make("UI2/Panel-IntroGraphics: UIMenuController_IntroGraphics", true); // the team title it names, hidden until then
        Make("UI2/Panel-IntroGraphics/teamTitleLabel!: TextMeshProUGUI", true);
        var music = Named["AudioManager"].GetComponent<AudioManager>();
        music.audioLibrary = music.GetComponent<AudioLibrary>();
        music.backgroundMusicClip = new[] { new AudioClip { name = "MenuMusic", length = 90f } };
        music.crowdAmbience = new AudioClip { name = "CrowdAmbience", length = 60f };
        Named["thumbGrid"].GetComponent<UILayoutMatchParentSize>().matchRect = (RectTransform)Named["Panel-Uniforms"].transform;
    }

    // Creates the objects of a path line (reusing ones made before; "Name*N" makes Name0..Name{N-1}) and adds the named components to the last.
    public static GameObject Make(string line, bool ui = false)
    {
        int star = line.IndexOf('*');
        if (star < 0) return MakeIn(null, line, ui);
        int end = line.IndexOfAny(new[] { '/', ':' }, star), n = int.Parse(line.Substring(star + 1, end - star - 1));
        for (int i = 0; i < n; i++) MakeIn(null, line.Substring(0, star) + i + line.Substring(end), ui);
        return null;
    }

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
            if (c.Contains('=')) // an inspector value: field=value on the component that has the field
            {
                string[] kv = c.Split('=');
                MonoBehaviour mb = go.GetComponents<MonoBehaviour>().First(m => m.GetType().GetField(kv[0]) != null);
                FieldInfo f = mb.GetType().GetField(kv[0]);
                f.SetValue(mb, f.FieldType.IsEnum ? Enum.Parse(f.FieldType, kv[1]) : Convert.ChangeType(kv[1], f.FieldType, System.Globalization.CultureInfo.InvariantCulture));
                continue;
            }
            if (c[0] == '@' || c[0] == '^')
            {
                float[] v = c.Substring(1).Split(',').Select(x => float.Parse(x, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
                if (c[0] == '@') go.transform.localPosition = new Vector3(v[0], v[1], v[2]);
                else go.transform.localRotation = Quaternion.Euler(v[0], v[1], v[2]);
                continue;
            }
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

    // The turf: a box whose top is the field plane (y 0), on the layer taps are cast against (13).
    static void Ground(GameObject field)
    {
        field.layer = 13;
        var box = field.GetComponent<BoxCollider>();
        box.size = new Vector3(80f, 1f, 160f);
        box.center = new Vector3(0f, -0.5f, 0f);
    }

    // Nine defensive zones: a trigger region (scaled box) and a player alignment point each. The project's collision matrix
    // keeps the zones' layer from meeting catch colliders: a zone counts the players' bodies only.
    static void Zones(Transform positioner)
    {
        Physics.IgnoreLayerCollision(LayerMask.NameToLayer("DefensiveZone"), LayerMask.NameToLayer("CatchCollider"));
        for (int i = 0; i < 9; i++)
        {
            GameObject z = New("Zone" + i, positioner, false);
            GameObject region = New("ZoneTriggerRegion", z.transform, false);
            Add(region, "BoxCollider MeshRenderer");
            region.layer = LayerMask.NameToLayer("DefensiveZone");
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
                // Unity serializes the same fields: public or marked SerializeField, and not
                // readonly or NonSerialized. Unlike Unity, an unset reference among them does not
                // stay null here, because Placeholder below fills it.
                if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) || f.GetValue(mb) != null) continue;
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
            return t.IsClass && t != typeof(string) && t.IsDefined(typeof(SerializableAttribute)) && t.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(t) : null;
        bool go = t == typeof(GameObject);
        // A component or GameObject reference left unassigned gets a found or newly made object
        // here, at most two levels of made objects deep, unlike Unity, where an unassigned
        // reference field stays null.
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
                // a widget sits in its own group, as laid out in the editor (code toggles label.transform.parent)
                Transform holder = go || typeof(Transform).IsAssignableFrom(t) ? owner.transform : New(name + "Group", owner.transform, ui).transform;
                target = New(name, holder, ui);
                if (extra != null) Add(target, extra);
                if (go && (name.EndsWith("Label") || name.EndsWith("Text"))) Add(target, "TextMeshProUGUI");
                if (go && name.EndsWith("Group")) Add(New(name.Substring(0, name.Length - 5), target.transform, ui), "TextMeshProUGUI");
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
