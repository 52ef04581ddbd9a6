/*
 * Holds a player's ratings in a serializable PlayerAttributes record and exposes them through
 * properties that layer adjustments on each stored value: a runtime modifier (Mod), a special
 * modifier read from the SpecialModifiers table (SP), and an override (Ovr) that replaces the
 * stored value while it is above zero. The V properties scale a rating linearly onto a global
 * minimum to give a movement figure. CalcOverallLevel averages the ratings that matter for the
 * player's position into one level. LoadAttributes takes a new record: it swaps it in, recomputes
 * the overall level, reads the special modifiers and updates the ball hand position. Awake must
 * cache FP_Appearance before Start or ChangeUniform use it.
 */
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;

public class FP_PlayerAttributes : MonoBehaviour
{
	/// <summary>
	/// SpeedV maps a rating of 0 to this value and a rating of 100 to GlobalSpeedMax: 3 × 100 ×
	/// 0.01 + 7 = 10.
	/// </summary>
	private const float GlobalSpeedMin = 7f;
	private const float GlobalSpeedMax = 10f;

	/// <summary>
	/// AccelerationV gives 7.5 at rating 0 and 2 × 100 × 0.01 + 7.5 = 9.5 at rating 100, the span
	/// these two constants bound.
	/// </summary>
	private const float GlobalAccelMax = 9.5f;
	private const float GlobalAccelMin = 7.5f; //range is about 26%

	/// <summary>
	/// AgilityV gives 3.2 at rating 0 and 2.3 × 100 × 0.01 + 3.2 = 5.5 at rating 100.
	/// </summary>
	private const float GlobalAgilityMax = 5.5f;
	private const float GlobalAgilityMin = 3.2f; // range is about 71%

	/// <summary>
	/// Floor for the non-override sums in most getters; no override path applies it.
	/// </summary>
	private const float minVal = 0; //minimum final value allowed

	// private variables
	private FP_Appearance _appearance;
	private int _playerID;
	/// <summary>
	/// For each stat, SP is filled by GetSpecialModifiersFromDB, Mod is added in the getters, and
	/// Ovr replaces the stored rating only while it is above zero.
	/// </summary>
	private float _speedV;
	private float _speedSP;
	private float _speedMod=0f;
	private float _speedOvr=0f;

	private float _accelerationV;
	private float _accelerationSP;
	private float _accelerationMod=0f;
	private float _accelerationOvr=0f;

	private float _agilityV;
	private float _agilitySP;
	private float _agilityMod=0f;
	private float _agilityOvr=0f;

	private float _strengthV;
	private float _strengthMod = 0f;
	private float _strengthSP;
	private float _strengthOvr=0f;

	private float _jumpV;
	private float _jumpSP;
	private float _jumpMod=0f;
	private float _jumpOvr=0f;

	private float _awarenessV;
	private float _awarenessSP;
	private float _awarenessMod=0f;
	private float _awarenessOvr=0f;

	private float _catchV;
	private float _catchSP;
	private float _catchMod=0f;
	private float _catchOvr=0f;

	private float _blockV;
	private float _blockSP;
	private float _blockMod=0f;
	private float _blockOvr=0f;

	private float _throwPowerV;
	private float _throwPowerSP;
	private float _throwPowerMod=0f;
	private float _throwPowerOvr=0f;

	private float _evadeV;
	private float _evadeSP;
	private float _evadeMod=0f;
	private float _evadeOvr=0f;

	private float _tackleV;
	private float _tackleSP;
	private float _tackleMod=0f;
	private float _tackleOvr=0f;

	public enum BodyTypes
	{
		QBNormal,
		QBVick,
		Small,
		Medium,
		Thick,
		Tall
	}

	public enum Positions
	{
		None,
		QB,
		Receiver1,
		Receiver2,
		Receiver3,
		DB1,
		DB2,
		DB3,
		LB
	}

	public enum PlayerSkinTone
	{
		DarkTone,
		MediumTone,
		LightTone
	}
	// nStatus as saved: a signed player joins the team on the bench (2) until AutoMoveFromBenchToActive fills a role; free agents 3 and 4
	public enum PlayerStatus {None, Active = 2, FreeAgent, NewFreeAgent}

	public FP_Appearance Appearance
	{
		get
		{
			return this._appearance;
		}
	}

	/// <summary>
	/// Every stat, identity and appearance property reads and writes this record. LoadAttributes
	/// replaces it with the caller's object, so later setter calls change that same object.
	/// </summary>
	public PlayerAttributes _attributes = new PlayerAttributes();

	public bool updateAppearance = true;
	public bool hiddenUntilUniformApplied = true;

	void dummy()
	{
		_evadeV = 1;
		_throwPowerV = 1;
		_strengthV = 1;

		Debug.Log(_evadeV + _throwPowerV + _strengthV); // supress unused var warnings
	}

	private void Awake()
	{
		// Cached here because Appearance, Start and ChangeUniform use _appearance without fetching
		// it again, and Awake runs before Start.
		this._appearance = base.GetComponent<FP_Appearance>();
		
	}

	// Use this for initialization
	private IEnumerator Start()
	{
		InitializeValueAccessors();
		// Hiding first keeps the renderers off until UpdateAppearance runs, one frame later
		// because of the yield below.
		if (hiddenUntilUniformApplied)
		{
			Appearance.RenderElementsVisibility(false);
		}
		yield return null;
		if (updateAppearance)
		{
			this._appearance.UpdateAppearance();
		}
	}


	private void InitializeValueAccessors()
	{
		// Each setter writes straight into _attributes, so these lines store back the values they
		// just read; the lasting effect of the call is the _overall recomputation in InitOverall.
		Speed = _attributes._speed;
		Acceleration = _attributes._acceleration;
		Agility = _attributes._agility;
		Strength = _attributes._strength;
		Jump = _attributes._jump;
		Awareness = _attributes._awareness;
		Catch = _attributes._catch;
		ThrowPower = _attributes._throwPower;
		Tackle = _attributes._tackle;
		Block = _attributes._block;
		Evade = _attributes._evade;

		InitOverall();
	}

	public void OverrideAllAttributes(int v)
	{
		// An object whose name contains LB gets ten more points, e.g. 70 becomes 80. A v of 0 or
		// below passes through unchanged, and each getter uses an override only when it is above
		// zero, so passing 0 turns every override off.
		if (transform.name.Contains("LB") && v > 0)
		{
			v += 10;
		}


		SpeedOvr = v;
		AccelerationOvr = v;
		AgilityOvr = v;
		strengthOvr = v;
		JumpOvr = v;
		AwarenessOvr = v;
		CatchOvr = v;
		BlockOvr = v;
		ThrowPowerOvr = v;
		EvadeOvr = v;
		TackleOvr = v;
	}

	/// <summary>
	/// Loads the attributes.
	/// </summary>
	/// <param name="newAttributes">New attributes.</param>
	public void LoadAttributes(PlayerAttributes newAttributes)
	{
		// The record is kept by reference, not copied, because PlayerAttributes is a class.
		this._attributes = newAttributes;

		this.InitializeValueAccessors();
		this.GetSpecialModifiersFromDB();
		// Needs an FP_Controller_Base on the same object; without one GetComponent yields null and
		// this call throws.
		base.GetComponent<FP_Controller_Base>().UpdateBallHandPosition();

		if (Application.loadedLevelName.Contains("Tutorial"))
		{
			Debug.Log("Need to consider putting this back in!!!!");
		}
	}

	public void GetSpecialModifiersFromDB()
	{
		// The integer ID is appended to the SQL text; only the first matching row is read below.
		string query = "SELECT * FROM SpecialModifiers WHERE nSpecialModifierID = "
		+ _attributes._specialModifierID.ToString();

		SQLiteQuery qSpecMod = new SQLiteQuery(DB.Instance.db, query);

		// Step moves to the first result row. If there is none, every SP field keeps its earlier
		// value, which is zero on a fresh component.
		if (qSpecMod.Step())
		{
			this.SpeedSP = qSpecMod.GetInteger("nSpeedSP");
			this.AccelerationSP = qSpecMod.GetInteger("nAccelerationSP");
			this.AgilitySP = qSpecMod.GetInteger("nAgilitySP");
			this.StrengthSP = qSpecMod.GetInteger("nStrengthSP");
			this.JumpSP = qSpecMod.GetInteger("nJumpSP");
			this.AwarenessSP = qSpecMod.GetInteger("nAwarenessSP");
			this.CatchSP = qSpecMod.GetInteger("nCatchSP");
			this.ThrowPowerSP = qSpecMod.GetInteger("nThrowPowerSP");
			this.TackleSP = qSpecMod.GetInteger("nTackleSP");
			this.BlockSP = qSpecMod.GetInteger("nBlockSP");
			this.EvadeSP = qSpecMod.GetInteger("nEvadeSP");
		}
		// Release runs whether or not a row was found.
		qSpecMod.Release();
	}

	public void ChangeUniform(int changeUniformID)
	{
		// The ID is stored first, so the appearance refresh that follows runs after the record
		// already holds the new uniform.
		UniformID = changeUniformID;
		_appearance.UpdateAppearance();
	}


	private IEnumerator delayAndUpdate()
	{

		// After a one-second wait, writes the record's own player number back through the
		// PlayerNumber setter.
		yield return new WaitForSeconds(1);
		this.PlayerNumber = this._attributes._playerNumber;
	}

	// accessors and mutators

	public int PlayerID
	{
		get
		{
			return _attributes._playerID;
		}
	}
	public float Acceleration
	{
		get
		{
			// Adds only the runtime modifier; SP and the override reach acceleration only through
			// AccelerationV.
			return (this._attributes._acceleration + _accelerationMod);
		}
		set
		{
			this._attributes._acceleration = value;
		}
	}

	public float AccelerationV
	{
		get
		{
			if (_accelerationOvr > 0)
			{
				// Example: override 50, Mod 0, SP 0 gives 2 × 50 × 0.01 + 7.5 = 8.5.
				return ((2 * (_accelerationOvr + _accelerationMod + _accelerationSP)) * 0.01f) + GlobalAccelMin;
			}
			// Without an override the sum is floored at minVal first, so rating 10 with Mod −20
			// gives 7.5, the value at zero.
			return ((2 * Mathf.Max(minVal, _attributes._acceleration + _accelerationMod + _accelerationSP)) * 0.01f + GlobalAccelMin);

		}
	}

	public float Agility
	{
		get
		{
			if (_agilityOvr > 0)
			{
				return (_agilityOvr + _agilityMod + _agilitySP);
			}
			return Mathf.Max(minVal, _attributes._agility + _agilityMod + _agilitySP);
		}
		set
		{
			this._attributes._agility = value;
		}
	}

	public float AgilityV
	{
		get
		{
			if (_agilityOvr > 0)
			{
				return (((2.3f * (_agilityOvr + _agilityMod + _agilitySP)) * 0.01f) + GlobalAgilityMin);
			}
			// Rating 60 with no Mod or SP: 2.3 × 60 × 0.01 + 3.2 = 4.58.
			return (((2.3f * Mathf.Max(minVal, _attributes._agility + _agilityMod + _agilitySP)) * 0.01f) + GlobalAgilityMin);
		}
	}

	public float Awareness
	{
		get
		{
			if (_awarenessOvr > 0)
			{
				// The override path adds Mod but not SP, unlike the stored-value path below.
				return (_awarenessOvr + _awarenessMod);
			}
			return Mathf.Max(minVal, _attributes._awareness + _awarenessMod + _awarenessSP);
		}
		set
		{
			this._attributes._awareness = value;
		}
	}


	public float Block
	{
		get
		{
			if (_blockOvr > 0)
			{
				// Block and Evade return the override alone. Their stored-value path adds Mod
				// only, with no SP and no floor.
				return (_blockOvr);
			}
			return (this._attributes._block + _blockMod);
		}
		set
		{
			this._attributes._block = value;
		}



	}

	public float Catch
	{
		get
		{
			if (_catchOvr > 0)
			{
				return (_catchOvr + _catchMod);
			}
			return Mathf.Max(minVal, _attributes._catch + _catchMod + _catchSP);

		}
		set
		{
			this._attributes._catch = value;
		}
	}

	public float Evade
	{
		get
		{
			if (_evadeOvr > 0)
			{
				return (_evadeOvr);
			}

			return (this._attributes._evade + _evadeMod);

		}
		set
		{
			this._attributes._evade = value;
		}
	}

	public float EvadeV
	{
		get
		{
			return (this._evadeV);
		}
	}

	public float Jump
	{
		get
		{
			if (_jumpOvr > 0)
			{
				return (_jumpOvr + _jumpMod + _jumpSP);
			}
			return Mathf.Max(minVal, _attributes._jump + _jumpMod + _jumpSP);
		}
		set
		{
			this._attributes._jump = value;
		}
	}
	public float JumpV
	{
		get
		{
			// Unlike Jump, this ignores any override.
			return Mathf.Max(minVal, _attributes._jump + _jumpMod + _jumpSP);// minimum of 0	
		}
	}

	public float Speed
	{
		get
		{
			if (_speedOvr > 0)
			{
				// The override path adds Mod but not SP.
				return (_speedOvr + _speedMod);
			}
			return Mathf.Max(minVal, _attributes._speed + _speedMod + _speedSP);
		}
		set
		{
			this._attributes._speed = value;
		}
	}

	public float SpeedV
	{
		get
		{
			if (_speedOvr > 0)
			{

				// Example: override 80, Mod 0 gives 3 × 80 × 0.01 + 7 = 9.4.
				return (3f * (_speedOvr + _speedMod) * 0.01f + GlobalSpeedMin);
			}
			return (3f * Mathf.Max(minVal, _attributes._speed + _speedMod + _speedSP) * 0.01f) + GlobalSpeedMin;



		}
	}

	public float SpeedBaseline
	{
		get
		{
			// Same formula as SpeedV's non-override branch, so it ignores SpeedOvr and reflects
			// only the record, Mod and SP.
			return (3f * Mathf.Max(minVal, _attributes._speed + _speedMod + _speedSP) * 0.01f) + GlobalSpeedMin;
		}
	}

	public float StrengthV
	{
		get
		{
			if (_strengthOvr > 0)
			{
				return (_strengthOvr + _strengthMod);
			}
			return (this._strengthV);
		}
	}

	public float Strength
	{
		// floor to 0
		get
		{
			if (_strengthOvr > 0)
			{
				return (_strengthOvr + _strengthMod);
			}
			return Mathf.Max(minVal, _attributes._strength + _strengthMod + _strengthSP);
		}
		set
		{
			this._attributes._strength = value;
		}
	}

	public float Tackle
	{
		get
		{
			if (_tackleOvr > 0)
			{
				return (_tackleOvr + _tackleMod);
			}
			return Mathf.Max(minVal, _attributes._tackle + _tackleMod + _tackleSP);
		}
		set
		{
			this._attributes._tackle = value;
		}
	}

	public float ThrowPower
	{
		get
		{
			if (_throwPowerOvr > 0)
			{
				return (_throwPowerOvr + _throwPowerMod);
			}
			return Mathf.Max(minVal, _attributes._throwPower + _throwPowerMod + _throwPowerSP);


		}
		set
		{
			this._attributes._throwPower = value;
		}
	}

	public float ThrowPowerV
	{
		get
		{
			return Mathf.Max(minVal, (this._throwPowerV + this._throwPowerMod + this._throwPowerSP));
		}
	}

	public int Cost
	{
		get
		{
			return _attributes._cost;

		}
	}

	public float JumpP
	{
		get
		{
			return this._attributes._jumpP;
		}
		set
		{
			this._attributes._jumpP = value;
		}
	}

	public float EvadeP
	{
		get
		{
			return this._attributes._evadeP;
		}
		set
		{
			this._attributes._evadeP = value;
		}
	}

	public float CatchP
	{
		get
		{
			return this._attributes._catchP;
		}
		set
		{
			this._attributes._catchP = value;
		}
	}

	public float AwarenessP
	{
		get
		{
			return this._attributes._awarenessP;
		}
		set
		{
			this._attributes._awarenessP = value;
		}
	}

	public float BlockP
	{
		get
		{
			return this._attributes._blockP;
		}
		set
		{
			this._attributes._blockP = value;
		}
	}

	public float AccelerationP
	{
		get
		{
			return this._attributes._accelerationP;
		}
		set
		{
			this._attributes._accelerationP = value;
		}
	}

	public float AgilityP
	{
		get
		{
			return this._attributes._agilityP;
		}
		set
		{
			this._attributes._agilityP = value;
		}
	}

	public float ThrowPowerP
	{
		get
		{
			return this._attributes._throwPowerP;
		}
		set
		{
			this._attributes._throwPowerP = value;
		}
	}

	public float TackleP
	{
		get
		{
			return this._attributes._tackleP;
		}
		set
		{
			this._attributes._tackleP = value;
		}
	}


	public float SpeedP
	{
		get
		{
			return this._attributes._speedP;
		}
		set
		{
			this._attributes._speedP = value;
		}
	}

	public float StrengthP
	{
		get
		{
			return this._attributes._strengthP;
		}
		set
		{
			this._attributes._strengthP = value;
		}
	}

	public float Overall
	{
		get
		{
			// Recomputed and stored into the record on every read, so ratings changed through
			// setters show up at once. Mod, SP and overrides are left out because CalcOverallLevel
			// reads the raw record.
			this._attributes._overall = CalcOverallLevel(this._attributes);
			return (this._attributes._overall);
		}
	}

	void InitOverall()
	{
		this._attributes._overall = CalcOverallLevel(this._attributes);

	}

	public static int CalcOverallLevel(PlayerAttributes at)
	{
		int i = 0;
		float t = 0;
		//speed and strength is highest weighted for both offense and defense

		t += at._speed; t += at._strength; i = 2;


		// Speed and strength always count. The position adds one more rating: catch for 2–4, throw
		// power for 1, tackle for 5–8. Any other value, such as 0, adds nothing, so the average is
		// over two.
		if (at._position >= 2 && at._position < 5)
		{
			t += at._catch;
			i++;
		} // receivers

		if (at._position == 1)
		{
			t += at._throwPower;
			i++;
		} // QB

		if (at._position >= 5 && at._position <= 8) //defense
		{
			t += at._tackle;
			i++;
		}

		// Example: a QB with speed 80, strength 70 and throw power 90 gives 240 / 3 = 80, then ×
		// 0.1 = 8. A receiver with 75, 64 and 70 gives 209 / 3 ≈ 69.67, then 6.967, floored to 6.
		float score = (t / i) * 0.1f;
		int r = (int)Mathf.Floor(score);

		return r;
	}

	/// <summary>
	/// Same averaging as CalcOverallLevel, but over the potential (P) fields.
	/// </summary>
	public static int CalcOverallPotentialLevel(PlayerAttributes at)
	{
		int i = 0;
		float t = 0;

		//speed and strength is highest weighted for both offense and defense

		t += at._speedP; t += at._strengthP; i = 2;


		if (at._position >= 2 && at._position < 5)
		{
			t += at._catchP;
			i++;
		} // receivers

		if (at._position == 1)
		{
			t += at._throwPowerP;
			i++;
		} // QB

		if (at._position >= 5 && at._position <= 8) //defense
		{
			t += at._tackleP;
			i++;
		}


		float score = (t / i) * 0.1f;
		int r = (int)Mathf.Floor(score);

		return r;
	}

	public BodyTypes BodyType
	{

		get
		{
			// Casts the stored int without a range check, so a value outside BodyTypes still
			// casts.
			return (BodyTypes)this._attributes._bodyType;
		}
		set
		{
			this._attributes._bodyType = (int)value;
		}
	}

	public int VisorType
	{
		get
		{
			return (this._attributes._visorType);
		}
		set
		{
			this._attributes._visorType = value;
		}
	}

	public int PlayerNumber
	{
		get
		{
			return (this._attributes._playerNumber);
		}
		set
		{
			this._attributes._playerNumber = value;
		}
	}

	public string FirstName
	{
		get
		{
			return (this._attributes._firstName);
		}
		set
		{
			this._attributes._firstName = value;
		}
	}

	public string LastName
	{
		get
		{
			return (this._attributes._lastName);
		}
		set
		{
			this._attributes._lastName = value;
		}
	}

	public Positions Position
	{
		get
		{
			// The Positions values line up with the stored numbers: QB 1, receivers 2–4, DB 5–7,
			// LB 8.
			return (Positions)this._attributes._position;
		}
		set
		{
			this._attributes._position = (int)value;
		}
	}

	public int SkinTone
	{
		get
		{
			return (this._attributes._skinTone);
		}
		set
		{
			this._attributes._skinTone = value;
		}
	}

	public int UniformID
	{
		get
		{
			return (this._attributes._uniformID);
		}
		set
		{
			this._attributes._uniformID = value;
		}
	}

	public bool IsRightHanded
	{
		get
		{
			// Stored as an int. Any positive value reads as right-handed, and the setter writes 1
			// or 0.
			return (this._attributes._isRightHanded > 0);
		}
		set
		{
			this._attributes._isRightHanded = (value ? 1 : 0);
		}
	}

	public int SpecialSkin
	{
		get
		{
			return (this._attributes._specialSkin);
		}
		set
		{
			this._attributes._specialSkin = value;
		}
	}

	public float AccelerationMod
	{
		get
		{
			return (this._accelerationMod);
		}
		set
		{
			this._accelerationMod = value;
		}
	}

	public float AgilityMod
	{
		get
		{
			return (this._agilityMod);
		}
		set
		{
			this._agilityMod = value;
		}
	}

	public float AwarenessMod
	{
		get
		{
			return (this._awarenessMod);
		}
		set
		{
			this._awarenessMod = value;
		}
	}

	public float BlockMod
	{
		get
		{
			return (this._blockMod);
		}
		set
		{
			this._blockMod = value;
		}
	}

	public float CatchMod
	{
		get
		{
			return (this._catchMod);
		}
		set
		{
			this._catchMod = value;
		}
	}

	public float EvadeMod
	{
		get
		{
			return (this._evadeMod);
		}
		set
		{
			this._evadeMod = value;
		}
	}

	public float JumpMod
	{
		get
		{
			return (this._jumpMod);
		}
		set
		{
			this._jumpMod = value;
		}
	}

	public float SpeedMod
	{
		get
		{
			return (this._speedMod);
		}
		set
		{
			this._speedMod = value;
		}
	}

	public float strengthMod
	{
		get
		{
			return (this._strengthMod);
		}
		set
		{
			this._strengthMod = value;
		}
	}

	public float TackleMod
	{
		get
		{
			return (this._tackleMod);
		}
		set
		{
			this._tackleMod = value;
		}
	}

	public float ThrowPowerMod
	{
		get
		{
			return (this._throwPowerMod);
		}
		set
		{
			this._throwPowerMod = value;
		}
	}

	public float AccelerationOvr
	{
		get
		{
			return (this._accelerationOvr);
		}
		set
		{
			this._accelerationOvr = value;
		}
	}

	public float AgilityOvr
	{
		get
		{
			return (this._agilityOvr);
		}
		set
		{
			this._agilityOvr = value;
		}
	}

	public float AwarenessOvr
	{
		get
		{
			return (this._awarenessOvr);
		}
		set
		{
			this._awarenessOvr = value;
		}
	}

	public float BlockOvr
	{
		get
		{
			return (this._blockOvr);
		}
		set
		{
			this._blockOvr = value;
		}
	}

	public float CatchOvr
	{
		get
		{
			return (this._catchOvr);
		}
		set
		{
			this._catchOvr = value;
		}
	}

	public float EvadeOvr
	{
		get
		{
			return (this._evadeOvr);
		}
		set
		{
			this._evadeOvr = value;
		}
	}

	public float JumpOvr
	{
		get
		{
			return (this._jumpOvr);
		}
		set
		{
			this._jumpOvr = value;
		}
	}

	public float SpeedOvr
	{
		get
		{
			return (this._speedOvr);
		}
		set
		{
			this._speedOvr = value;
		}
	}

	public float strengthOvr
	{
		get
		{
			return (this._strengthOvr);
		}
		set
		{
			this._strengthOvr = value;
		}
	}

	public float TackleOvr
	{
		get
		{
			return (this._tackleOvr);
		}
		set
		{
			this._tackleOvr = value;
		}
	}

	public float ThrowPowerOvr
	{
		get
		{
			return (this._throwPowerOvr);
		}
		set
		{
			this._throwPowerOvr = value;
		}
	}

	public float AccelerationSP
	{
		get
		{
			return (this._accelerationSP);
		}
		set
		{
			this._accelerationSP = value;
		}
	}

	public float AgilitySP
	{
		get
		{
			return (this._agilitySP);
		}
		set
		{
			this._agilitySP = value;
		}
	}

	public float AwarenessSP
	{
		get
		{
			return (this._awarenessSP);
		}
		set
		{
			this._awarenessSP = value;
		}
	}

	public float BlockSP
	{
		get
		{
			return (this._blockSP);
		}
		set
		{
			this._blockSP = value;
		}
	}

	public float CatchSP
	{
		get
		{
			return (this._catchSP);
		}
		set
		{
			this._catchSP = value;
		}
	}

	public float EvadeSP
	{
		get
		{
			return (this._evadeSP);
		}
		set
		{
			this._evadeSP = value;
		}
	}

	public float JumpSP
	{
		get
		{
			return (this._jumpSP);

		}
		set
		{
			this._jumpSP = value;

		}
	}

	public float SpeedSP
	{
		get
		{
			return (this._speedSP);
		}
		set
		{
			this._speedSP = value;
		}
	}

	public float StrengthSP
	{
		get
		{
			return (this._strengthSP);
		}
		set
		{
			this._strengthSP = value;
		}
	}

	public float TackleSP
	{
		get
		{
			return (this._tackleSP);
		}
		set
		{
			this._tackleSP = value;
		}
	}

	public float ThrowPowerSP
	{
		get
		{
			return (this._throwPowerSP);
		}
		set
		{
			this._throwPowerSP = value;
		}
	}

	void TestClass()
	{
	}
}
[Serializable]
public class PlayerAttributes
{
	[StringSizeAttribute((ushort)24)]
	public string _firstName;
	public string _lastName;

	public int _bodyType;

	public int _position; // 1 = qb, 2-4 = receiver, 5-8 = defense.
	public int _status;
	public int _skinTone;
	public int _specialSkin;
	public int _playerNumber; // backnumber
	public int _isRightHanded;

	public int _visorType;

	/// <summary>
	/// Each rating has a P partner; GetMaxPossible depends on this _name / _nameP pairing.
	/// </summary>
	public float _speed, _speedP, _acceleration, _accelerationP, _agility, _agilityP, _strength, _strengthP, _jump, _jumpP;
	public float _awareness, _awarenessP, _catch, _catchP, _block, _blockP, _throwPower, _throwPowerP, _evade, _evadeP;

	public float _tackle, _tackleP;

	public float _overall;

	public int _playerID;
	public int _cost;
	public int _playerBio;
	public int _specialModifierID;
	public int _minAvailForSale;
	public int _maxAvailForSale;
	public int _minAvailForDisplay;
	public int _maxAvailForDisplay;
	public int _uniformID = 5;

	/// <summary>
	/// Finds the public fields "_" + sVar and "_" + sVar + "P" by reflection and returns the
	/// smaller of the headroom (potential minus current) and fMod. Example: "speed" with _speed 60,
	/// _speedP 75 and fMod 20 returns 15. Headroom is negative when the current value exceeds the
	/// potential. The name is case-sensitive: a missing field makes GetField return null and the
	/// call throw, and an int field fails the float unboxing cast.
	/// </summary>
	public float GetMaxPossible(string sVar, float fMod)
	{
		float fBase = (float)this.GetType().GetField("_" + sVar).GetValue(this);
		float fPot = (float)this.GetType().GetField("_" + sVar + "P").GetValue(this);

		return Mathf.Min(fPot - fBase, fMod);
	}
}


public class StringSizeAttribute : System.Attribute
{
	/// <summary>
	/// Holds the size given to the attribute; _firstName is tagged with 24.
	/// </summary>
	public ushort _size;
	public StringSizeAttribute(ushort size)
	{
		_size = size;
	}
}
