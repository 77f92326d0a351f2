using UnityEngine;

/// <summary>
/// What AudioManager.PlaySound plays and how.
/// </summary>
public class AudioPlayInfo
{
    public AudioClip Clip;
    public float Volume;
    public float Pitch;
    public int Priorty;
}
