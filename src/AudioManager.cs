/*
 * Keeps one persistent audio manager that plays background music on a single source and sound
 * effects from a pool of at most MaxSE sources. Awake sets up the sources and fills name-to-clip
 * dictionaries, first from inspector lists and then from Resources. It then loads volume and mute
 * settings from PlayerPrefs. Play calls look clips up by name and throw for unknown names. The
 * global AudioListener.pause flag acts as the mute switch: while it is set, play calls do nothing,
 * and changes to it are saved. Fading out the music runs as a coroutine held in a static field,
 * which PlayBGM cancels.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class AudioManager : SingletonMonoBehaviour<AudioManager> {
	[Header("Put audio files in /Resources/AutoLoadAudio dir to load them automatically")]
	public List<AudioClip> BGMList;
	public List<AudioClip> SEList;

	//music can only play one at a time
	private AudioSource bgmSource;
	private List<AudioSource> seSources;

	private Dictionary<string, AudioClip> bgmDict;
	private Dictionary<string, AudioClip> seDict;
	/// <summary>
	/// Cap on pooled SE sources. Once all are busy, PlaySE drops the request.
	/// </summary>
	public int MaxSE = 16;

	//setting option
	public float bgmVolume = 0.7f;
	public float seVolume = 1f;

	public void Awake() {
        //AudioManager singleton
        if (this != SingletonMonoBehaviour<AudioManager>.Instance) {
            GameObject.Destroy(this);
            return;
        }
        GameObject.DontDestroyOnLoad(gameObject);

        //guarantee there is some audio listener
        if (FindObjectsOfType(typeof(AudioListener)).All(o => !((AudioListener)o).enabled)) {
            gameObject.AddComponent<AudioListener>();
        }
        bgmSource = gameObject.AddComponent<AudioSource>();
		seSources = new List<AudioSource>();

		bgmDict = new Dictionary<string, AudioClip>();
		seDict  = new Dictionary<string, AudioClip> ();

		// The first clip with a given name wins, so inspector clips, added before the Resources
		// ones, take precedence over auto-loaded clips of the same name.
		System.Action<Dictionary<string, AudioClip>, AudioClip> addClipDict = (dict, c) => {
			if (!dict.ContainsKey (c.name)) {
				dict.Add (c.name, c);
			}
		};
		
		//add clips from inspector
		BGMList.ForEach (bgm => addClipDict(bgmDict, bgm));
		SEList .ForEach (se  => addClipDict(seDict,  se));

		//automatically load audio packs from Resources
		Object[] loadedAudioClips = Resources.LoadAll("AutoLoadAudio/BGM", typeof (AudioClip));
		foreach (AudioClip clip in loadedAudioClips) {
			addClipDict (bgmDict, clip);
			Debug.Log ("AudioManager auto loaded BGM: " + clip.name);
		}

		loadedAudioClips = Resources.LoadAll("AutoLoadAudio/SE", typeof (AudioClip));
		foreach (AudioClip clip in loadedAudioClips) {
			addClipDict (seDict, clip);
		}
		Debug.Log ("AudioManager auto loaded " + loadedAudioClips.Count () + " SE files.");
		//auto load end
		LoadPref ();
	}

	public void LoadPref ()
	{
		// The default of 1 overrides the 0.7 field initializer whenever no preference has been
		// saved yet.
		bgmVolume = PlayerPrefs.GetFloat ("bgm_vol", 1f);
		seVolume = PlayerPrefs.GetFloat ("se_vol", 1f);
		// A stored au_on of 1, or no value at all, means sound is on.
		AudioListener.pause = PlayerPrefs.GetInt ("au_on", 1) == 1 ? false : true;
		Debug.Log("AudioListener.pause"+AudioListener.pause);
	}

	public void SavePref ()
	{
		PlayerPrefs.SetFloat ("bgm_vol", bgmVolume);
		PlayerPrefs.SetFloat ("se_vol", seVolume);
		PlayerPrefs.SetInt ("au_on",  AudioListener.pause ? 0 : 1);
		PlayerPrefs.Save ();
	}

    public void switchSound(bool isPaused)
    {
        AudioListener.pause = isPaused;

		SavePref ();
    }

    // judge sound is play or not
    public bool isPaused()
    {
        return AudioListener.pause;
    }

    public bool IsPlayingSE (string seName)
    {
    	for (int i = 0; i < seSources.Count; i++) {
			// Pooled sources always have a clip, because they are only created inside PlaySE and
			// get one assigned right away.
			if (seSources[i].clip.name == seName && seSources[i].isPlaying) {
				return true;
			}
		}

		return false;
	}

    public bool IsPlayingBgm()
    {
    	return bgmSource.isPlaying;
	}

    //stop play which sound
	public void StopSE (string seName, bool stopAll = false)
	{
		// Stops only the first playing match unless stopAll is true. Sources started by
		// PlaySEonObject are not in this pool.
		for (int i = 0; i < seSources.Count; i++) {
			if (seSources[i].clip.name == seName && seSources[i].isPlaying) {
				Debug.Log("stop play :" + seName);
				seSources [i].Stop ();

				if (!stopAll) {
					break;
				}
			}
		}
	}

    
    public void PlaySE (string seName, bool looping = false)
    {
        if (isPaused())
        {
        	return;
        }

    	// Checked after the pause test, so an unknown name passes silently while muted.
    	if (!seDict.ContainsKey (seName)) {
			throw new System.ArgumentException (seName + " not found", "seName");
		}

		//try reuse an audio source
		var seSource = seSources.FirstOrDefault (s => !s.isPlaying);
		if (seSource == null) {
			if (seSources.Count >= MaxSE) {
				Debug.Log ("SE AudioSource is full");
				return;
			}
			seSource = gameObject.AddComponent<AudioSource> ();
			seSources.Add (seSource);
		}

		//setup and play the audio source
		seSource.clip = seDict [seName];
		// Volume is taken at play time, so a later ChangeSeVolume affects only sounds started
		// afterwards.
		seSource.volume = seVolume;
		seSource.loop = looping;
		seSource.Play ();

	}


 	public AudioSource PlaySEonObject (GameObject obj, string seName, bool looping = false)
    {
        if (isPaused())
        {
            return null;
        }

        if (!seDict.ContainsKey(seName))
        {
            throw new System.ArgumentException(seName + " not found", "seName");
        }

        //try reuse an audio source
        AudioSource seSource = obj.GetComponent<AudioSource>();
        if (seSource == null)
        {
            seSource = obj.AddComponent<AudioSource>();
        }

        //setup and play the audio source
        seSource.clip = seDict[seName];
        seSource.volume = seVolume;
        seSource.loop = looping;
        seSource.Play();

        return seSource;
    }


    public void StopSE ()
    {
    	seSources.ForEach (s => s.Stop());
    }

	public void PlayBGM (string bgmName, bool looping = true)
    {
        if (isPaused())
        {
        	return;
        }

        if (!bgmDict.ContainsKey (bgmName)) {
			throw new System.ArgumentException (bgmName + " not found", "bgmName");
		}

        //stop current playing BGM
        if (fadeOutCoroutine != null) {
        	StopCoroutine (fadeOutCoroutine);
        }

		bgmSource.Stop ();

		bgmSource.clip = bgmDict [bgmName];
		bgmSource.volume = bgmVolume;
		bgmSource.loop = looping;
		bgmSource.Play ();
	}

	public void StopBGM (float fadeOutTime = -1)
    {
        Debug.Log("StopBGM");
        if(fadeOutTime > 0) {
			fadeOutCoroutine = StartCoroutine (FadeOut (this.bgmSource,fadeOutTime));
		} else {
			bgmSource.Stop ();
			// An immediate stop also clears the clip, while a faded stop leaves it assigned.
			bgmSource.clip = null;
		}
	}

	/// <summary>
	/// Static, so the one running fade is tracked across instances and cleared by the static
	/// FadeOut when it ends.
	/// </summary>
	private static Coroutine fadeOutCoroutine = null;

	public void ChangeBgmVolume (float v)
	{
		bgmVolume = v;
		// Applies at once to the current music, unlike the SE volume.
		bgmSource.volume = bgmVolume;
		SavePref ();
	}

	public void ChangeSeVolume (float v)
	{
		seVolume = v;
		SavePref ();
	}

    public static IEnumerator FadeOut (AudioSource audioSource, float FadeTime) {
		float startVolume = audioSource.volume;
 
		while (audioSource.volume > 0) {
			// Drops linearly over FadeTime seconds: from 0.8 over 2 s it loses 0.4 per second and
			// stops after about 2 s.
			audioSource.volume -= startVolume * Time.deltaTime / FadeTime;
 
			yield return null;
		}
 
		audioSource.Stop ();
		// Restores the original volume so the source is not left silent for the next play.
		audioSource.volume = startVolume;
		fadeOutCoroutine = null;
	}
	public static IEnumerator FadeIn (AudioSource audioSource, float FadeTime) {
		float volumeStep = 0.2f;
 
		audioSource.volume = 0;
		audioSource.Play ();
 
		while (audioSource.volume < 1.0f) {
			// The rise is 0.2 times dt over FadeTime, so reaching 1 takes about 5×FadeTime
			// seconds; a FadeTime of 2 takes about 10 s.
			audioSource.volume += volumeStep * Time.deltaTime / FadeTime;
 
			yield return null;
		}
 
		audioSource.volume = 1f;
	}
}
