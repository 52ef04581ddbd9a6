/*
 * Contains only an empty Start, so attaching it changes no behaviour.
 */
using UnityEngine;

public class FP_RootBoneLocator : MonoBehaviour
{
	private void Start()
	{
	}

}
