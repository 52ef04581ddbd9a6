/*
 * Tracks a play-energy value between 0 and 1 that drains by a fixed step per game and refills
 * linearly over time, including the time the app was closed or paused. Saved values are read once
 * in InitialEnergySetup, after which UpdateEnergy_CR adds energy every 0.33 s and periodically
 * writes the energy and a timestamp back. The gap between that timestamp and now is turned into
 * offline recharge on startup and on resume. IncrementDrain and CanPlay apply the per-game cost,
 * and listeners learn of changes through the UpdateEnergyDisplay and EnergyFilledOrDepleted
 * events.
 */
using UnityEngine;
using System.Collections;

public class EnergyController : MessengerEnabledBehavior {

    private static EnergyController _instance;
    /// <summary>
    /// Current energy as a fraction, where 1 is full; RechargeEnergy and FillEnergy cap it at 1 and
    /// IncrementDrain floors it at 0.
    /// </summary>
    private float fEnergy;

    private float pollTime = 2;
    private bool bRecharging = true;
    private int nRechargeRate = 40;//(in mins, go from 0 to 100 in this many minutes)
    /// <summary>
    /// A negative value makes CanPlay always return true and IncrementDrain leave the energy
    /// unchanged.
    /// </summary>
    private int nIncrementsFullDrain = 5; //Essentially the cost of a game
    private int nCharges = 1;

    private bool _unlimitedEnergyPurchased = false;

    public delegate void EnergyUpdated( float energy, int charges );

    public static event EnergyUpdated UpdateEnergyDisplay;

    public delegate void FillOrDepleteEnergy();

    public static event FillOrDepleteEnergy EnergyFilledOrDepleted;

    private static string fEnergyPrefStr = "energy";
    private static string nIncrementsFullDrainPrefStr = "energy_full_drain_increment";
    private static string nRechargeRatePrefStr = "energy_recharge_rate";
    /// <summary>
    /// Holds the time of the last save as DateTime.Now.ToString(); GetTimeDifferenceFromLastRun
    /// parses it back to measure time spent away.
    /// </summary>
    private static string sTimeStampStr = "energy_time_stamp";


#region Init Methods

 

    private void Start()
    {
        
    }

    public override void OnEnable()
    {
        base.OnEnable();
        // Runs on every enable, so the saved state is reloaded and offline recharge is applied
        // each time the component is re-enabled.
        StartCoroutine(InitialEnergySetup());
    }

    public override void OnDisable()
    {
        base.OnDisable();
    }

    public IEnumerator InitialEnergySetup()
    {
        // Saved preferences are read only after a 0.15 s delay.
        yield return new WaitForSeconds(0.15f);
        if (!RCPrefs.HasEncryptedKey(fEnergyPrefStr))
        {
            // With no saved energy, play starts with full energy.
            fEnergy = 1;
            RCPrefs.SetEncryptedFloat(fEnergyPrefStr, fEnergy);
        }
        else
        {
            //Load from PlayerPrefs
            fEnergy = RCPrefs.GetEncryptedFloat(fEnergyPrefStr);
        }

        // Values already saved override the field defaults, so changing the defaults in code only
        // affects installs that have no saved value.
        if(!RCPrefs.HasEncryptedKey(nIncrementsFullDrainPrefStr) )
        {
            RCPrefs.SetEncryptedInt(nIncrementsFullDrainPrefStr, nIncrementsFullDrain );
        }
        else
        {
            nIncrementsFullDrain = RCPrefs.GetEncryptedInt(nIncrementsFullDrainPrefStr);
        }

        if(!RCPrefs.HasEncryptedKey(nRechargeRatePrefStr) )
        {
            RCPrefs.SetEncryptedInt(nRechargeRatePrefStr, nRechargeRate);
        }
        else
        {
            nRechargeRate = RCPrefs.GetEncryptedInt(nRechargeRatePrefStr);
        }

        if (!RCPrefs.HasEncryptedKey(sTimeStampStr))
        {
            // Seeding the stamp with the current time makes the first run's offline recharge 0.
            RCPrefs.SetEncryptedString( sTimeStampStr, System.DateTime.Now.ToString() );
        }


        //Get time since last run
        int nTimeDiff = GetTimeDifferenceFromLastRun();
        // Seconds passed since the last save are credited as recharge, e.g. 1200 s with a
        // 40-minute rate adds 1200 / 2400 = 0.5.
        RechargeEnergy(nTimeDiff);

        UpdateEnergyBar();
        // Stops any running update loop before starting a new one, so energy is not recharged
        // twice per tick.
        StopAllCoroutines();
        StartCoroutine(UpdateEnergy_CR());

        CheckIfUnlimitedEnergyPurchased();

    }

    public void CheckIfUnlimitedEnergyPurchased()
    {
        if (Unibiller.GetPurchaseCount("gt2_unlimited_energy") > 0)
        {
            _unlimitedEnergyPurchased = true;
        }
    }

    public void SetUnlimitedPurchase( bool isUnlimited )
    {
        _unlimitedEnergyPurchased = isUnlimited;
    }

    private int GetTimeDifferenceFromLastRun()
    {
        int nTimeDiff_Seconds = 0;
        // When no stamp is stored, the default is the current time, which gives a difference of
        // about 0. If parsing fails, 0 is returned and no offline recharge is applied.
        string sTimeStamp = RCPrefs.GetEncryptedString(sTimeStampStr, System.DateTime.Now.ToString());
        System.DateTime results = System.DateTime.Now;

        if (System.DateTime.TryParse(sTimeStamp, out results))
        {
             nTimeDiff_Seconds =  (int)(System.DateTime.Now - results).TotalSeconds;
        }

        return nTimeDiff_Seconds;
    }


    private void UpdateEnergyBar()
    {
        if (UpdateEnergyDisplay != null)
        {
            UpdateEnergyDisplay(fEnergy, nCharges);
        }
    }

#endregion

    public int ChargesAvailable
    {
        get { return nCharges; }
        set
        {
            // This writes the new count to the database and leaves nCharges, which the getter and
            // UpdateEnergyBar use, unchanged.
            string sQuery = "UPDATE Energy SET nCharges = " + value.ToString();
            SQLiteQuery sql = new SQLiteQuery(DB.Instance.db, sQuery);
            sql.Step();
            sql.Release();
        }
    }

    public void AddNewCharges(int newCharges)
    {
    }

    public void UseCharge()
    {
    }

    private IEnumerator UpdateEnergy_CR()
    {
        float updateTime = 0.33f;
        // Counts down from pollTime by 0.33 each tick and saves once it drops below 0. From 2,
        // that happens on the 7th tick (2 − 2.31 = −0.31), so a save occurs about every 2.31 s.
        float saveToDiskTime = pollTime;
        while (true)
        {
            if (bRecharging)
            {
                RechargeEnergy(updateTime);
            }

            saveToDiskTime -= updateTime;

            if (saveToDiskTime < 0)
            {
                SaveEnergyToDisk();
                saveToDiskTime = pollTime;
            }

            yield return new WaitForSeconds(updateTime);
        }
    }

    private void SaveEnergyToDisk()
    {
        RCPrefs.SetEncryptedFloat(fEnergyPrefStr, fEnergy);
        // The stamp is always saved together with the energy so that the next load recharges only
        // for the time after this value was stored.
        RCPrefs.SetEncryptedString(sTimeStampStr, System.DateTime.Now.ToString() );
    }

    private void RechargeEnergy(float fTimeElapsed)  //fTimeElapsed in seconds
    {
        if (fEnergy < 1)
        {
            // Linear refill: each second adds 1 / (60 × nRechargeRate). At 40 minutes, one 0.33 s
            // tick adds 0.33 / 2400 ≈ 0.00014.
            fEnergy += (fTimeElapsed / (60 * nRechargeRate ) ); //Recharge to full in nRechargeRate minutes
            if (fEnergy > 1)
            {
                fEnergy = 1;
            }
        }
        UpdateEnergyBar();
    }

    public void FillEnergy()
    {
        AudioController.Play("FillEnergy");
        // The value is not written to disk here; the next periodic save or lifecycle save stores
        // it.
        fEnergy = 1;
        UpdateEnergyBar();

        if (EnergyFilledOrDepleted != null)
        {
            EnergyFilledOrDepleted();
        }
    }

    public void IncrementDrain()
    {
        if (_unlimitedEnergyPurchased)
        {
            return;
        }

        // Listeners are notified before the negative-count check, so they hear about a drain even
        // when no energy is taken.
        if (EnergyFilledOrDepleted != null)
        {
            EnergyFilledOrDepleted();
        }

        if (nIncrementsFullDrain < 0)
            return;

        // Each game costs 1 / nIncrementsFullDrain. With 5, energy drops by 0.2, for example from
        // 0.3 to 0.1, and from 0.1 it is clamped to 0 rather than going to −0.1.
        fEnergy = Mathf.Max(fEnergy - (1f / nIncrementsFullDrain), 0);

        UpdateEnergyBar();
        SaveEnergyToDisk();

    }

    public bool CanPlay()
    {
        if (nIncrementsFullDrain < 0)
            return true;
        // When energy is below half, a rewarded energy ad is preloaded, whether or not play is
        // allowed.
        if (fEnergy < 0.5f)
        {
            GT_AdController.Instance.PreloadIncentivizedEnergyAd();
        }
         
        // Play needs at least one game's cost; with 5 increments, that means energy of 0.2 or
        // more.
        return fEnergy >= (1f / nIncrementsFullDrain);
    }

    public void EnterMenu()
    {
        bRecharging = true; 
        SaveEnergyToDisk();

    }

    protected override IEnumerator GameStartedFromSS()
    {
        yield return base.GameStartedFromSS();
        bRecharging = true;

        SaveEnergyToDisk();
    }

    public int MinutesBeforeFirstPlay()
    {
        float fOneIncrement = 1f / nIncrementsFullDrain;
        if (fEnergy < fOneIncrement)
        {
            float fMissingPercent = (fOneIncrement - fEnergy);
            // The missing fraction times the minutes for a full refill gives the wait. At 0.05
            // energy with a 0.2 cost, (0.2 − 0.05) × 40 = 6 minutes, rounded up.
            float fTimeToRecover = fMissingPercent * nRechargeRate;
            int nMinutesToRecover = Mathf.CeilToInt(fTimeToRecover);
            return nMinutesToRecover;
        }
        return 0;
    }

    public int SecondsBeforeFirstPlay()
    {
        float fOneIncrement = 1f / nIncrementsFullDrain;
        if (fEnergy < fOneIncrement)
        {
            float fMissingPercent = (fOneIncrement - fEnergy);
            // This is the same calculation in seconds; the earlier example gives 0.15 × 40 × 60 =
            // 360 s.
            float fTimeToRecover = fMissingPercent * nRechargeRate * 60;
            int nMinutesToRecover = Mathf.CeilToInt(fTimeToRecover);
            return nMinutesToRecover;
        }
        return 0;
    }

    private void ScheduleEnergyFullNotification()
    {
    }

    protected override IEnumerator GameEndedFromSS()
    {
        yield return base.GameEndedFromSS();
        bRecharging = true;

        SaveEnergyToDisk();
    }

    protected override IEnumerator GameQuit()
    {
        yield return base.GameQuit();
        bRecharging = true;

        SaveEnergyToDisk();
    }

    protected override IEnumerator NotEnoughEnergy()
    {
        yield return base.NotEnoughEnergy();

        // When energy is too low to play, the quick-charge panel is shown without animation.
        PanelController.Instance.ShowPanelNoAnimation("Panel-QuickCharge", false, Vector3.zero);


    }


    public void Confirm()
    {
    }

    public void OK()
    {
    }

    public void CheckAndRefill()
    {
    }

    private void OnApplicationQuit()
    {
        ScheduleEnergyFullNotification();
        bRecharging = true;
        SaveEnergyToDisk();
    }

    private IEnumerator OnApplicationPause(bool didPause)
    {
        if (didPause)
        {
            StopCoroutine("UpdateEnergyOnDB");
            ScheduleEnergyFullNotification();
            bRecharging = true;
            // Saving the energy and stamp on pause lets the resume branch measure how long the app
            // was in the background.
            SaveEnergyToDisk();
        }
        else
        {
            /***Sometimes the file system is not loaded yet because we are in the background - so wait a second ***/
            yield return new WaitForSeconds(1f);
            print("------------Unpaused In Energy Controller------------");
            bRecharging = true;
            int timeDiff = GetTimeDifferenceFromLastRun();
            // This credits the background time, then restarts the update loop so that only one
            // instance runs.
            RechargeEnergy(timeDiff);

            yield return null;

            StopAllCoroutines();
            StartCoroutine(UpdateEnergy_CR());
        }
        yield return null;
    }

    public int NIncrementsFullDrain
    {
        get { return nIncrementsFullDrain; }
        set { nIncrementsFullDrain = value; }
    }

    public int NRechargeRate
    {
        get { return nRechargeRate; }
        set { nRechargeRate = value; }
    }

    public static EnergyController Instance
    {
        get
        {
            // Unity's bool conversion also treats a destroyed component as missing, so a new
            // lookup happens after the old instance is destroyed.
            if (!_instance)
            {
                // check if an EnergyController is already available in the scene graph
                EnergyController[] objs = FindObjectsOfType(typeof(EnergyController)) as EnergyController[];
                if (objs.Length > 0)
                    _instance = objs[0];
            }
            if (_instance == null)
            {
                // nope, create a new one
                GameObject obj = GameObject.Find("__MenuControllers") as GameObject;
                if (obj == null)
                {
                    obj = new GameObject();
                    obj.name = "__MenuControllers";
                }

                // If no EnergyController exists in the scene, one is attached to the
                // "__MenuControllers" object, which is created first when absent.
                _instance = obj.AddComponent<EnergyController>();
            }

            return _instance;
        }
    }
}
