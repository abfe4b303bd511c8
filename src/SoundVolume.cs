/*
 * Holds the mute flag and the BGM, voice and sound-effect levels; Init restores the defaults.
 */
using UnityEngine;

public class SoundVolume  {
    public bool Mute = false;
    public float BGM = 1.0f;
    public float Voice = 1.0f;
    public float SE = 1.0f;
	public void Init(){
		BGM = 1.0f;
		Voice = 1.0f;
		SE = 1.0f;
		Mute = false;
	}
}
