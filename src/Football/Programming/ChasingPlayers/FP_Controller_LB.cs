/*
 * Adds nothing of its own; every behavior comes unchanged from FP_Controller_DB.
 */
using UnityEngine;


public class FP_Controller_LB : FP_Controller_DB
{
	
}
