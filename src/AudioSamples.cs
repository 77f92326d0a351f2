/*
 * Editor-creatable asset that holds an array of drill sound clips.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "AudioSampleSettings", menuName = "AudioSettings", order = 0)]
public class AudioSamples : ScriptableObject
{
    public AudioClip[] DrillSounds;
}
