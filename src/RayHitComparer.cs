/*
 * Orders boxed RaycastHit values by ascending distance, nearest hit first.
 */
using System;
using System.Collections;
using UnityEngine;

public class RayHitComparer : IComparer
{
    public int Compare(System.Object x, System.Object y)
    {
        return ((RaycastHit)x).distance.CompareTo(((RaycastHit)y).distance);
    }
}
