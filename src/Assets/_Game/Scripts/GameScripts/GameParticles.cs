/*
 * Turns off decorative particle groups on weaker devices as soon as the object wakes, using the
 * tier from PerformanceTest. Tier 1 disables both groups, tier 2 disables only the second group,
 * and any other tier leaves both groups as they were placed in the scene.
 */
using UnityEngine;

[RequireComponent(typeof(PerformanceTest))]
public class GameParticles : MonoBehaviour {

    public GameObject particleGroup1;
    public GameObject particleGroup2;

	// Use this for initialization
	void Awake()
    {
        ModifyParticleSettings();
	}

    private void ModifyParticleSettings()
    {
        bool midPerformance = false;
        bool basicPerformance = false;

        // The tier is read once, in Awake, so a later change of tier does not re-enable or disable
        // anything.
        int devicePerformanceTier = PerformanceTest.DevicePerformanceTier();

        if (devicePerformanceTier == 1){
            basicPerformance = true;
        }

        if (devicePerformanceTier == 2){
            midPerformance = true;
        }

        if (midPerformance) {
            particleGroup2.SetActive(false);
        }

        if (basicPerformance) {
            particleGroup1.SetActive(false);
            particleGroup2.SetActive(false);
        }

    }
}
