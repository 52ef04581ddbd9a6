/*
 * Empty MonoBehaviour with no fields or methods; attaching it does nothing.
 */
using UnityEngine;

public class FP_UniqueAppearanceGT2 : MonoBehaviour {
}
