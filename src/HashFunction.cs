/*
 * Turns integer inputs into deterministic pseudo-random values. Subclasses supply one hash over an
 * int array; every other overload wraps its arguments into that array and rescales the result into
 * a unit float or a range.
 */
using System;
using UnityEngine;

public abstract class HashFunction
{
    public abstract uint GetHash(params int[] data);

    public virtual uint GetHash(int data) { return GetHash(new int[] { data }); }
    public virtual uint GetHash(int x, int y) { return GetHash(new int[] { x, y }); }
    public virtual uint GetHash(int x, int y, int z) { return GetHash(new int[] { x, y, z }); }

    /// <summary>
    /// Dividing by UInt32.MaxValue maps the hash into 0 to 1, both ends included.
    /// </summary>
    public float Value(params int[] data) { return (float)GetHash(data) / UInt32.MaxValue; }
    public float Value(int data) { return (float)GetHash(data) / UInt32.MaxValue; }
    public float Value(int x, int y) { return (float)GetHash(x, y) / UInt32.MaxValue; }
    public float Value(int x, int y, int z) { return (float)GetHash(x, y, z) / UInt32.MaxValue; }

    /// <summary>
    /// Returns a value from min up to max-1 by taking the hash modulo the span. For example, min 2,
    /// max 5 and hash 10 give 2+10%3=3. max must exceed min.
    /// </summary>
    public int Range(int min, int max, params int[] data) { return (int)(min + (GetHash(data) % (max - min))); }
    public int Range(int min, int max, int data) { return (int)(min + (GetHash(data) % (max - min))); }
    public int Range(int min, int max, int x, int y) { return (int)(min + (GetHash(x, y) % (max - min))); }
    public int Range(int min, int max, int x, int y, int z) { return (int)(min + (GetHash(x, y, z) % (max - min))); }

    /// <summary>
    /// Scales the unit value onto the span, so results run from min to max inclusive.
    /// </summary>
    public float Range(float min, float max, params int[] data) { return min + ((float)GetHash(data) * (max - min) / UInt32.MaxValue); }
    public float Range(float min, float max, int data) { return min + ((float)GetHash(data) * (max - min) / UInt32.MaxValue); }
    public float Range(float min, float max, int x, int y) { return min + ((float)GetHash(x, y) * (max - min) / UInt32.MaxValue); }
    public float Range(float min, float max, int x, int y, int z) { return min + ((float)GetHash(x, y, z) * (max - min) / UInt32.MaxValue); }
}
