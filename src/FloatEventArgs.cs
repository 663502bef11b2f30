/*
 * Carries a single float in an EventArgs for EventHandler subscribers.
 */
using System;

public class FloatEventArgs : EventArgs
{
    public FloatEventArgs(float newfloat)
    {
        MyFloat = newfloat;
    }

    public float MyFloat { get; set; }
}
