/*
 * Picks a clip at random; Range excludes its max, so every index can come up.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "RandomAudioContainer.asset", menuName = "Audio/Random Audio Container")]
public class RandomAudioContainer : ScriptableObject
{
    [SerializeField] private List<AudioClip> clips = new List<AudioClip>();

    public AudioClip GetSound() => clips[Random.Range(0, clips.Count)];
}
