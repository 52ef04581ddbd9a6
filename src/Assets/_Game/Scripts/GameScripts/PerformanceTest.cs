using UnityEngine;

// rates the device so the particle effects can be scaled down: 1 basic, 2 mid, 3 high
public class PerformanceTest : MonoBehaviour
{
	public static int DevicePerformanceTier()
	{
		int cores = SystemInfo.processorCount;
		int memoryMB = SystemInfo.systemMemorySize;

		if(cores < 2 || memoryMB < 1024)
		{
			return 1;
		}
		if(cores < 4 || memoryMB < 2048)
		{
			return 2;
		}
		return 3;
	}
}
