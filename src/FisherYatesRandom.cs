/*
 * Shuffles the list in place and returns the same list.
 */
using UnityEngine;
using System.Collections.Generic;

public static class FisherYatesRandom
{
    public static List<T> Fisher_Yates_CardDeck_Shuffle<T>(this List<T> aList)
    {
        T temp;
        int count = aList.Count;
        for (int i = 0; i < count; i++)
        {
            // The integer Range excludes count, so slot i swaps with a random index from i to the
            // last index, possibly itself.
            int r = Random.Range(i, count);

            temp = aList[r];
            aList[r] = aList[i];
            aList[i] = temp;
        }
        return aList;

    }
}
