/*
 * Stores the game's sound clips as one array of variants for each kind of effect, with the arrays
 * filled through Unity's serialized public fields. getSoundFX turns a SoundEffects value into its
 * array through a switch. It then returns either the clip at the caller's index or, for a negative
 * index, a random clip from that array.
 */
using UnityEngine;



public class AudioLibrary : MonoBehaviour
{

    #region Global Constants

    /// <summary>
    /// Each value selects one clip array in getSoundFX. The mapping is made by the switch, not by
    /// position, so this order differs from the field order without effect.
    /// </summary>
    public enum SoundEffects
    {
        Thud,
        Swish,
        Music,
        TargetHit,
        BonusHit,
        GroundHit,
        DefenderHit,
        BallThrown,
        HailMary,
        StreakBonus,
        Hike,
        Sacked,
        CrowdCheer1,
        CrowdCheer2,
        CrowdCheer3,
        CrowdCheer4,
        CrowdDisappointed,
        ButtonClick,
        PanelTransition


    };
    #endregion


    /// <summary>
    /// Each array holds the variants for one effect. Any index passed to getSoundFX for that effect
    /// must be below its length.
    /// </summary>
    public AudioClip[] thud;

    public AudioClip[] swish;

    public AudioClip[] music;

    public AudioClip[] targetHit;

    public AudioClip[] bonusHit;

    public AudioClip[] defenderHit;

    public AudioClip[] ballThrown;

    public AudioClip[] hailMary;

    public AudioClip[] streakBonus;

    public AudioClip[] hike;

    public AudioClip[] groundHit;

    public AudioClip[] sacked;

    public AudioClip[] crowdCheer1;

    public AudioClip[] crowdCheer2;
    
    public AudioClip[] crowdCheer3;

    public AudioClip[] crowdCheer4;

    public AudioClip[] crowdDisappointed;


    public AudioClip[] buttonClick;

    public AudioClip[] panelTransition;


    private AudioManager audioManager;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }




    // get audio
    public AudioClip getSoundFX(SoundEffects thisFX, int indexNumber)
    {
        AudioClip[] currentClip;
        // Every declared enum value has its own case. Adding a value here without a case sends it
        // to the default branch.
        switch (thisFX)
        {
            case SoundEffects.Thud:
                currentClip = thud;
                break;
            case SoundEffects.Swish:
                currentClip = swish;
                break;
            case SoundEffects.Music:
                currentClip = music;
                break;
            case SoundEffects.TargetHit:
                currentClip = targetHit;
                break;
            case SoundEffects.BonusHit:
                currentClip = bonusHit;
                break;
            case SoundEffects.DefenderHit:
                currentClip = defenderHit;
                break;
            case SoundEffects.BallThrown:
                currentClip = ballThrown;
                break;
            case SoundEffects.HailMary:
                currentClip = hailMary;
                break;
            case SoundEffects.StreakBonus:
                currentClip = streakBonus;
                break;
            case SoundEffects.Hike:
                currentClip = hike;
                break;
            case SoundEffects.GroundHit:
                currentClip = groundHit;
                break;
            case SoundEffects.Sacked:
                currentClip = sacked;
                break;
            case SoundEffects.CrowdCheer1:
                currentClip = crowdCheer1;
                break;
            case SoundEffects.CrowdCheer2:
                currentClip = crowdCheer2;
                break;
            case SoundEffects.CrowdCheer3:
                currentClip = crowdCheer3;
                break;
            case SoundEffects.CrowdCheer4:
                currentClip = crowdCheer4;
                break;
            case SoundEffects.CrowdDisappointed:
                currentClip = crowdDisappointed;
                break;    
            case SoundEffects.ButtonClick:
                currentClip = buttonClick;
                break;
            case SoundEffects.PanelTransition:
                currentClip = panelTransition;
                break;      


            // Only an integer cast to SoundEffects outside the declared values reaches this
            // branch. The null array then makes the indexing below throw.
            default: // no sound; shouldn't ever happen
                currentClip = null;
                break;
        }



        // Random.Range with int arguments excludes the maximum, so an array of 3 clips yields
        // index 0, 1 or 2. An empty array gives Range(0,0) = 0, and indexing it throws.
        if (indexNumber < 0) // Select a random sound
        {
            return currentClip[Random.Range(0,currentClip.Length)];

        }
        else
        {
            // The index is used unchecked, so a value equal to or above the array length throws
            // IndexOutOfRangeException.
            return currentClip[indexNumber];

        }
    }

}
