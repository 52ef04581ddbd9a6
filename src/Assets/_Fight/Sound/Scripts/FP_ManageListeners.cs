/*
 * Enables only the AudioListeners whose GameObject has a chosen camera name and disables every
 * other listener in the scene. Start picks the name from the loaded level, and SetAudioListener
 * picks it from a menu or gameplay choice. The match is by exact name, so if no object has that
 * name, every listener ends up disabled.
 */
using UnityEngine;

public class FP_ManageListeners : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		ManageListeners();                    
    }
	
    
    public enum ListenerTypes { Menu, GamePlay };

    public void SetAudioListener(ListenerTypes listenerType)
    {

        // Menu uses the UI2 Screen Camera; GamePlay switches to GamePlayCamera.
        string listenerName = "UI2 Screen Camera";
        if (listenerType == ListenerTypes.GamePlay)
            listenerName = "GamePlayCamera";


        //Disable audio listeners not on this camera
        AudioListener[] AudioListnerList = FindObjectsOfType(typeof(AudioListener)) as AudioListener[];
        foreach (AudioListener curAudioListner in AudioListnerList)
        {
           
            if (curAudioListner.gameObject.name != listenerName)
                curAudioListner.enabled = false;
            else
                curAudioListner.enabled = true;

        }
    }

	public void ManageListeners()
	{

        AudioListener[] AudioListnerList = FindObjectsOfType(typeof(AudioListener)) as AudioListener[];

        string listenerName = "GamePlayCamera";



        // Any level whose name contains Loader uses the main menu camera; every other level uses
        // the gameplay camera.
        if (Application.loadedLevelName.Contains("Loader"))
        {
            listenerName = "MainMenuCamera";
        }
        
        //Disable audio listeners not on this camera
        foreach (AudioListener curAudioListner in AudioListnerList)
        {

            if (curAudioListner.gameObject.name != listenerName)
                curAudioListner.enabled = false;
            else
                curAudioListner.enabled = true;
            
        }


    }


}
