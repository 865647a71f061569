/*
 * ShadowCopy returns a new list with the same elements; Shuffle reorders a list in place by
 * swapping each slot with a random one at or below it.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ListExtensions {
    public static List<T> ShadowCopy<T>(this List<T> list) {
        return new List<T>(list);
    }

    public static void Shuffle<T>(this List<T> list) {
        for (int i = list.Count - 1; i > 0; i--) {
            int j = Random.Range(0, i + 1);
            T tmp = list[i];
            list[i] = list[j];
            list[j] = tmp;
        }
    }
}
