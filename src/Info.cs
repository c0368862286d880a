/*
 * Serializable holder for a two-dimensional grid of integers, exposed as a property.
 */
using UnityEngine;

[System.Serializable]
public class Info
{
    public int[,] data { get; set; }
}
