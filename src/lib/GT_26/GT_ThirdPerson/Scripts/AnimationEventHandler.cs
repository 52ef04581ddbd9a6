using UnityEngine;

public class AnimationEventHandler : MonoBehaviour
{
  
    private void Start()
    {

    }


    // Update is called once per frame
    void Update ()
    {
        
    }
}
