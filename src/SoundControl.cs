/*
 * Keeps one static sound controller that plays UI clips when sounds are on, starts or stops
 * background music, and saves both switches to and from a JSON string.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Button Sound")]
public class SoundControl : MonoBehaviour
{
	public AudioClip[] music;
	public AudioClip coinSound;
	public AudioClip expSound;
	public AudioClip buttonSound;
	public AudioClip buildSound;
	
    public bool enableSounds = true;
	public bool enableMusic = false;

	public static SoundControl instance;
	
	void Awake()
	{
		// The last instance to wake becomes the one every static method uses.
		instance = this;
	}
	
	void Start()
	{
		audio.clip = music[0];
	}
	
	public static void EnableMusic(bool setTo)
	{
		// An unchanged setting returns early, so playing music is not restarted.
		if(setTo == instance.enableMusic)
			return;
		
		instance.enableMusic = setTo;
		
		if(setTo)
		{
			instance.audio.Play();
		}
		else
		{
			instance.audio.Stop();
		}
	}
	
	public void PlaySound(AudioClip clip)
	{
		if(enableSounds)
			NGUITools.PlaySound(clip);
	}
	
	public static void Unserialize()
	{
		JSONObject json = new JSONObject(instance.serializedSettings);
		// Absent fields default to true for both music and sounds.
		if (json.GetField("enableMusic") != null)
			SoundControl.EnableMusic(json.GetField("enableMusic").b);
		else
			SoundControl.EnableMusic(true);

		if (json.GetField("enableSounds") != null)
			instance.enableSounds = json.GetField("enableSounds").b;
		else
			instance.enableSounds = true;
	}
	
	public static string Serialize()
	{
		JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
		json.AddField("enableMusic", SoundControl.instance.enableMusic);
		json.AddField("enableSounds", instance.enableSounds);
		
		// The text is also kept in serializedSettings, which Unserialize parses back.
		instance.serializedSettings = json.print();
		
		return instance.serializedSettings;
	}
	
	public string serializedSettings = string.Empty;
}
