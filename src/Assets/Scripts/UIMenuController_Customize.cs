using UnityEngine;

public class UIMenuController_Customize : UIMenuController_Base
{
    public GameObject UniformPanel;
    public GameObject TeamPanel;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
