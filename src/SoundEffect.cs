/*
 * Plays one sound effect at a time through a single persistent object named SoundEffect. The
 * static Instance getter searches the scene by that name. If the object is absent, it spawns the
 * SoundEffect prefab from Resources, keeps it across scene loads and caches its component and
 * AudioSource. Play stops whatever is sounding and starts the coroutine for the requested Sound.
 * That coroutine loads its clip, applies setAudioDefaults and plays it unless isMute is set; Play
 * then returns the clip's length. isMute is true when the PlayerPrefs key SoundOn holds 1.
 */
using UnityEngine;
using System.Collections;

public class SoundEffect : MonoBehaviour
{
    /// <summary>
    /// Length in seconds of the clip last chosen by Play; shared by all callers and returned from
    /// Play.
    /// </summary>
    private static float timeOfSound;
    public AudioSource _audio;
    private static SoundEffect instance;
	public static bool isMute = false;
    public static SoundEffect Instance
    {
        get
        {
            // Each access searches the scene by name; when the object is found, the cached
            // instance is returned as is, and only a freshly spawned object fills it.
            GameObject me = GameObject.Find("SoundEffect");
			if(me == null)
			{	
				isMute = (PlayerPrefs.GetInt("SoundOn", 0) == 1)?true:false;
				me = (GameObject)Instantiate(Resources.Load("SoundEffect"));
				me.name = "SoundEffect";
				me.transform.localPosition = new Vector3(0,0,0);
				instance = me.GetComponent<SoundEffect>();
				instance._audio = me.GetComponent<AudioSource>();
				// Marks the object to survive scene loads, so later lookups by name find it
				// instead of spawning another.
				DontDestroyOnLoad(instance.gameObject);
			}
            return instance;
        }
    }
    void Awake()
    {
		// Reads the stored flag again when the component wakes, defaulting to unmuted when the key
		// is missing.
		isMute = (PlayerPrefs.GetInt("SoundOn", 0) == 1)?true:false;
    }
	
	// Update is called once per frame
	void Update () {
	}
	
	/// <summary>
	/// Stops the current clip, then starts the matching loader coroutine. It returns the static
	/// timeOfSound, the new clip's length in seconds.
	/// </summary>
	public static float Play(Sound soundName)
	{
		// Every use of Instance repeats the search, and it spawns the object if none exists.
		if((Instance != null))
		{
			if(Instance != null)
			{
				if(Instance._audio != null)
				{
        			// Stopping first cuts off the previous effect, whether or not the new one is
        			// muted.
        			Instance._audio.Stop();
				}
			}

			// A value with no case starts nothing, and the length returned is that of the clip
			// already assigned.
			switch(soundName)
			{
			case Sound.click:
				Instance.StartCoroutine(Instance.Click());
				break;
			case Sound.bamboo:
				Instance.StartCoroutine(Instance.Bamboo());
				break;
			case Sound.circle:
				Instance.StartCoroutine(Instance.Circle());
				break;
			case Sound.greendragon:
				Instance.StartCoroutine(Instance.GreenDragon());
				break;
			case Sound.reddragon:
				Instance.StartCoroutine(Instance.RedDragon());
				break;
			case Sound.whitedragon:
				Instance.StartCoroutine(Instance.WhiteDragon());
				break;
			case Sound.badtile:
				Instance.StartCoroutine(Instance.BadTile());
				break;
			case Sound.endgame:
				Instance.StartCoroutine(Instance.EndGame());
				break;
			case Sound.character:
				Instance.StartCoroutine(Instance.Character());
				break;
			case Sound.season:
				Instance.StartCoroutine(Instance.Season());
				break;
			case Sound.wind:
				Instance.StartCoroutine(Instance.Wind());
				break;
			case Sound.win1:
				Instance.StartCoroutine(Instance.Win1());
				break;
			case Sound.win2:
				Instance.StartCoroutine(Instance.Win2());
				break;
			case Sound.fail1:
				Instance.StartCoroutine(Instance.Fail1());
				break;
			case Sound.fail2:
				Instance.StartCoroutine(Instance.Fail2());
				break;
			}
			// The coroutine has set the clip by now, so callers can wait for as long as it plays.
			timeOfSound = Instance._audio.clip.length;
		}

		return timeOfSound;
	}
	
	/// <summary>
	/// Stops the current effect; calling Instance spawns the object if it is missing.
	/// </summary>
	public static void Stop()
	{
		if((Instance != null))
		{
			if(Instance._audio != null)
			{
        		Instance._audio.Stop();
			}
		}
	}
	
	/// <summary>
	/// Shared settings each loader applies after assigning its clip: one-shot, volume 0.6, not
	/// scaled by the listener volume, no Doppler shift, linear rolloff.
	/// </summary>
	public void setAudioDefaults()
	{
        _audio.loop = false;
        _audio.volume = 0.6f;
		_audio.bypassEffects = false;
		_audio.ignoreListenerVolume = true;
		_audio.dopplerLevel = 0;
		_audio.rolloffMode = AudioRolloffMode.Linear;
		_audio.velocityUpdateMode = AudioVelocityUpdateMode.Fixed;
	}

    /// <summary>
    /// Applies the defaults first so that the quieter 0.5 volume set next is the one that sticks.
    /// </summary>
    IEnumerator Click()
    {
        _audio.clip = (AudioClip)Resources.Load("Audio/click");
	 	setAudioDefaults();
		_audio.volume = 0.5f;
		if(isMute == false)
		{			
        	_audio.Play();
		}
        // The wait uses timeOfSound before Play updates it, and nothing runs after it.
        yield return new WaitForSeconds(timeOfSound);
    }

    /// <summary>
    /// Same shape as the loaders below: assign the clip from Resources under Audio, apply defaults,
    /// play unless muted, then wait.
    /// </summary>
    IEnumerator Bamboo()
    {
        _audio.clip = (AudioClip)Resources.Load("Audio/bamboo-tile");
	 	setAudioDefaults();
		if(isMute == false)
		{			
			_audio.Play();
		}
        yield return new WaitForSeconds(timeOfSound);
    }

    IEnumerator Circle()
    {
        _audio.clip = (AudioClip)Resources.Load("Audio/circle-tile");
	 	setAudioDefaults();
		if(isMute == false)
		{			
			_audio.Play();
		}
        yield return new WaitForSeconds(timeOfSound);
    }

    IEnumerator Character()
    {
        _audio.clip = (AudioClip)Resources.Load("Audio/character-tile");
 		setAudioDefaults();
		if(isMute == false)
		{			
			_audio.Play();
		}
        yield return new WaitForSeconds(timeOfSound);
    }

    IEnumerator Wind()
    {
        _audio.clip = (AudioClip)Resources.Load("Audio/wind-tile");
 		setAudioDefaults();
		if(isMute == false)
		{			
			_audio.Play();
		}
        yield return new WaitForSeconds(timeOfSound);
    }

    IEnumerator Season()
    {
        _audio.clip = (AudioClip)Resources.Load("Audio/season-tile");
 		setAudioDefaults();
		if(isMute == false)
		{			
			_audio.Play();
		}
        yield return new WaitForSeconds(timeOfSound);
    }

    IEnumerator GreenDragon()
    {
        _audio.clip = (AudioClip)Resources.Load("Audio/green-dragon");
 		setAudioDefaults();
		if(isMute == false)
		{			
			_audio.Play();
		}
        yield return new WaitForSeconds(timeOfSound);
    }

    IEnumerator RedDragon()
    {
        _audio.clip = (AudioClip)Resources.Load("Audio/red-dragon");
 		setAudioDefaults();
		if(isMute == false)
		{			
			_audio.Play();
		}
        yield return new WaitForSeconds(timeOfSound);
    }

    IEnumerator WhiteDragon()
    {
        _audio.clip = (AudioClip)Resources.Load("Audio/white-dragon");
 		setAudioDefaults();
		if(isMute == false)
		{			
			_audio.Play();
		}
        yield return new WaitForSeconds(timeOfSound);
    }

    IEnumerator BadTile()
    {
        _audio.clip = (AudioClip)Resources.Load("Audio/bad-tile");
 		setAudioDefaults();
		if(isMute == false)
		{			
			_audio.Play();
		}
        yield return new WaitForSeconds(timeOfSound);
    }

    IEnumerator EndGame()
    {
        _audio.clip = (AudioClip)Resources.Load("Audio/end-game");
 		setAudioDefaults();
		if(isMute == false)
		{			
			_audio.Play();
		}
        yield return new WaitForSeconds(timeOfSound);
    }

    IEnumerator Win1()
    {
        _audio.clip = (AudioClip)Resources.Load("Audio/win1");
 		setAudioDefaults();
		if(isMute == false)
		{			
			_audio.Play();
		}
        yield return new WaitForSeconds(timeOfSound);
    }

    IEnumerator Win2()
    {
        _audio.clip = (AudioClip)Resources.Load("Audio/win2");
 		setAudioDefaults();
		if(isMute == false)
		{			
			_audio.Play();
		}
        yield return new WaitForSeconds(timeOfSound);
    }

    IEnumerator Fail1()
    {
        _audio.clip = (AudioClip)Resources.Load("Audio/fail1");
 		setAudioDefaults();
		if(isMute == false)
		{			
			_audio.Play();
		}
        yield return new WaitForSeconds(timeOfSound);
    }

    IEnumerator Fail2()
    {
        _audio.clip = (AudioClip)Resources.Load("Audio/fail2");
 		setAudioDefaults();
		if(isMute == false)
		{			
			_audio.Play();
		}
        yield return new WaitForSeconds(timeOfSound);
    }
}
