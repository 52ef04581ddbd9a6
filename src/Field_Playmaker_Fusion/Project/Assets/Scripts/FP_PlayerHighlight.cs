/*
 * Flashes a highlight on a player's renderer by animating the _Highlight color of a material copy
 * made for this object. Start makes that copy, so IndicateCatch and HighlightTint only work once
 * Start has run.
 */
using System.Collections;
using UnityEngine;

public class FP_PlayerHighlight : MonoBehaviour
{
	public Color defaultHighlightColor;
	private Material playerMaterial;
	/// <summary>
	/// A field, so overlapping AnimateHighlight runs step the same counter.
	/// </summary>
	private float offset;
	private bool flashing;

	public float cycleTime=0.5f;

	private void Start()
	{
		// The clone keeps highlight changes on this renderer from reaching other objects that
		// share the original material.
		this.playerMaterial = (Material)UnityEngine.Object.Instantiate(base.GetComponent<Renderer>().sharedMaterial);
		base.GetComponent<Renderer>().sharedMaterial = this.playerMaterial;
	}

	void dummy()
	{
		Debug.Log(flashing); //supress unused var warning
	}

	public void Trigger(bool on)
	{
		this.flashing = on;
	}

	public void Trigger(bool on, Color color)
	{
		this.flashing = on;
		this.defaultHighlightColor = color;
	}

	public void IndicateCatch(float duration, Color colorOverride)
	{
		base.StartCoroutine(this.AnimateHighlight(duration, colorOverride));
	}

	public void IndicateCatch(float duration)
	{
		this.IndicateCatch(duration, this.defaultHighlightColor);
	}

	public void HighlightTint(Color colorOverride)
	{
		this.playerMaterial.SetColor("_Highlight", colorOverride);
	}

	private IEnumerator AnimateHighlight(float duration, Color colorOverride)
	{
		Color hColor = this.defaultHighlightColor;

		// An all-zero color, alpha included, counts as no override, and the default color is used.
		if ((Vector4)colorOverride != Vector4.zero)
		{
			hColor = colorOverride;
		}
		else
		{
			print("Default Color: " + defaultHighlightColor.ToString());

		}
		this.offset = 0f;
		float flashTime = 0.2f;
		if (duration > 0)
		{
			flashTime = duration;
		}

		// intro toggle
		while (this.offset < flashTime)
		{
			this.offset += Time.deltaTime;
			this.playerMaterial.SetColor("_Highlight", Vector4.Lerp(new Color(0f, 0f, 0f, 0f), hColor, this.offset / flashTime));
			yield return (null);
		}

		yield return (null);
		// back to original color
		this.offset *= 1.5f;
		// The tint fades in over duration (0.2 s if duration ≤ 0) and out over 1.5 times that.
		// With 0.4, offset ≈ 0.4 becomes 0.6 against a flashTime of 0.6, so the tint starts near
		// full and reaches zero in about 0.6 s.
		flashTime *= 1.5f;
		while (this.offset >= 0f)
		{
			this.offset -= Time.deltaTime;
			this.playerMaterial.SetColor("_Highlight", Vector4.Lerp(new Color(0f, 0f, 0f, 0f), hColor, this.offset / flashTime));
			yield return (null);
		}

	}

	private void Update()
	{
	}
}
