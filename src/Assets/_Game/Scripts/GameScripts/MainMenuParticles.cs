/*
 * Scales the main menu's two particle systems to the device tier on Awake. Every tier starts at 3
 * particles per second, tier 2 halves both systems to 1.5, and tier 1 deactivates their game
 * objects instead.
 */
using UnityEngine;

[RequireComponent(typeof(PerformanceTest))]
public class MainMenuParticles : MonoBehaviour {

    public ParticleSystem driftParticles;
    public ParticleSystem highlightParticles;
	// Use this for initialization
	void Start () {
	
	}

    void Awake()
    {
        ModifyParticleSettings();
    }

    private void ModifyParticleSettings()
    {
        bool midPerformance = false;
        bool basicPerformance = false;

        // The baseline is written before the tier check, so any tier other than 1 or 2 keeps the
        // rate of 3 and never uses the value set in the inspector.
        driftParticles.emissionRate = 3f;
        highlightParticles.emissionRate = 3f;

        int devicePerformanceTier = PerformanceTest.DevicePerformanceTier();

        if (devicePerformanceTier == 1){
            basicPerformance = true;
        }

        if (devicePerformanceTier == 2){
            midPerformance = true;
        }

        if (midPerformance) {
            driftParticles.emissionRate = 1.5f;
            highlightParticles.emissionRate = 1.5f;
        }

        if (basicPerformance) {
            driftParticles.gameObject.SetActive(false);
            highlightParticles.gameObject.SetActive(false);
        }

        
    }
}
