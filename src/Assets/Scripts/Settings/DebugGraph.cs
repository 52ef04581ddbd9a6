using System.Collections.Generic;

// Keeps the latest samples of named debug values, to be drawn as graphs.
public static class DebugGraph
{
	public const int MaxSamples = 200;

	private static Dictionary<string, Queue<float>> _graphs = new Dictionary<string, Queue<float>>();

	public static void Log(string graphName, float value)
	{
		Queue<float> samples;
		if (!_graphs.TryGetValue(graphName, out samples))
		{
			samples = new Queue<float>();
			_graphs[graphName] = samples;
		}
		samples.Enqueue(value);
		if (samples.Count > MaxSamples)
		{
			samples.Dequeue();
		}
	}
}
