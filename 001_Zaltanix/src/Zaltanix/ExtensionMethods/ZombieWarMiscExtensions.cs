namespace Zaltanix.ExtensionMethods
{
    public static class ZombieWarMiscExtensions
    {
        /// <summary>
        /// Puts the items in a random order, in place.
        /// </summary>
        public static void Shuffle<T>(this T[] items)
        {
            for (int i = items.Length - 1; i > 0; i--)
            {
                int j = UnityEngine.Random.Range(0, i + 1);
                T item = items[i];
                items[i] = items[j];
                items[j] = item;
            }
        }
    }
}
