/*
 * Generic helpers for enums and transforms.
 */
using System;
using UnityEngine;

public static class StaticFunctions
{
    /// <summary>
    /// Integer Range excludes its upper bound, so each position in the value array is equally
    /// likely.
    /// </summary>
    public static T GetRandomType<T>()
    {
        Array arrType = Enum.GetValues(typeof(T));

        return (T)arrType.GetValue(UnityEngine.Random.Range(0, arrType.Length));
    }

    /// <summary>
    /// Searches the Transforms that GetComponentsInChildren returns (the parent and its active
    /// descendants) and returns the first with a matching name, or null.
    /// </summary>
    public static Transform GetChildByName(Transform parentTranform, string nameChild)
    {
        Transform[] trans = parentTranform.GetComponentsInChildren<Transform>();
        for (int i = 0; i < trans.Length; i++)
        {
            if (nameChild == trans[i].name)
            {
                return trans[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the value's position in Enum.GetValues order, matched by name, or null: for an enum
    /// { A = 0, B = 5 }, B gives 1.
    /// </summary>
    public static int? GetIndexByType<T>(T nameType)
    {
        Array arrType = Enum.GetValues(typeof(T));

        for (int i = 0; i < arrType.Length; i++)
        {
            if (arrType.GetValue(i).ToString() == nameType.ToString())
            {
                return i;
            }
        }

        return null;
    }
}
