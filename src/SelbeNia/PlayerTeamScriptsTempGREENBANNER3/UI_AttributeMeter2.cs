/*
 * Shows one attribute as three sliders (current value, potential and boost), each scaled to 0–1.
 * Potential is set at once; value and boost can move smoothly to their targets through per-frame
 * coroutines.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine.UI;

[ExecuteInEditMode]
public class UI_AttributeMeter2 : MonoBehaviour {
	
	public Slider attributeValueSlider;
	public Slider attributePotentialSlider;
	public Slider attributeBoostSlider;
	
	public TextMeshProUGUI meterLabel;
	public TextMeshProUGUI meterValueLabel;
	
	[Range(0.0f, 1.0f)]public float attributeValue;
	[Range(0.0f, 1.0f)]public float attributePotential;
	[Range(0.0f, 1.0f)]public float attributeBoost;
		
	// Use this for initialization
	void Start () {
			
	}
	
	/// <summary>
	/// Inputs are on a 0–100 scale; for example 75 becomes 0.75.
	/// </summary>
	public void SetMeters(float attValue, float attPotential, float attBoost, bool animated) {
		attributeValue = attValue * 0.01f;
		attributePotential = attPotential * 0.01f;
		attributeBoost = attBoost * 0.01f;
		UpdateMeters(animated);
	}
	
	public void UpdateMeters(bool animated) {
		// While the boost slider is disabled, no slider changes.
		if(!attributeBoostSlider.enabled) {
			return;
		}
		
		attributePotentialSlider.value = attributePotential;
		if(animated) {
			// Stops earlier animations so two coroutines never drive the same slider.
			StopAllCoroutines();
			StartCoroutine(AnimateMeter(attributeValueSlider, 1, attributeValue));
			StartCoroutine(AnimateMeter(attributeBoostSlider, 1, attributeBoost));
			return;
		}
		
		attributeValueSlider.value = attributeValue;
		attributeBoostSlider.value = attributeBoost;
	}
	
	/// <summary>
	/// Moves animSpeed units per second, so at 1 going from 0.2 to 0.75 takes about 0.55 s;
	/// clamping to the target is what ends the loop.
	/// </summary>
	IEnumerator AnimateMeter(Slider slider, float animSpeed, float sliderValue) {
		float incrementVal = slider.value;
		bool isIncreasing = (sliderValue > slider.value) ? true : false;
		while(incrementVal != sliderValue) {
			slider.value = incrementVal;
			if(isIncreasing) {
				incrementVal += Time.deltaTime * animSpeed;
				if(incrementVal >= sliderValue) {
					incrementVal = sliderValue;
				}
			}
			else {
				incrementVal -= Time.deltaTime * animSpeed;
				if(incrementVal <= sliderValue) {
					incrementVal = sliderValue;
				}
			}
			yield return null;
		}
		slider.value = sliderValue;
	}
}
