/*
 * Picks a random element of an array, as Quote.Start does for its lose lines.
 */
public static class ArrayExtensions
{
    public static T RandomItem<T>(this T[] items)
    {
        return items[UnityEngine.Random.Range(0, items.Length)];
    }
}
