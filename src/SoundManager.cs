/*
 * Plays the background music and the sound effects. The one instance is made on first use and kept
 * across scenes; clips come from Resources/Sounds. The BGM source follows volume.BGM and Mute, and
 * sound effects play at volume.SE.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
	private static SoundManager instance;

	public static SoundVolume volume = new SoundVolume();

	private AudioSource bgmSource;
	private AudioSource seSource;

	public static SoundManager Instance
	{
		get
		{
			if(instance == null)
			{
				GameObject soundManager = new GameObject("SoundManager");
				DontDestroyOnLoad(soundManager);
				instance = soundManager.AddComponent<SoundManager>();
			}
			return instance;
		}
	}

	private void Awake()
	{
		bgmSource = gameObject.AddComponent<AudioSource>();
		bgmSource.loop = true;
		seSource = gameObject.AddComponent<AudioSource>();
	}

	private void Update()
	{
		// 再生中のBGMを音量設定に合わせる
		bgmSource.volume = volume.BGM;
		bgmSource.mute = volume.Mute;
	}

	public void PlayBGM(int index)
	{
		bgmSource.clip = Resources.Load<AudioClip>("Sounds/bgm" + index);
		bgmSource.volume = volume.BGM;
		bgmSource.mute = volume.Mute;
		bgmSource.Play();
	}

	public void StopBGM()
	{
		bgmSource.Stop();
	}

	public void PlaySE(int index)
	{
		seSource.mute = volume.Mute;
		seSource.PlayOneShot(Resources.Load<AudioClip>("Sounds/se" + index), volume.SE);
	}
}
