/*
 * Runs the conversion-attempt panel, where the player picks a one-point or two-point try. Each
 * start or re-enable plays the "pat_intro" tween and refreshes the two-point cost and cash labels
 * from an encrypted preference. Picking two points goes ahead only if the account can pay the
 * cost; the panel is hidden on success.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;

///<summary>
/// A 1PT or 2PT panel for the Conversion Attempt.
///</summary>
public class UIMenuController_PAT : MonoBehaviour
{
	public Transform twoPointCostGroup;
	public TextMeshProUGUI twoPointCostTMP;
	public TextMeshProUGUI cashBalanceTMP;

	private bool _started;

	//---------------------------------------------------------------------------------------------------------------------
	private void Start ()
	{
		StartOrEnable();
	}
	
	//---------------------------------------------------------------------------------------------------------------------
	private void OnEnable ()
	{
		// OnEnable fires before Start on the first activation, so this guard leaves that first
		// refresh to Start.
		if( _started ){
			StartOrEnable();
		}
	}

	//---------------------------------------------------------------------------------------------------------------------
	private void StartOrEnable()
	{
		_started = true;
				
		DOTween.Play( "pat_intro" );
		
		Update2PointCostUI();

	}
	
	//---------------------------------------------------------------------------------------------------------------------
	private void Update2PointCostUI()
	{
		int twoPointCost = (int)RCPrefs.GetEncryptedInt("2PointCost");
		// A cost of zero or less hides both the price and the balance.
		if( twoPointCost <= 0 ){
			twoPointCostGroup.gameObject.SetActive(false);
			cashBalanceTMP.gameObject.SetActive(false);
		}else{
			twoPointCostGroup.gameObject.SetActive(true);
			cashBalanceTMP.gameObject.SetActive(true);
			twoPointCostTMP.text = twoPointCost.ToString("#,###");
		}
		// Set even when hidden. "#,###" turns 2500 into "2,500" but turns 0 into an empty string,
		// giving "(CASH BALANCE $)".
		cashBalanceTMP.text = "(CASH BALANCE $"+AccountController.Instance.Cash.ToString("#,###")+")";
	}
	
	public void OnePointConversionSelected()
	{
		AudioController.Play("1PTConversion");

		ScoreKeeper_Base.Instance.AutomaticConversion();
		GetComponent<Panel_Base>().HidePanel(false);
	}

	public void TwoPointConversionSelected()
	{		 
		// Read again at click time, so a cost change made while the panel is open still applies.
		int twoPointCost = (int)RCPrefs.GetEncryptedInt("2PointCost");

		// With too little cash nothing happens and the panel stays open.
		if( AccountController.Instance.HasEnoughCash(twoPointCost) ){
			DownAndDistanceController.Instance.ResetDownAndDistanceFor2PointConversion();
			AccountController.Instance.CashWithdrawl(twoPointCost);			
			GetComponent<Panel_Base>().HidePanel(false);
			AudioController.Play("2PTConversion");
		}
	}
	
}
