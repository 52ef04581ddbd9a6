/*
 * Passes every trigger entry on this collider to the FP_Controller_Base found among its parents.
 */
using UnityEngine;

public class FP_CatchCollider : MonoBehaviour 
{
    private FP_Controller_Base _controller;

    private void Awake()
    {
        _controller = GT_Helpers.FindInParents<FP_Controller_Base>(this.gameObject);
    }

	void Start () 
    {
	
	}
	
	private void OnTriggerEnter(Collider collider)
    {
        if (_controller == null)
        {
            // Searches again on entry in case Awake found none.
            _controller = GT_Helpers.FindInParents<FP_Controller_Base>(this.gameObject);
        }
        _controller.HandleTriggerEnter(collider);
    }

    void OnTriggerExit(Collider collider)
    {
    }
}
