// Stand-in for Unity's engine (UnityEngine.Object): identity and destroyed-object equality.
namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }
    }
}
