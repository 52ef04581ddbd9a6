/*
 * Shows short on-screen reaction texts for game events. Player-based events send a message and a
 * point 1.4 units above the player to PanelController2. Football-based events and target scores
 * spawn pooled prefabs from "ActionSpawnPool" at a world position and set their text by
 * SendMessage. Score and SuddenDeathStarted are overrides of MessengerEnabledBehavior that trigger
 * panel texts. A lazily found or created singleton gives access through Instance.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

public class ActionEventController : MessengerEnabledBehavior
{
	/// <summary>
	/// Cached by Instance; Unity's null check also treats a destroyed component as missing.
	/// </summary>
	private static ActionEventController _instance;
	
	public GameObject actionTextPrefab;

	public GameObject onScreenAnimatedGroup;
	public GameObject targetScorePrefab;

	void Start()
	{
		// Used when no group is assigned in the inspector; the lookup also finds inactive objects.
		if (onScreenAnimatedGroup == null)
		{
			onScreenAnimatedGroup = GT_Helpers.FindInactiveObject("UI Root","Panel-ActionText");
		}
    }
	
	void Update()
	{
		
	}
	
	public void ShowTargetHitScore(int scoreVal, Vector3 spawnLocation)
	{
        StartCoroutine(ShowTargetHitScore_CR(scoreVal, spawnLocation));
    }

	private IEnumerator ShowTargetHitScore_CR(int scoreVal, Vector3 spawnLocation)
	{
	    // A zero score spawns nothing.
	    if (scoreVal == 0)
	    {
	        yield break;
	    }
	    
        // Pooled instances are reused, so the text and position are set again on every spawn.
        Transform tsf = PoolManager.Pools["ActionSpawnPool"].Spawn("TargetScoreActionPrefab");
        tsf.SendMessage("SetActionText", scoreVal, SendMessageOptions.DontRequireReceiver);
        tsf.position = spawnLocation;
		
		yield return null;
	}
    
    protected override IEnumerator Catch(FP_Controller_Base ballCarrier)
    {
        yield return null;
    }

    private void StartActionText(Vector3 textPos, string message)
    {
        Transform tsf = PoolManager.Pools["ActionSpawnPool"].Spawn("FieldActionPrefab");
        tsf.SendMessage("SetActionText", message, SendMessageOptions.DontRequireReceiver);
        tsf.position = textPos;
    }

    public void StartPassTipped(FP_Controller_Base player)
    {
        // Player overloads go through PanelController2 with a 1.4 upward offset; the football
        // overloads below spawn pooled text at the ball itself.
        PanelController2.Instance.OpenAndShowActionText("TIPPED!", player.transform.position + new Vector3(0f, 1.4f, 0f));
    }

    public void StartPassTipped(Football football)
    {
        StartActionText(football.transform.position, "TIPPED!");
    }

    public void StartPassDropped(FP_Controller_Base player)
    {
        PanelController2.Instance.OpenAndShowActionText("DROPPED!", player.transform.position + new Vector3(0f, 1.4f, 0f));
    }

    public void StartPassDropped(Football football)
    {
        StartActionText(football.transform.position, "DROPPED!");
    }

    public void StartPassBrokenUp(FP_Controller_Base player)
    {
        PanelController2.Instance.OpenAndShowActionText("BROKEN-UP!", player.transform.position + new Vector3(0f, 1.4f, 0f));
    }

    public void StartPassBrokenUp(Football football)
    {
        StartActionText(football.transform.position, "BROKEN-UP!");
    }

    public void StartGetTrucked(FP_Controller_Base player)
    {
        PanelController2.Instance.OpenAndShowActionText("TRUCKED!!!", player.transform.position + new Vector3(0f, 1.4f, 0f));
    }

	protected override IEnumerator Tipped(Football football)
	{
		yield return null;
	}
	
	protected override IEnumerator Intercepted(Football football)
	{
		yield return null;
	}
	
	protected override IEnumerator Score()
	{
        PanelController2.Instance.ShowTouchdownText();
        yield return null;
	}

    protected override IEnumerator SuddenDeathStarted()
    {
        PanelController2.Instance.ShowSuddenDeathText();
        // Showing the text first and then yielding the base coroutine keeps the base class's
        // sudden-death handling running afterwards.
        yield return base.SuddenDeathStarted();
    }

    public void ShowFinishGameText()
    {
        StartCoroutine(ShowOnScreenText("TouchdownText", "GAMETIME HALL OF FAME CHAMPION!!!"));
    }

    private IEnumerator ShowOnScreenText(string animToPlay, string textLabelMessage)
    {
        yield break;
    }

    /// <summary>
    /// The scene is searched first and the first match is taken. Only if none exists is a new
    /// "__GameplayControllers" object created to hold the component.
    /// </summary>
    public static ActionEventController Instance
    {
        get
        {
            if (!_instance)
            {
                ActionEventController[] objects = FindObjectsOfType(typeof(ActionEventController)) as ActionEventController[];
                if (objects.Length > 0)
                {
                    _instance = objects[0];
                }
            }
            if (_instance == null)
            {
                GameObject singleton = new GameObject();
                _instance = singleton.AddComponent<ActionEventController>();
                singleton.name = "__GameplayControllers";
            }
            return _instance;
        }
    }
}
