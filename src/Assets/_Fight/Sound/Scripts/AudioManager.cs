using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour 
{
	/// //////////////////////////////////////////////
	/// PUBLIC VARIABLES
	/// //////////////////////////////////////////////
	
	public float masterVolume;
	/// The audioLibrary for all sound effects
	public AudioLibrary audioLibrary;
    
    /// //////////////////////////////////////////////
    /// ENUMS
    /// //////////////////////////////////////////////
    MusicState backGroundMusicState;
    BackgroundType backGroundSoundType;
    /// //////////////////////////////////////////////
    /// PRIVATE VARIABLES
    /// //////////////////////////////////////////////
    
    // We want the audio system to have independent control volume levels for different
	// types of sounds. For example, you might want low volume for the sound of a waterfall,
	// but you want that waterfall to be clearly audible. So we've made the different audio 
	// types (individually by curly braces if you are viewing in Source Insight)
	private float musicVolume=.18f;
    private float crowdReactionVolume= .18f;
    private float crowdAmbientVolume = .18f;

    private float backgroundMusicTime;
    
    /// //////////////////////////////////////////////
    /// BACKGROUND MUSIC
    /// //////////////////////////////////////////////    
        
        /// Array of background music clips
        public AudioClip[] backgroundMusicClip;
        /// Crowd ambient background music
        public AudioClip crowdAmbience;
    
    /// //////////////////////////////////////////////
    /// Register Audio Library
    /// //////////////////////////////////////////////
    
        /// Register a new Audio Library with the audio manager
        public void registerAudioLibrary (AudioLibrary currentLibrary) {
            audioLibrary = currentLibrary; 
        }
        ///<summary> 
        /// Destory if there is more than 1 instance
        ///</summary> 
        void Awake () {
            if(GameObject.FindGameObjectsWithTag("AudioManager").Length > 1) DestroyImmediate (this.gameObject);
        }          
    
    /// //////////////////////////////////////////////
    /// Start function
    /// //////////////////////////////////////////////
    
        void Start () {
            backGroundMusicState = MusicState.playing;
            DontDestroyOnLoad(this.gameObject);
            GetComponent<AudioSource>().volume = musicVolume;
            
            // Set a random clip for the background music
            GetComponent<AudioSource>().clip = backgroundMusicClip[Random.Range(0, backgroundMusicClip.Length)];
            //Play Music
            backGroundSoundType = BackgroundType.Music;
            GetComponent<AudioSource>().Play();
        }
    
    
    /// //////////////////////////////////////////////
    /// BACKGROUND MUSIC
    /// //////////////////////////////////////////////  
    
        public IEnumerator transitionToMusic () {
            if (backGroundSoundType == BackgroundType.Crowd) {
                yield return StartCoroutine(fadeBackgroundDown());
                yield return new WaitForEndOfFrame ();
                GetComponent<AudioSource>().clip = backgroundMusicClip[Random.Range(0, backgroundMusicClip.Length)];
                GetComponent<AudioSource>().Play();
                GetComponent<AudioSource>().volume  = musicVolume;
                backGroundSoundType = BackgroundType.Music;   
                yield return StartCoroutine(fadeBackgroundUp());            
            }
            yield break;
        }
        public IEnumerator transitionToCrowd () {
                yield return StartCoroutine(fadeBackgroundDown());
                yield return new WaitForEndOfFrame ();
                GetComponent<AudioSource>().clip = crowdAmbience;
                GetComponent<AudioSource>().volume = crowdAmbientVolume;
                GetComponent<AudioSource>().Play();
                backGroundSoundType = BackgroundType.Crowd; 
                yield return StartCoroutine(fadeBackgroundUp());           
            yield break;
        }
        private IEnumerator fadeBackgroundDown () {
            
            float volumeAdj =  musicVolume;
            if (backGroundSoundType == BackgroundType.Crowd) {
                volumeAdj = crowdAmbientVolume;
            } 
            while (GetComponent<AudioSource>().volume > 0) {
                GetComponent<AudioSource>().volume -= Time.deltaTime * volumeAdj;
                yield return new WaitForEndOfFrame();
            }
            GetComponent<AudioSource>().volume = 0f;
        }
        private IEnumerator fadeBackgroundUp () {
            
            float volumeAdj = musicVolume;
            if (backGroundSoundType == BackgroundType.Crowd) {
                volumeAdj = crowdAmbientVolume;
            }                                   
            while (GetComponent<AudioSource>().volume < volumeAdj) {
                GetComponent<AudioSource>().volume += Time.deltaTime * volumeAdj;
                yield return new WaitForEndOfFrame();
            }
            GetComponent<AudioSource>().volume = volumeAdj;
        }

        private void OnApplicationPause(){
            if (backGroundMusicState == MusicState.playing) {
                //store cuurrentTime
                backgroundMusicTime = GetComponent<AudioSource>().time;
                // Stop the audio source
                GetComponent<AudioSource>().Stop();
                backGroundMusicState = MusicState.paused;
            } else if (backGroundMusicState == MusicState.paused) {
                GetComponent<AudioSource>().Stop();
                StartCoroutine(hardStartMusic());
                backGroundMusicState = MusicState.playing;
            }
        }

        public void updateBackgroundTime(){
            backgroundMusicTime = GetComponent<AudioSource>().time;
        }

    public void fixBackgroundMusic() {
            if ( backGroundMusicState == MusicState.playing && !GetComponent<AudioSource>().isPlaying) {
                GetComponent<AudioSource>().Play();
                GetComponent<AudioSource>().time = backgroundMusicTime;
            }
        }

        private IEnumerator hardStartMusic() {
            yield return new WaitForSeconds(1f);
            GetComponent<AudioSource>().Play();
            GetComponent<AudioSource>().time = backgroundMusicTime;
            print("AUDIO PLAYING AND HARDSTART NOW : Clip Name = "+GetComponent<AudioSource>().clip.name+" "+GetComponent<AudioSource>().isPlaying.ToString());
        }

        private void OnApplicationFocus() {
        }
        
        enum BackgroundType {
        Music,
        Crowd
        }
        enum MusicState {
            stopped,
            playing,
            paused
        }

            private IEnumerator delayCrowd(AudioClip thisClip) {
                yield return new WaitForSeconds(.3f);
                if (thisClip != null) {
                    Play(thisClip , Vector3.zero, crowdReactionVolume);
                }
            }

        public AudioClip calcCrowdResponse (AudioLibrary.SoundEffects thisSound, float crowdDirection) {
            AudioClip returningClip = null;
            switch (thisSound) {
                case AudioLibrary.SoundEffects.DefenderHit:
                returningClip = audioLibrary.getSoundFX(AudioLibrary.SoundEffects.CrowdDisappointed, -1);
                break;
                case AudioLibrary.SoundEffects.Sacked:
                returningClip = audioLibrary.getSoundFX(AudioLibrary.SoundEffects.CrowdDisappointed, -1);
                break;
                case AudioLibrary.SoundEffects.TargetHit:
                returningClip = calcCheerDistance(crowdDirection);
                break;
                case AudioLibrary.SoundEffects.BonusHit:
                returningClip = calcCheerDistance(crowdDirection);
                break;
                case AudioLibrary.SoundEffects.HailMary:
                returningClip = audioLibrary.getSoundFX(AudioLibrary.SoundEffects.CrowdCheer3, -1);
                break;
                default:
                break;
            }
                
            return returningClip;
        }
        public AudioClip calcCheerDistance (float thisDistance) {
            if (thisDistance < 20) {
                // Don't need a crowd reaction as it was a quick pass and that has no effect on them being excited or not
                return null;
            } else if (thisDistance >= 30 && thisDistance < 40) {
                return audioLibrary.getSoundFX(AudioLibrary.SoundEffects.CrowdCheer1, -1);
            } else if (thisDistance >= 40 && thisDistance < 50) {
                return audioLibrary.getSoundFX(AudioLibrary.SoundEffects.CrowdCheer2, -1);
            } else if (thisDistance >= 50) {
                return audioLibrary.getSoundFX(AudioLibrary.SoundEffects.CrowdCheer3, -1);
            }
            return null;
        }
        
        // The following functions are simple wrappers that refer to the detailed audio play function
        // They are differentiated by the input parameters given.
    
    /// //////////////////////////////////////////////
    /// PLAY AUDIO ON SPECIFIC POSITION
    /// //////////////////////////////////////////////

        // When passed a transform, explcitly play that audio clip at that transform
        public AudioSource Play (AudioClip clip, Transform emitter) {
            // Call the more explicit version of play:
            // Volume = 1f, pitch = 1f;
            return Play(clip, emitter, 1f, 1f);
        }
        
        // Explicit audio play version - takes the emitter, volume
        public AudioSource Play (AudioClip clip, Transform emitter, float volume) {
            // Call the more explicit version of play:
            // Pitch = 1f;
            return Play(clip, emitter, volume, 1f);
        }
        
        // Explicit play version - takes an emitter, volume and pitch
        public AudioSource Play (AudioClip clip, Transform emitter, float volume, float pitch) {
        
            // Create an object for our audio
            GameObject audioLocation = new GameObject("Audio: "+ clip.name);
            audioLocation.transform.position = emitter.position;
            
            // Make our new object a child of the emitter game object
            audioLocation.transform.parent = emitter;
            
            // Create an audio source for our audio at the specified point, volume and pitch
            AudioSource audioSource = audioLocation.AddComponent<AudioSource>();
            audioSource.clip = clip;
            audioSource.volume = volume;
            audioSource.pitch = pitch;
            audioSource.Play();
            
            // Destroy so we don't leave stray game objects that will clutter the scene
            Destroy(audioLocation , clip.length);
            
            // Return the audioSource here so we can access and manipulate additional properties
            // that are associated with audio sources.
            return audioSource;
        }
        
        // Explicitly use play with a given clip at a point in the world space
        public AudioSource Play (AudioClip clip, Vector3 point) { 
            // Call more explicit Play function
            // with volume and pitch values
            return Play(clip, point, 1f, 1f);
        }
        
        // Explicitly use play with a volume setting
        public AudioSource Play (AudioClip clip, Vector3 point, float volume) { 
            // Call more explicit Play function
            // with pitch values
            return Play(clip, point, volume, 1f);
        }
        
        // Explicitly use play with a pitch setting
        public AudioSource Play (AudioClip clip, Vector3 point, float volume, float pitch) { 
            
            // Create an object for our audio
            GameObject audioLocation = new GameObject("Audio: "+ clip.name);
            audioLocation.transform.position = point;
                            
            // Create an audio source for our audio at the specified point, volume and pitch
            AudioSource audioSource = audioLocation.AddComponent<AudioSource>();
            audioSource.clip = clip;
            audioSource.volume = volume;
            audioSource.pitch = pitch;
            audioSource.Play();
            
            // Destroy so we don't leave stray game objects that will clutter the scene
            Destroy(audioLocation , clip.length);
            
            //For crowd experiment
            audioSource.minDistance = 8f;
            audioSource.maxDistance = 500f;
                        
            // Return the audioSource here so we can access and manipulate additional properties
            // that are associated with audio sources.
            return audioSource;
        }
    public AudioSource playMusic (AudioLibrary.SoundEffects thisSound, int index) {
        return null;
    }

        // Function for Playing Sound Effect based on Sound Effect Enum, index, point, volume and crowd reaction direction 
    public AudioSource Play (AudioLibrary.SoundEffects thisSound, int index, Vector3 thisPoint, float volume, float crowdDirection) {
            if (crowdDirection != 0) {
                StartCoroutine(delayCrowd(calcCrowdResponse(thisSound, crowdDirection)));
            }
            return Play(audioLibrary.getSoundFX(thisSound , index), thisPoint, volume, 1f);
        }
}
