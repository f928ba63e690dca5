// Stand-in for the framework's utilities (FFramework FUtils).
using System;
using System.Collections.Generic;

public static class FUtils
{
    public static T EnumParse<T>(int value)
    {
        return (T)Enum.ToObject(typeof(T), value);
    }

    /// <summary>
    /// Swaps two neighbours whenever swap(left, right) returns true.
    /// </summary>
    public static void BubbleSort<T>(List<T> list, Func<T, T, bool> swap)
    {
        for (int i = 0; i < list.Count - 1; i++)
        {
            for (int j = 0; j < list.Count - 1 - i; j++)
            {
                if (swap(list[j], list[j + 1]))
                {
                    T temp = list[j];
                    list[j] = list[j + 1];
                    list[j + 1] = temp;
                }
            }
        }
    }
}
