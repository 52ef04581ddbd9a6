// Stand-in for the Unity project's prefabs: templates registered with Resources (assets, never awoken) and put in the pools.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Data.Sqlite;
using PathologicalGames;
using UnityEngine;

public static class Prefabs
{
    // Game-mode prefabs GT_GameModeController loads: "__GamePlayControllers_<mode>" and "__SceneScriptController_<mode>".
    static readonly string[][] Modes =
    {
        new[] { "StandardGame", "SceneScript_StandardGame",
            "GameplayController_StandardGame BoostController Clocks DownAndDistanceController_StandardGame ScoreKeeper_StandardGame GameBallController_Base ReactionController StatsTracker GamePrizes" },
        new[] { "Tutorial", "SceneScript_Tutorial2",
            "GameplayController_Tutorial BoostController Clocks_Tutorial Scorekeeper_Tutorial DownAndDistanceController_Tutorial GameBallController_Tutorial ReactionController" },
        new[] { "MiniGame1", "SceneScript_MiniGame1",
            "GameplayController_MiniGame1 Clocks_MiniGame1 ScoreKeeper_MiniGame1 DownAndDistanceController_MiniGame1 GameBallController_MiniGame TargetController_Base GameRules_Base LevelController_Base MG_StatsTracker ReactionController" },
    };

    // Other Resources paths the code loads: ones whose components matter, and art the code loads untyped.
    static readonly string[] Loose =
    {
        "Routes/Route: RageSpline MeshRenderer", "Routes/FieldArrowhead: MeshRenderer", "LineOfScrimmageObjects",
        "Controls/DirectionIndicator: MeshRenderer", "ChaseWaypoint1: MeshRenderer",
    };

    // Pool prefabs: "pool/name: components" (#Tag), parts as "pool/name/child: components".
    static readonly string[] PoolParts =
    {
        "FootballSpawnPool/Football_Standard: #Football Football Rigidbody MeshCollider Pursuers",
        "FootballSpawnPool/Football_Standard/FootballZTransform/FootballMesh: MeshRenderer",
        "FootballSpawnPool/Football_Standard/passTrail: TrailRenderer", "FootballSpawnPool/Football_Standard/bulletTrail: TrailRenderer",
        "FootballSpawnPool/Football_MiniGameRoot: #Football Football Rigidbody SphereCollider Pursuers",
        "FootballSpawnPool/Football_MiniGameRoot/FootballZTransform/FootballMesh: MeshRenderer",
        "FootballSpawnPool/Football_MiniGameRoot/passTrail: TrailRenderer", "FootballSpawnPool/Football_MiniGameRoot/bulletTrail: TrailRenderer",
        "FootballSpawnPool/Player_Football: MeshRenderer",
        "UISpawnPool/LinePrefab: Image", "UISpawnPool/ArrowheadPrefab: Image", "UISpawnPool/PlayerCirclePrefab: Image",
        "ActionSpawnPool/TargetScoreActionPrefab: ActionTextUGUI Canvas CanvasScaler", "ActionSpawnPool/FieldActionPrefab: ActionTextUGUI Canvas CanvasScaler",
        "ObjectRendererSpawnPool/UIObjectRenderer: UIObjectRenderer", "ObjectRendererSpawnPool/UIObjectRenderer/renderCamera: Camera",
    };

    static readonly List<KeyValuePair<string, GameObject>> Pooled = new List<KeyValuePair<string, GameObject>>();
    static GameObject _first;

    // Once after each engine reset (registered assets outlive level loads).
    public static void Register()
    {
        if (_first != null) return;
        Pooled.Clear();
        foreach (string[] m in Modes)
        {
            GameObject gp = Template("__GamePlayControllers_" + m[0], m[2]);
            Scene.Add(gp, m[0] == "MiniGame1" ? "Team_Offense" : "Team_Offense Team_Defense"); // beside the controller, whose CleanUp message they take
            Scene.Wire(gp, 1);
            gp.GetComponent<DownAndDistanceController>().LineOfScrimmageGroup = null; // scene objects, found by name
            gp.GetComponent<ReactionController>().reactionCameraRig = null;
            if (m[0] == "Tutorial") gp.GetComponent<Team_Defense>().enabled = false; // no defence in the drills (SceneScript_Tutorial2.LoadTeams)
            if (m == Modes[0]) _first = gp;
            Template("__SceneScriptController_" + m[0], m[1]);
        }
        foreach (string l in Loose)
        {
            string[] p = l.Split(':');
            Template(p[0], p.Length > 1 ? p[1] : "");
        }
        var made = new Dictionary<string, GameObject>();
        foreach (string l in PoolParts)
        {
            string[] lc = l.Split(new[] { ':' }, 2), p = lc[0].Split(new[] { '/' }, 3);
            if (!made.TryGetValue(p[1], out GameObject go))
            {
                made[p[1]] = go = p[0] == "UISpawnPool" ? new GameObject(p[1], typeof(RectTransform)) : new GameObject(p[1]);
                Resources.Register("Pools/" + p[0] + "/" + p[1], go);
                Pooled.Add(new KeyValuePair<string, GameObject>(p[0], go));
            }
            if (p.Length > 2) Scene.MakeIn(go, p[2] + ":" + lc[1]);
            else Scene.Add(go, lc[1]);
        }
        foreach (GameObject go in made.Values) Scene.Wire(go, 1);
        foreach (string body in Bundled("SELECT sPrefabName FROM BodyTypes ORDER BY nBodyTypeID"))
            Pooled.Add(new KeyValuePair<string, GameObject>("PlayerSpawnPool", Player(body)));
        // The uniforms menu's thumbnails: a sprite a uniform, named by its file name, in its pack's folder.
        foreach (string t in Bundled("SELECT 'Uniforms/UniformThumbnails/UniformPack_' || nPackID || '/' || sUniformFileName FROM Uniforms"))
            Resources.Register(t, new Sprite { name = Path.GetFileName(t) });
        ((GameObject)Resources.Load("__GamePlayControllers_MiniGame1")).GetComponentInChildren<Team_Offense>(true).QB_Prefab =
            ((GameObject)Resources.Load("Pools/PlayerSpawnPool/QB_Normal")).GetComponent<FP_Controller_Base>();
        Target("Targets/Target_Standard", TargetRigNode.TargetTypes.Target, "Target_Base");
        Target("Targets/Target_Bucket", TargetRigNode.TargetTypes.Target, "Target_Bucket").GetComponent<BoxCollider>().isTrigger = true;
        Target("Bonuss/Bonus_Balls", TargetRigNode.TargetTypes.BonusBalls, "Target_Bonus").GetComponent<Scoreable>().BonusValue = 2;
        // The tutorial's offence is set in its prefab's inspector: a quarterback and a receiver of the player pool, whose
        // prefabs keep their position in their serialized attributes (a loaded player's attributes replace them).
        Team_Offense tut = ((GameObject)Resources.Load("__GamePlayControllers_Tutorial")).GetComponentInChildren<Team_Offense>(true);
        tut.loadTeamFromInspector = true;
        tut.QB_Prefab = ((GameObject)Resources.Load("Pools/PlayerSpawnPool/QB_Normal")).GetComponent<FP_Controller_Base>();
        tut.X_Receiver_Prefab = ((GameObject)Resources.Load("Pools/PlayerSpawnPool/WR_Medium")).GetComponent<FP_Controller_Base>();
        tut.QB_Prefab.GetComponent<FP_PlayerAttributes>()._attributes._position = (int)FP_PlayerAttributes.Positions.QB;
        tut.X_Receiver_Prefab.GetComponent<FP_PlayerAttributes>()._attributes._position = (int)FP_PlayerAttributes.Positions.Receiver1;
    }

    // A mini-game target (GameSettings_Base path; "Bonuss" as the code spells it): the group root and one node the ball hits.
    static GameObject Target(string path, TargetRigNode.TargetTypes type, string node)
    {
        GameObject root = Template(GameSettings_Base.miniGamePrefabResourcePath + path, "TargetGroupManager_Base");
        root.GetComponent<TargetGroupManager_Base>().targetType = type;
        GameObject n = Scene.MakeIn(root, "Node: BoxCollider Rigidbody Reparo_Base Scoreable MeshRenderer " + node);
        n.GetComponent<BoxCollider>().size = new Vector3(2f, 2f, 1f);
        n.GetComponent<Rigidbody>().isKinematic = true;
        n.GetComponent<Scoreable>().TargetType = type;
        return n;
    }

    // A prefab asset at a Resources path, with the given components and its references wired.
    public static GameObject Template(string path, string comps, bool ui = false)
    {
        var go = ui ? new GameObject(Path.GetFileName(path), typeof(RectTransform)) : new GameObject(Path.GetFileName(path));
        if (!string.IsNullOrEmpty(comps)) Scene.Add(go, comps);
        Resources.Register(path, go);
        Scene.Wire(go, 1);
        return go;
    }

    public static void FillPools()
    {
        foreach (var p in Pooled) Scene.Named[p.Key].GetComponent<SpawnPool>().prefabs[p.Value.name] = p.Value.transform;
    }

    // The first column of a query on the bundled database.
    static IEnumerable<string> Bundled(string query)
    {
        using (var c = new SqliteConnection("Data Source=:memory:"))
        {
            c.Open();
            var cmd = c.CreateCommand();
            cmd.CommandText = File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "GameDB.sql"));
            cmd.ExecuteNonQuery();
            cmd.CommandText = query;
            var names = new List<string>();
            using (var r = cmd.ExecuteReader()) while (r.Read()) names.Add(r.GetString(0));
            return names;
        }
    }

    // A player: controller by position (QB_, WR_, DB_, LB_ in the body's name), motor, avatar, attributes, looks, routes,
    // the rotator holding the model with its hand locators, debug state text, catch collider and speed trail.
    static GameObject Player(string body)
    {
        string pos = body.Split('_')[0];
        var go = new GameObject(body);
        Resources.Register("Pools/PlayerSpawnPool/" + body, go);
        go.tag = pos == "QB" || pos == "WR" ? "OffensivePlayer" : "DefensivePlayer";
        Scene.Add(go, "CharacterController FP_Controller_" + pos + " FP_Motor FP_AvatarController FP_PlayerAttributes FP_Appearance FP_Target Pursuers FP_PlayerShadow FP_CharacterCollider" + (pos == "WR" ? " FP_Routes" : "")); // routes: receivers only (QB and DB override PreSnap)
        Scene.MakeIn(go, "Rotator/Model: Animator SkinnedMeshRenderer FP_UniqueAppearance FP_UniqueAppearanceGT2 AnimationEventHandler FP_PlayerHighlight")
            .GetComponent<Renderer>().sharedMaterial = new Material { name = "PlayerSkin" };
        Scene.MakeIn(go, "Rotator/Model/Number: MeshRenderer FP_JerseyNumber").GetComponent<Renderer>().sharedMaterial = new Material { name = "JerseyNumbers" };
        Scene.MakeIn(go, "Rotator/Model/Visor: MeshRenderer VisorLocator");
        Scene.MakeIn(go, "Rotator/Model/Root: FP_RootBoneLocator");
        Scene.MakeIn(go, "Rotator/Model/Root/R_Hand/R_Hand_Locator");
        Scene.MakeIn(go, "Rotator/Model/Root/L_Hand/L_Hand_Locator");
        Scene.MakeIn(go, "StatePivot/StateText: TextMesh");
        Scene.MakeIn(go, "CatchIndicator: MeshRenderer");
        GameObject c = Scene.MakeIn(go, "Rotator/CatchCollider: SphereCollider FP_CatchCollider");
        c.GetComponent<SphereCollider>().isTrigger = true;
        c.GetComponent<SphereCollider>().radius = 0.75f; // arms' reach around the body
        c.layer = LayerMask.NameToLayer("CatchCollider");
        c.tag = go.tag; // a defender's OnTriggerStay sees a body's trigger, and tackles again only on the offence's tag
        Scene.MakeIn(go, "SpeedParticles: TrailRenderer");
        Scene.Wire(go, 1);
        return go;
    }
}
