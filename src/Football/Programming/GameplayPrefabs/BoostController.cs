/*
 * Runs the turbo meter and team boosts. TurboPower, from 0 to 100, drains while the ball carrier's
 * turbo is on. It refills each frame while the game clock runs, optionally at 2x or 3x for 30
 * seconds, and the UI slider mirrors it. Speed boosts raise movement modifiers for every offensive
 * player or one chosen player until _boostEnabled is cleared, which PlayEnd and OnDisable do.
 * OverrideOffense and OverrideDefense keep a 0 to 10 level per side and apply it as a 0 to 100
 * attribute override. The Instance singleton reuses or creates "__GameplayControllers".
 */
using UnityEngine;
using System.Collections;

public class BoostController : MessengerEnabledBehavior
{
	public enum BoostTypes{Speed, Catch, Overall, SoloSpeed};
	
	private static BoostController _instance;
	
    public bool turboMeterDispalyed = false;

    private BoostTypes _currentBoostType;
    private bool _boostEnabled;
    /// <summary>
    /// Level on a 0 to 10 scale, starting at the midpoint; it is multiplied by 10 when applied to
    /// attributes.
    /// </summary>
    private int _offenseOverride = 5;
    private int _defenseOverride = 5;
    private float _turboPower = 100f;
    /// <summary>
    /// 1 means normal refill; 2 or 3 apply while _turboReplenishMultiplerTime counts down.
    /// </summary>
    private int _turboReplenishMultipler = 1;
    private float _turboReplenishMultiplerTime;

    /// <summary>
    /// Drain in power per second: a full 100 tank lasts about 100/45 ≈ 2.2 seconds of turbo.
    /// </summary>
    private float _turboUseMultiplier = 45f;
    public bool turboDeactivated;
    private bool _turboInUse;
    private UnityEngine.UI.Slider _turboBoostSlider;
    [SerializeField] public GameObject _openTurboUpgradeButton;

    public bool TurboInUse
    {
        get { return _turboInUse; }
    }

    void Awake()
    {
        // The slider lookup may fail this early; UpdateTurboMeter retries whenever the slider is
        // still missing.
        CheckAndInitSlider();
    }

    void Update()
    {
        ReplenishTurbo();
    }

    void Start()
    {
        TempInit();
    }

    private void CheckAndInitSlider()
    {
        if (_turboBoostSlider)
        {
            return;
        }

        // This now requires the TurboMeter to manage itself via the PanelController. Again, we don't want to bring in models/init_calls this far into the gameplay.
        GameObject turboMeterGo = PanelController2.Instance.FetchPanelGameObject("TurboMeter");

        // If the path is absent the slider stays null and the meter simply isn't drawn until a
        // later retry finds it.
        Transform sliderTransform = turboMeterGo.transform.FindChild("Layout/TurboSlider");
        if (sliderTransform)
        {
            _turboBoostSlider = sliderTransform.GetComponent<UnityEngine.UI.Slider>();
        }

    }

    public override void OnEnable()
    {
        base.OnEnable();
    }

    public override void OnDisable()
    {
        base.OnDisable();
        // Clearing _boostEnabled is the condition the speed-boost loops wait on before resetting
        // player modifiers.
        _boostEnabled = false;
    }

    void TurboBoostPanelShown(GameObject go)
    {
        // With 2x active, the 2X buy button is hidden and marked in use. With 3x, both buy buttons
        // are hidden and the 2X label reverts to plain text.
        if (_turboReplenishMultipler == 2)
        {
            NGUITools.SetActive(GT_Helpers.FindInactiveObject(Settings.HUDRoot, "2XRegenButton"), false);
            GameObject disabledBtn = GT_Helpers.FindInactiveObject(Settings.HUDRoot, "2XDisabledLabel");
            disabledBtn.GetComponent<UILabel>().text = "2x Regen \n (In-Use)";
        }
        else if (_turboReplenishMultipler == 3)
        {
            NGUITools.SetActive(GT_Helpers.FindInactiveObject(Settings.HUDRoot, "2XRegenButton"), false);
            GameObject disabledBtn = GT_Helpers.FindInactiveObject(Settings.HUDRoot, "2XDisabledLabel");
            disabledBtn.GetComponent<UILabel>().text = "2x Regen";

            NGUITools.SetActive(GT_Helpers.FindInactiveObject(Settings.HUDRoot, "3XRegenButton"), false);
        }
    }

    private void ReactivateTurboPurshaseButton(int multiplier)
    {
        // The button name is built from the multiplier, e.g. 3 gives "3XRegenButton".
        NGUITools.SetActive(GT_Helpers.FindInactiveObject(Settings.HUDRoot, multiplier.ToString() + "XRegenButton"),
            true);
        
        if (_openTurboUpgradeButton != null)
        {
            _openTurboUpgradeButton.transform.FindChild("Label").GetComponent<UILabel>().text = "+";
        }
    }

    public void SetTurboRegen2X()
    {
        EnableTurboReplenishMultiplier(2);
        if (_openTurboUpgradeButton != null)
        {
            _openTurboUpgradeButton.transform.FindChild("Label").GetComponent<UILabel>().text = "2x";
        }
    }

    public void SetTurboRegen3X()
    {
        EnableTurboReplenishMultiplier(3);
        if (_openTurboUpgradeButton != null)
        {
            _openTurboUpgradeButton.transform.FindChild("Label").GetComponent<UILabel>().text = "3x";
        }
    }

    public void SetTurboMax()
    {
        TurboPower = 100;
        UpdateTurboMeter();
    }

    public BoostTypes CurrentBoostType
    {
        get { return _currentBoostType; }
        set { _currentBoostType = value; }
    }

    /// <summary>
    /// Speed boosts every offensive player right away; SoloSpeed only asks InputController to pick
    /// a player and starts no boost here.
    /// </summary>
    public void BoostActivated()
    {
        _boostEnabled = true;

        if (_currentBoostType == BoostTypes.Speed)
        {
            StartCoroutine(StartSpeedBoost());
        }

        if (_currentBoostType == BoostTypes.SoloSpeed)
        {
            InputController.Instance.SelectPlayer();
            return;
        }
    }

    public bool IsThisThePlayer(FP_Controller_Base player, string searchTag)
    {
        return true;
    }

    /// <summary>
    /// Returns true only when the type is SoloSpeed and the given player is tagged OffensivePlayer;
    /// in that case the solo boost coroutine is started.
    /// </summary>
    public bool StartSoloBoost(Transform player)
    {
        switch (_currentBoostType)
        {
            case BoostTypes.Speed:
                return false;
            case BoostTypes.SoloSpeed:
                {
                    FP_Controller_Base controller = player.GetComponent<FP_Controller_Base>();

                    if (player.tag != "OffensivePlayer")
                    {
                        return false;
                    }


                    StartCoroutine("SoloSpeedBoost", controller);
                    return true;
                }
            default:
                return false;
        }
    }

    IEnumerator SoloSpeedBoost(FP_Controller_Base player)
    {
        player.PlayerHighlight(Color.blue);

        // The modifiers stay at 40 until _boostEnabled is cleared, then they are set to 0 rather
        // than to any earlier values.
        player.Attributes.SpeedMod = 40f;
        player.Attributes.AccelerationMod = 40f;
        player.Attributes.AgilityMod = 40f;

        while (_boostEnabled)
        {
            yield return null;
        }

        player.Attributes.SpeedMod = 0f;
        player.Attributes.AccelerationMod = 0f;
        player.Attributes.AgilityMod = 0f;
    }

    IEnumerator StartSpeedBoost()
    {
        // This snapshot of offensive players is reused for the reset, so players spawned mid-boost
        // are not touched. Objects without a controller are skipped both times.
        GameObject[] foundPlayers = GameObject.FindGameObjectsWithTag("OffensivePlayer");

        foreach (GameObject go in foundPlayers)
        {
            FP_Controller_Base player = go.GetComponent<FP_Controller_Base>();
            if (player == null)
            {
                continue;
            }

            player.PlayerHighlight(Color.blue);

            FP_PlayerAttributes att = go.GetComponent<FP_PlayerAttributes>();
            att.SpeedMod = 40f;
            att.AgilityMod = 40f;
            att.AccelerationMod = 40f;
        }

        while (_boostEnabled)
        {
            yield return null;
        }

        foreach (GameObject go in foundPlayers)
        {
            FP_Controller_Base player = go.GetComponent<FP_Controller_Base>();
            if (player != null)
            {
                FP_PlayerAttributes att = go.GetComponent<FP_PlayerAttributes>();
                att.SpeedMod = 0f;
                att.AgilityMod = 0f;
                att.AccelerationMod = 0f;
            }
        }
    }

    public int OverrideOffense(int changeAmount)
    {
        GameObject[] foundPlayers = GameObject.FindGameObjectsWithTag("OffensivePlayer");
        // The level is clamped before use. For example, 5 with +3 becomes 8 and applies 80; 8 with
        // +5 clamps to 10 and applies 100. A positive change highlights players blue; zero or
        // negative highlights them red.
        _offenseOverride = Mathf.Clamp(_offenseOverride + changeAmount, 0, 10);

        foreach (GameObject go in foundPlayers)
        {
            FP_Controller_Base goPlayer = go.GetComponent<FP_Controller_Base>();
            if (goPlayer != null)
            {
                if (changeAmount > 0)
                {
                    goPlayer.PlayerHighlight(Color.blue);
                }
                else
                {
                    goPlayer.PlayerHighlight(Color.red);
                }

                goPlayer.Attributes.OverrideAllAttributes(_offenseOverride*10);
            }
        }

        return _offenseOverride;
    }

    public int OverrideDefense(int changeAmount)
    {
        GameObject[] foundPlayers = GameObject.FindGameObjectsWithTag("DefensivePlayer");
        _defenseOverride = Mathf.Clamp(_defenseOverride + changeAmount, 0, 10);

        foreach (GameObject go in foundPlayers)
        {
            FP_Controller_Base goPlayer = go.GetComponent<FP_Controller_Base>();
            if (goPlayer != null)
            {
                if (changeAmount > 0)
                {
                    goPlayer.PlayerHighlight(Color.blue);
                }
                else
                {
                    goPlayer.PlayerHighlight(Color.red);
                }

                goPlayer.Attributes.OverrideAllAttributes(_defenseOverride*10);
            }
        }

        return _defenseOverride;
    }

    public void ActivateTurbo()
    {
        if (turboDeactivated)
        {
            return;
        }

        // Setting _turboInUse before starting the coroutine keeps repeated calls from stacking
        // boosts, and turbo needs a current ball carrier.
        if (_turboInUse == false && GameBallController_Base.Instance.BallCarrier != null)
        {
            _turboInUse = true;
            StartCoroutine(TurboBoost(GameBallController_Base.Instance.BallCarrier));
        }
    }

    public void DeactivateTurbo()
    {
        // The TurboBoost loop sees this on its next frame and then stops the sounds and restores
        // the player.
        _turboInUse = false;
    }

    private IEnumerator TurboBoost(FP_Controller_Base player)
    {
        if (TurboPower < .1f)
            yield break;

        AudioController.Play("ActivateTurbo");
        AudioController.Play("TurboLoop");
        AudioController.Play("HeartbeatLoop");

        // turn on the speed trail attached to the player.
        ((TrailRenderer) player.transform.FindChild("SpeedParticles").GetComponent(typeof (TrailRenderer))).enabled =
            true;

        float boostPercentage = 1.2f;
        // The overrides are 1.2 times the player's base values, e.g. a base speed of 80 becomes
        // 96, and they are set back to 0 when the loop ends.
        player.Attributes.SpeedOvr = player.Attributes._attributes._speedP*boostPercentage;
        player.Attributes.AccelerationOvr = player.Attributes._attributes._accelerationP*boostPercentage;

        while (_turboInUse)
        {
            UseTurbo();
            yield return null;
        }

        // Stop the sounds
        AudioController.Stop("TurboLoop");
        AudioController.Stop("HeartbeatLoop");

        // The carrier may have been destroyed during the boost, in which case there is nothing to
        // restore.
        if (player == null)
        {
            yield break;
        }

        player.Attributes.SpeedOvr = 0f;
        player.Attributes.AccelerationOvr = 0f;

        Transform playerTransform = player.transform.FindChild("SpeedParticles");
        if (playerTransform != null)
        {
            TrailRenderer trailRenderer = playerTransform.GetComponent<TrailRenderer>();
            if (trailRenderer != null)
            {
                trailRenderer.enabled = false;
            }
        }
    }

    private void UseTurbo()
    {
        // At 60 frames per second this removes about .75 per frame. Reaching 0 ends the boost loop
        // on its next pass.
        TurboPower = Mathf.Clamp(TurboPower - (Time.deltaTime*_turboUseMultiplier), 0, 100);

        UpdateTurboMeter();

        if (TurboPower <= 0f)
        {
            _turboInUse = false;
        }
    }

    public void ReplenishTurbo()
    {
        // There is no refill while turbo is running or the clock is stopped, and the regen
        // multiplier's timer is paused then too.
        if (_turboInUse || !Clocks.Instance.ClockRunning)
        {
            return;
        }

        float regenMultiplier = 3;

        UpdateTurboReplenishMultiplerTime();

        if (TurboPower < 100)
        {
            // Normal refill is 3 per second, so empty to full takes about 33 seconds, and about 11
            // at 3x. One frame can push the value slightly past 100; the next frame sets it back
            // to exactly 100.
            TurboPower += Time.deltaTime*regenMultiplier*_turboReplenishMultipler;
        }
        else
        {
            TurboPower = 100;
        }

        UpdateTurboMeter();
    }

    private void UpdateTurboMeter()
    {
        if (_turboBoostSlider)
        {
            // The slider works on a 0 to 10 scale, so full power of 100 shows as 10.
            _turboBoostSlider.value = TurboPower*.1f;
        }
        else
        {
            CheckAndInitSlider();
        }
    }

    public void EnableTurboReplenishMultiplier(int multiplier)
    {
        _turboReplenishMultipler = multiplier;
        // Every purchase restarts the timer at 30 seconds, even if a multiplier is already active.
        _turboReplenishMultiplerTime = 30f;
    }

    void UpdateTurboReplenishMultiplerTime()
    {
        if (_turboReplenishMultipler == 1)
        {
            return;
        }

        _turboReplenishMultiplerTime -= Time.deltaTime;

        // When the timer runs out, refill returns to the normal rate.
        if (_turboReplenishMultiplerTime <= 0f)
        {
            _turboReplenishMultipler = 1;
            _turboReplenishMultiplerTime = 0f;
        }
    }

    protected override IEnumerator GameQuit()
    {
		yield return null;
		
		StopAll();
    }

    protected override IEnumerator GameStartedFromSS()
    {
        SetTurboMax();

        yield return null;
    }

    protected override IEnumerator PlayEnd()
    {
        // Each play end alternates the type between SoloSpeed and Speed; any other type becomes
        // SoloSpeed. Clearing both flags ends any running turbo and boost loops.
        if (_currentBoostType == BoostTypes.SoloSpeed)
        {
            _currentBoostType = BoostTypes.Speed;
        }
        else
        {
            _currentBoostType = BoostTypes.SoloSpeed;
        }
		
		_turboInUse = false;
		_boostEnabled = false;
        AudioController.Stop("TurboLoop");
        AudioController.Stop("HeartbeatLoop");
        
        yield return null;
    }
	
	protected override IEnumerator PreSnapStart()
	{
	    yield return null;
        UpdateBoostButton();
	}
    
    void UpdateBoostButton()
    {
    }

    private void TempInit()
    {
        // Start begins on SoloSpeed, so the first PlayEnd switches to Speed.
        _currentBoostType = BoostTypes.SoloSpeed;
    }

    public void DisplayTurboPanel(bool isVisible)
    {
        // The slider must already have been found, since its parent object is what gets shown or
        // hidden.
        _turboBoostSlider.transform.parent.gameObject.SetActive(isVisible);
    }

    public static BoostController Instance
    {
        get
        {
            if (!_instance)
            {
                BoostController[] objects = FindObjectsOfType(typeof (BoostController)) as BoostController[];
                if (objects.Length > 0)
                {
                    _instance = objects[0];
                }
            }
            if (_instance == null)
            {
                // An existing "__GameplayControllers" object is reused, such as one made by
                // another controller's Instance, so gameplay singletons share a holder.
                GameObject gameplayContollersGameObj = GameObject.Find("__GameplayControllers");
                if(gameplayContollersGameObj == null)
                {
                    gameplayContollersGameObj = new GameObject();
                    gameplayContollersGameObj.name = "__GameplayControllers";
                }
                _instance = gameplayContollersGameObj.AddComponent<BoostController>();
            }
            return _instance;
        }
    }

    public UnityEngine.UI.Slider TurboBoostSlider
    {
        get { return _turboBoostSlider; }
        set { _turboBoostSlider = value; }
    }

    /// <summary>
    /// The setter does not clamp; UseTurbo clamps to 0 to 100 and ReplenishTurbo caps at 100.
    /// </summary>
    public float TurboPower
    {
        get { return _turboPower; }
        set { _turboPower = value; }
    }
}
