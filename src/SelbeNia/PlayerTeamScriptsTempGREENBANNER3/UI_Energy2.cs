/*
 * Shows energy as a slider and a charge count, updated by EnergyController events that are
 * subscribed on enable and removed on disable. Setting Energy only sets a target; Update then
 * moves the slider toward it at fillSpeed per second while the bolt icon colour follows the
 * slider. A separate event briefly shows a particle effect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;

public class UI_Energy2 : MonoBehaviour {
	private Slider progress;
	public Image FilledIcon;
	public TextMeshProUGUI chargeCountLabel;
	public GameObject depletedParticleEffect;
	public int fillSpeed;
	private float fillTo;
	
	public UI_Energy2 ()
	{
		
	}
	
	void Start () {
		
	}
	
	void Awake() {
		progress = gameObject.GetComponentInChildren<Slider>();
		// Starts empty with a 0.1 target, so the bar creeps up to 0.1 until the first energy
		// update arrives.
		fillTo = 0.1f;
		SliderValue = 0f;
		
		depletedParticleEffect.SetActive(false);
		
	}
	
	void OnEnable() {
		EnergyController.UpdateEnergyDisplay += this.HandleEnergyControllerUpdateEnergyDisplay;
		EnergyController.EnergyFilledOrDepleted += EnergyDepleted;
	}
	
	void OnDisable() {
		EnergyController.UpdateEnergyDisplay -= this.HandleEnergyControllerUpdateEnergyDisplay;
		EnergyController.EnergyFilledOrDepleted -= EnergyDepleted;
	}
	
	void HandleEnergyControllerUpdateEnergyDisplay (float energy, int charges)
	{
		Energy = energy;
		Charges = charges;
	}
	
	public void EnergyDepleted() {
		// Runs on every EnergyFilledOrDepleted event and shows the effect for 0.65 s.
		StartCoroutine(DepleteParticleEffect_CR());
	}
	
	IEnumerator DepleteParticleEffect_CR() {
		depletedParticleEffect.SetActive(true);
		yield return new WaitForSeconds(0.65f);
		depletedParticleEffect.SetActive(false);
	}
	
	public float Energy {
		// For example 0.37 snaps down to 0.35, while exactly 1 stays 1.
		set {
			//a full value is set as is, otherwise snap down to steps of 0.05
			fillTo = (value == 1) ? 1f : value - (value % 0.05f); 
		}
		
		get {
			return fillTo;
		}
	}
	
	IEnumerator DelayedLoad() {
		yield return new WaitForSeconds(0.1f);
		yield return null;
	}
	
	float SliderValue {
		get {
			return progress.value;
		}
		set {
			progress.value = value;
		}
	}
	
	public int Charges {
		set {
			if(chargeCountLabel != null) {
				chargeCountLabel.text = value.ToString();
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		// The colour uses the slider value before this frame's step, and clamping stops the bar
		// from overshooting the target.
		if(SliderValue < fillTo) {
			FilledIcon.color = Color.Lerp(GT_Colors.BoltLow, GT_Colors.BoltHighlight, SliderValue);
			SliderValue += fillSpeed * Time.deltaTime;
			//clamp
			if(SliderValue >= fillTo) {
				SliderValue = fillTo;
			}
		}
		
		else if(SliderValue > fillTo) {
			FilledIcon.color = Color.Lerp(GT_Colors.BoltLow, GT_Colors.BoltHighlight, SliderValue);
			SliderValue -= fillSpeed * Time.deltaTime;
			//clamp
			if(SliderValue < fillTo) {
				SliderValue = fillTo;
			}
		}
	}
}
