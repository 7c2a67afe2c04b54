/*
 * Serializable wrapper that holds an integer array as a single field.
 */
using UnityEngine;
[System.Serializable]
public class ArrayIndexes
{
    public int[] indexes;
}
