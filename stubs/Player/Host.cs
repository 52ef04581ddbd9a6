// Stand-in for the Unity player's loop: starts the scene, runs frames and the typed commands of DESIGN.md.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

public class Host
{
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    static float _energy = -1f;
    static int _charges;

    static Host()
    {
        EnergyController.UpdateEnergyDisplay += (e, c) => { _energy = e; _charges = c; };
    }

    // Builds the game's scene afresh and runs the start sequence for `settle` seconds.
    public static Host Start(float settle = 3f)
    {
        EngineLoop.Reset();
        _energy = -1f;
        EngineLoop.LevelLoader = Scene.Build;
        Application.LoadLevel(Settings.MainMenu);
        EngineLoop.Run(settle);
        return new Host();
    }

    public bool Quit { get; private set; }

    public string Command(string line)
    {
        string[] a = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (a.Length == 0 || a[0].StartsWith("#")) return "";
        try
        {
            switch (a[0])
            {
                case "wait": EngineLoop.Run(F(a[1])); return "";
                case "send": return Send(a[1], a[2], a.Length > 3 ? string.Join(" ", a.Skip(3)) : null);
                case "tap": Touches(new Vector2(F(a[1]), F(a[2])), new Vector2(F(a[1]), F(a[2])), 0f); return "";
                case "swipe": Touches(new Vector2(F(a[1]), F(a[2])), new Vector2(F(a[3]), F(a[4])), a.Length > 5 ? F(a[5]) : 0.2f); return "";
                case "key": Input.FeedKeyDown((KeyCode)Enum.Parse(typeof(KeyCode), a[1], true)); EngineLoop.Step(); EngineLoop.Step(); return "";
                case "pause": Application.FeedFocus(false); EngineLoop.Step(); return "";
                case "resume": Application.FeedFocus(true); EngineLoop.Step(); return "";
                case "show": return Show();
                case "quit": Application.Quit(); Quit = true; return "";
                default: return "unknown command: " + a[0];
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
        {
            return "bad command: " + line.Trim();
        }
    }

    static float F(string s) { return float.Parse(s, Inv); }

    // What a UI button's listener does: a message to the named object, the argument typed as the receiver's parameter.
    static string Send(string target, string method, string arg)
    {
        GameObject go = GameObject.Find(target);
        if (go == null) return "no active object " + target;
        string refused = Scene.Refuses(go, method);
        if (refused != null) return refused;
        object v = null;
        if (arg != null)
        {
            Type t = go.GetComponents<MonoBehaviour>().Where(c => c != null)
                .SelectMany(c => c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                .Where(x => x.Name == method && x.GetParameters().Length == 1).Select(x => x.GetParameters()[0].ParameterType)
                .OrderBy(x => x == typeof(string) ? 0 : 1).FirstOrDefault(x => x == typeof(string) || x.IsEnum || x.IsPrimitive) ?? typeof(string);
            v = t.IsEnum ? Enum.Parse(t, arg, true) : t == typeof(string) ? arg : Convert.ChangeType(arg, t, Inv);
        }
        // delivered within a frame, as the event system calls a button's listeners (a level load waits for the frame's end)
        Action deliver = null;
        deliver = () => { EngineLoop.OnFrame -= deliver; if (v == null) go.SendMessage(method); else go.SendMessage(method, v); };
        EngineLoop.OnFrame += deliver;
        EngineLoop.Step();
        return "";
    }

    // One finger: Began at `from`, Moved (Stationary where it stays) frames along the way, Ended at `to` (a tap when seconds is 0).
    static void Touches(Vector2 from, Vector2 to, float seconds)
    {
        int moves = Mathf.Max(0, Mathf.RoundToInt(seconds / EngineLoop.FrameTime) - 1);
        Vector2 last = from;
        for (int i = 0; i <= moves + 1; i++)
        {
            Vector2 p = i == 0 ? from : i > moves ? to : Vector2.Lerp(from, to, (float)i / (moves + 1));
            TouchPhase ph = i == 0 ? TouchPhase.Began : i > moves ? TouchPhase.Ended : p == last ? TouchPhase.Stationary : TouchPhase.Moved;
            Input.FeedTouches(new[] { new Touch { fingerId = 0, position = p, deltaPosition = p - last, deltaTime = EngineLoop.FrameTime, phase = ph, tapCount = 1 } });
            Input.FeedMouse(p, ph != TouchPhase.Ended);
            last = p;
            EngineLoop.Step();
        }
        Input.FeedTouches(new Touch[0]);
        EngineLoop.Step();
    }

    static string Show()
    {
        var sb = new StringBuilder();
        var mode = Object.FindObjectOfType<GT_GameModeController>();
        var scene = Object.FindObjectOfType<SceneScript_Base>();
        var play = Object.FindObjectOfType<GameplayController_Base>();
        sb.Append("mode: ").Append(mode != null ? mode.CurrentGameMode.ToString() : "-");
        sb.Append("  scene: ").Append(scene != null ? scene.CurrentState.ToString() : "-");
        sb.Append("  play: ").Append(play != null ? play.CurrentState.ToString() : "-").AppendLine();
        Func<string, object> tut = f => scene?.GetType().GetField(f, BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(scene);
        if (tut("_currentTutorialState") != null)
            sb.AppendFormat("tutorial: {0}  attempts: {1}  successes: {2}\n", tut("_currentTutorialState"), tut("_tutorialAttempts"), tut("_tutorialSuccesses"));
        var account = Object.FindObjectOfType<AccountController>();
        sb.Append("cash: ").Append(account != null ? account.Cash.ToString(Inv) : "-");
        var energy = Object.FindObjectOfType<EnergyController>();
        sb.Append("  energy: ").Append(_energy < 0 ? "-" : _energy.ToString("0.00", Inv)).Append("  charges: ").Append(energy != null ? energy.ChargesAvailable : _charges).AppendLine();
        foreach (string root in new[] { "UI2", "UI Root" })
        {
            GameObject r = GameObject.Find(root);
            if (r != null) Panels(r.transform, sb);
        }
        if (play == null) return sb.ToString().TrimEnd();
        var score = Object.FindObjectOfType<ScoreKeeper_Base>();
        if (score != null) sb.AppendFormat(Inv, "score: {0}  to beat: {1}\n", score.CurrentScore, score.ScoreToBeat);
        var dd = Object.FindObjectOfType<DownAndDistanceController>();
        if (dd != null) sb.AppendFormat(Inv, "down: {0} & {1:0.#}  line of scrimmage: {2:0.#}\n", dd.Down, dd.Distance, dd.LineOfScrimmage);
        var clock = Object.FindObjectOfType<Clocks>();
        if (clock != null) sb.AppendFormat(Inv, "clock: {0:0.0}  time-outs: {1}  running: {2}\n", clock.GameTime, clock.TimeOuts, clock.ClockRunning);
        var ball = Object.FindObjectOfType<GameBallController_Base>();
        if (ball != null)
        {
            sb.Append("ball: ").Append(ball.BallStatus);
            if (ball.ActiveBall != null) sb.Append(" at ").Append(V(ball.ActiveBall.transform.position));
            if (ball.BallCarrier != null) sb.Append(" carrier ").Append(ball.BallCarrier.name);
            sb.AppendLine();
        }
        GameObject camGo = GameObject.Find("GamePlayCamera");
        Camera cam = camGo != null ? camGo.GetComponent<Camera>() : null;
        foreach (FP_Controller_Base p in Object.FindObjectsOfType<FP_Controller_Base>().OrderBy(p => p.name))
        {
            var at = p.GetComponent<FP_PlayerAttributes>();
            sb.Append("player ").Append(p.name).Append(" \"").Append(at != null ? at.FirstName + " " + at.LastName : "").Append("\" ")
              .Append(p.CurrentState).Append(" at ").Append(V(p.transform.position));
            if (cam != null) { Vector3 s = cam.WorldToScreenPoint(p.transform.position); sb.AppendFormat(Inv, " screen ({0:0},{1:0})", s.x, s.y); }
            sb.AppendLine();
        }
        if (mode != null && mode.CurrentGameMode == GT_GameModeController.GameModes.MiniGame1) MiniGame(sb, cam, score, ball);
        return sb.ToString().TrimEnd();
    }

    // The mini game: the level, balls left, tier so far, pass stats, and the targets with their screen points.
    static void MiniGame(StringBuilder sb, Camera cam, ScoreKeeper_Base score, GameBallController_Base ball)
    {
        var levels = Object.FindObjectOfType<LevelController_Base>();
        var stats = Object.FindObjectOfType<MG_StatsTracker>();
        if (levels == null || score == null || stats == null) return;
        LevelSettings_Base l = levels.GetLevel(SceneScript_Base.Instance.MiniGameLevel);
        if (l == null) return;
        sb.AppendFormat(Inv, "level {0} \"{1}\" {2}, {3} {4}, tiers {5}/{6}/{7}  balls left: {8}  tier: {9}  bonus: {10}\n", SceneScript_Base.Instance.MiniGameLevel,
            l.levelName, l.gameType, l.gameLimiter, l.GetLimiterVal(), l.Tier1Score, l.Tier2Score, l.Tier3Score, ball != null ? ball.BallsRemaining : 0, score.FinalScoreTierLevel(), score.TimeBonus);
        sb.AppendFormat(Inv, "passes: {0}  hits: {1}  streak: {2}  longest: {3:0.0}  average: {4:0.0}\n", stats.PassesThrown, stats.TargetsHit, stats.LongestStreak, stats.LongestCompletion(), stats.AverageCompletion());
        foreach (TargetGroupManager_Base t in Object.FindObjectsOfType<TargetGroupManager_Base>().OrderBy(t => t.name))
        {
            sb.Append("target ").Append(t.name).Append(t.IsLive ? " live" : " down").Append(" at ").Append(V(t.transform.position));
            if (cam != null)
            {
                Vector3 s = cam.WorldToScreenPoint(t.transform.position), g = cam.WorldToScreenPoint(Vector3.Scale(t.transform.position, new Vector3(1f, 0f, 1f)));
                sb.AppendFormat(Inv, " screen ({0:0},{1:0}) ground ({2:0},{3:0})", s.x, s.y, g.x, g.y);
            }
            sb.AppendLine();
        }
    }

    static string V(Vector3 v) { return string.Format(Inv, "({0:0.0},{1:0.0},{2:0.0})", v.x, v.y, v.z); }

    // Active Panel-* objects and the active texts under them.
    static void Panels(Transform t, StringBuilder sb)
    {
        foreach (Transform c in t)
        {
            if (!c.gameObject.activeInHierarchy) continue;
            if (c.name.StartsWith("Panel-"))
            {
                sb.Append("panel ").Append(c.name);
                foreach (Behaviour b in c.GetComponentsInChildren<Behaviour>())
                {
                    PropertyInfo p = b.enabled ? b.GetType().GetProperty("text", typeof(string)) : null;
                    string s = p != null ? p.GetValue(b) as string : b.enabled ? b.GetType().GetField("text")?.GetValue(b) as string : null;
                    if (!string.IsNullOrEmpty(s)) sb.Append(" | ").Append(b.name).Append(": \"").Append(s.Replace("\n", " ")).Append('"');
                }
                sb.AppendLine();
            }
            else Panels(c, sb);
        }
    }
}
