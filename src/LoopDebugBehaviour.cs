/*
 * Exposes public timing, sample and progress fields for inspection, and requires an AudioSource
 * component on the same GameObject.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

[RequireComponent(typeof(AudioSource))]
public class LoopDebugBehaviour : MonoBehaviour
{
    public float time;
    public float totalLength;
    public int timeSamples;
    public int sampleLength;

    public float progress;

    public bool isPlaying;

    AudioSource source;

    void Start()
    {
    }
}
