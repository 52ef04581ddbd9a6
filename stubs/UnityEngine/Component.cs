// Stand-in for Unity's engine: Component, Behaviour, MonoBehaviour, GameObject, Transform (shells, filled by the engine work).
namespace UnityEngine
{
    public class Component : Object { }
    public class Behaviour : Component { public bool enabled { get; set; } = true; }
    public class MonoBehaviour : Behaviour { }
    public sealed class GameObject : Object { }
    public class Transform : Component { }
}
