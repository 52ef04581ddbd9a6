using UnityEngine;

// Marks a target node that can be put back together (Reparo) after it was knocked down.
public class Reparo_Base : MonoBehaviour
{
}
