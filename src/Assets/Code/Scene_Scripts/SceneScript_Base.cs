/*
 * Runs a scene through its states. Start calls Reset, then lets CheckTestingState swap in
 * TestingState when SceneTestOverride is set, then StartFSM launches the UpdateStates loop.
 * Whatever sets CurrentState (a state's own coroutine, AdvanceToNextState, RestartGame) picks the
 * next state, but it only begins once the running state's coroutine returns. CleanUpAndDestroy
 * ends the loop, turns the fireworks off at once and destroys the object. The other members show
 * or hide the field, load teams, return menu leftovers to their pools and switch the intro
 * fireworks.
 */
using UnityEngine;
using System;
using System.Collections;
using PathologicalGames;

// The scene's state machine: one instance at a time; each state is a coroutine named after it,
// run one after the other for as long as the FSM runs. Subclasses fill in the states of their mode.
public class SceneScript_Base : MessengerEnabledBehavior
{
	// AdvanceToNextState steps through them in this order.
	public enum SceneStates
	{
		None,
		GameLoading,
		LevelSelect,
		Intro,
		Instructions,
		GameRunning,
		GameEnd,
		FinishEntireGame,
		GameSummary,
		Menus,
		QuitGame,
		Tutorial
	}

	/// <summary>
	/// Shared by every subclass; Instance fills it lazily.
	/// </summary>
	protected static SceneScript_Base _instance;

	public SceneStates TestingState;
	public bool SceneTestOverride;
	public bool tutorialMode;
	public bool jumpToEnd;
	public int MiniGameLevel;

	protected SceneStates _currentState;
	protected SceneStates _prevState;
	protected bool _fsmRunning;
	protected GameObject _fieldElements;
	protected GameObject _introGameItems;
	protected GameObject _finishGameitems;
	protected GT_Game _activeGame;
	private Camera _introCamera;
	private Camera _gameplayCamera;
	private Camera _finishGameCamera;

	#region Accessors
	public static SceneScript_Base Instance
	{
		get
		{
			// Unity's bool test also treats a destroyed component as missing, so after
			// CleanUpAndDestroy the next call searches again and takes the first script
			// FindObjectsOfType returns.
			if (!_instance)
			{
				SceneScript_Base[] scripts = FindObjectsOfType(typeof(SceneScript_Base)) as SceneScript_Base[];
				if (scripts.Length > 0)
				{
					_instance = scripts[0];
				}
			}
			// With no scene script anywhere, a bare base instance is made on a new object; all of
			// its states only wait.
			if (_instance == null)
			{
				GameObject go = new GameObject("__SceneScriptController");
				_instance = go.AddComponent<SceneScript_Base>();
			}
			return _instance;
		}
	}

	public virtual SceneStates CurrentState
	{
		get { return _currentState; }
		set
		{
			// _prevState is overwritten on every set, even when the same state is set again.
			_prevState = _currentState;
			_currentState = value;
		}
	}

	public virtual GameObject FieldElements
	{
		get { return _fieldElements; }
		set { _fieldElements = value; }
	}

	// Modes without a game of the Games table play "no game": id 0.
	public virtual GT_Game ActiveGame
	{
		get
		{
			if (_activeGame == null)
			{
				_activeGame = new GT_Game(0);
			}
			return _activeGame;
		}
		set { _activeGame = value; }
	}

	public virtual GameObject IntroGameItems
	{
		get { return _introGameItems; }
		set { _introGameItems = value; }
	}

	public virtual GameObject FinishGameItems
	{
		get { return _finishGameitems; }
		set { _finishGameitems = value; }
	}

	// The scene script comes from a prefab, so it finds the scene's cameras (possibly inactive) by name.
	public Camera IntroCamera
	{
		get { return FindCamera(ref _introCamera, "IntroCamera"); }
	}

	public Camera GameplayCamera
	{
		get { return FindCamera(ref _gameplayCamera, "GamePlayCamera"); }
	}

	public Camera FinishGameCamera
	{
		get { return FindCamera(ref _finishGameCamera, "FinishGameCamera"); }
	}

	private static Camera FindCamera(ref Camera cam, string cameraName)
	{
		// Only an empty or destroyed cache starts a search; a camera not found stays null and is
		// searched for again on the next call.
		if (cam == null)
		{
			// GameObject.Find only returns active objects, hence the second search with
			// GT_Helpers.FindInactiveObject.
			GameObject go = GameObject.Find(cameraName);
			if (go == null)
			{
				go = GT_Helpers.FindInactiveObject("Cameras", cameraName);
			}
			cam = go == null ? null : go.GetComponent<Camera>();
		}
		return cam;
	}
	#endregion

	#region FSM
	public virtual IEnumerator Start()
	{
		// Reset runs first so that a testing state chosen in the inspector wins over any state a
		// subclass sets in Reset.
		Reset();
		CheckTestingState();
		StartFSM();
		yield return null;
	}

	protected virtual void Reset()
	{
	}

	protected void StartFSM()
	{
		// Stopping by name first keeps a second call from running two loops at once.
		StopCoroutine("UpdateStates");
		StartCoroutine("UpdateStates");
	}

	protected virtual IEnumerator UpdateStates()
	{
		_fsmRunning = true;
		while (_fsmRunning)
		{
			// The state's name is looked up as a method of this object, so each enum value needs a
			// coroutine of the same name. If that coroutine ends without changing the state, the
			// same state starts again.
			yield return StartCoroutine(CurrentState.ToString());
		}
	}

	protected void CheckTestingState()
	{
		if (SceneTestOverride)
		{
			CurrentState = TestingState;
		}
	}

	public void AdvanceToNextState()
	{
		int next = (int)CurrentState + 1;
		// Example: from Tutorial (11) next is 12, which is not below the 12 values, so the state
		// goes back to None.
		CurrentState = next < Enum.GetValues(typeof(SceneStates)).Length ? (SceneStates)next : SceneStates.None;
	}

	public virtual void CleanUpAndDestroy()
	{
		StartCoroutine(CleanUpAndDestroy_CR());
	}

	protected virtual IEnumerator CleanUpAndDestroy_CR()
	{
		// Clearing the flag ends the UpdateStates loop. StopAllCoroutines, one frame later, also
		// cancels a delayed fireworks shut-off, which is why the fireworks are turned off right
		// away here.
		CurrentState = SceneStates.None;
		_fsmRunning = false;
		ShutOffFireworksNow();
		yield return null;
		StopAllCoroutines();
		Destroy(gameObject);
	}
	#endregion

	#region States
	// A state the mode does not fill in just waits until something changes the state.
	private IEnumerator WaitInState(SceneStates state)
	{
		while (CurrentState == state)
		{
			yield return null;
		}
	}

	protected virtual IEnumerator None() { return WaitInState(SceneStates.None); }
	protected virtual IEnumerator GameLoading() { return WaitInState(SceneStates.GameLoading); }
	protected virtual IEnumerator LevelSelect() { return WaitInState(SceneStates.LevelSelect); }
	protected virtual IEnumerator Intro() { return WaitInState(SceneStates.Intro); }
	protected virtual IEnumerator Instructions() { return WaitInState(SceneStates.Instructions); }
	protected virtual IEnumerator GameRunning() { return WaitInState(SceneStates.GameRunning); }
	protected virtual IEnumerator GameEnd() { return WaitInState(SceneStates.GameEnd); }
	protected virtual IEnumerator FinishEntireGame() { return WaitInState(SceneStates.FinishEntireGame); }
	protected virtual IEnumerator GameSummary() { return WaitInState(SceneStates.GameSummary); }
	protected virtual IEnumerator Menus() { return WaitInState(SceneStates.Menus); }
	protected virtual IEnumerator QuitGame() { return WaitInState(SceneStates.QuitGame); }
	protected virtual IEnumerator Tutorial() { return WaitInState(SceneStates.Tutorial); }
	#endregion

	#region Game elements
	protected virtual void LoadTeams()
	{
		Team_Offense.Instance.LoadTeam();
		// The defense loads only while its component is enabled.
		if (Team_Defense.Instance.enabled)
		{
			Team_Defense.Instance.LoadTeam();
		}
	}

	protected virtual void HideGameElements()
	{
		if (FieldElements != null)
		{
			FieldElements.SetActive(false);
		}
	}

	protected virtual void ShowGameElements()
	{
		if (FieldElements != null)
		{
			FieldElements.SetActive(true);
		}
	}

	public virtual void RestartGame()
	{
		CurrentState = SceneStates.Intro;
	}

	protected virtual void ReportGameStartAnalytics()
	{
	}

	protected virtual void ReportGameFinishAnalytics(bool didForfeit)
	{
	}

	protected void UnloadUnusedResources()
	{
		Resources.UnloadUnusedAssets();
		GC.Collect();
	}

	// Players and player renderers left over from the menus go back to their pools.
	protected void CleanSweepPlayersAndObjectRenderers()
	{
		foreach (FP_Controller_Base player in FindObjectsOfType<FP_Controller_Base>())
		{
			PlayerFileManagement.UnloadPlayer(player.transform);
		}

		SpawnPool pool = null;
		// Without that pool nothing is despawned, and only renderers this pool spawned go back,
		// under the pool's transform.
		if (PoolManager.Pools.TryGetValue("ObjectRendererSpawnPool", out pool))
		{
			foreach (UIObjectRenderer objectRenderer in FindObjectsOfType<UIObjectRenderer>())
			{
				if (pool.IsSpawned(objectRenderer.transform))
				{
					pool.Despawn(objectRenderer.transform, pool.transform);
				}
			}
		}
	}
	#endregion

	#region Fireworks
	public virtual void StartFireworks()
	{
		SetFireworksActive(true);
	}

	public virtual void ShutOffFireworks()
	{
		StartCoroutine(DelayShutOffFireworks());
	}

	public virtual void ShutOffFireworksNow()
	{
		SetFireworksActive(false);
	}

	protected virtual IEnumerator DelayShutOffFireworks()
	{
		// The fireworks stay on for one more second.
		yield return new WaitForSeconds(1.0f);
		SetFireworksActive(false);
	}

	private void SetFireworksActive(bool active)
	{
		// Missing intro items or a missing Intro-Fireworks child leaves things as they are.
		if (IntroGameItems == null)
		{
			return;
		}
		Transform fireworks = IntroGameItems.transform.Find("Intro-Fireworks");
		if (fireworks != null)
		{
			fireworks.gameObject.SetActive(active);
		}
	}
	#endregion
}
