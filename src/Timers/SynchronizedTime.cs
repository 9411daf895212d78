/*
 * Current Unix time in seconds: the clock read at Awake plus the real time elapsed since then.
 */
using System;
using UnityEngine;

public class SynchronizedTime : MonoBehaviour
{
    private double unixTimeAtAwake;
    private float realtimeAtAwake;

    public double CurrentTime => unixTimeAtAwake + (Time.realtimeSinceStartup - realtimeAtAwake);

    private void Awake()
    {
        unixTimeAtAwake = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() / 1000d;
        realtimeAtAwake = Time.realtimeSinceStartup;
    }
}
