using UnityEngine;

public class Skipper : MonoBehaviour
{
    public void Skip(string sceneOrGameplayStr)
    {
        this.gameObject.SetActive(false);


        if (sceneOrGameplayStr == "Gameplay")
            GameplayController_Base.Instance.AdvanceToNextState();
        else
            SceneScript_Base.Instance.AdvanceToNextState();
    }
}
