/*
 * Each frame, draws the forward rays of two transforms in the Scene view. It also exposes, in the
 * inspector, their forward vectors, their dot product and the angle between them in degrees.
 */
using UnityEngine;

public class DotProductTest : MonoBehaviour {

    public Transform target;

    public Transform VectorA;
    public Transform VectorB;

    public Vector3 AForward;
    public Vector3 BForward;
    
    public float FinalAngle;
    public float DotProduct;


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	    ShowDotProduct();
	}

    void ShowDotProduct()
    {
        Debug.DrawRay(VectorA.position, VectorA.forward, Color.blue);
        Debug.DrawRay(VectorB.position, VectorB.forward, Color.green);
        
        

        AForward = VectorA.transform.forward;
        BForward = VectorB.transform.forward;

        DotProduct = Vector3.Dot(VectorA.forward, VectorB.forward);

        // Forward vectors are unit length, so the dot product is the cosine of the angle; a dot of
        // 0 gives 90 degrees and a dot of -1 gives 180.
        FinalAngle = Mathf.Acos(DotProduct) * Mathf.Rad2Deg;
    }
}
