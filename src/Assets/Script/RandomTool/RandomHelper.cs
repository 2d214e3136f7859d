/*
 * Picks items at random with a System.Random seeded from crypto bytes. Each item gets a score of
 * its weight plus one plus a random draw below the summed weights. Scores are sorted high to low
 * and the top entries win. The generic overload returns the first count winners from weighted
 * items. The int overload gives every entry the same weight, so it returns a full shuffle of the
 * list. Both create a fresh Random per call, seeded from GetRandomSeed.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace Assets.Script.RandomTool
{
    public class RandomHelper
    {
        public static List<T> GetRandomList<T>(List<T> list, int count) where T : IRandomObject
        {
            // When count is at least the list size or not positive, the input list itself is
            // returned, not a copy or a subset.
            if (list == null || list.Count <= count || count <= 0) return list;
            var totalWeight = 0;
            for (var i = 0; i < list.Count; i++)
                totalWeight += list[i].Weight + 1;

            var random = new Random(GetRandomSeed());
            var keyValues = new List<KeyValuePair<int, int>>();
            for (var i = 0; i < list.Count; i++)
            {
                // Example: weights 0 and 4 give totalWeight 1+5=6, so draws fall in 0..5 and the
                // scores span 1..6 versus 5..10; the heavier item more often ranks first.
                var value = list[i].Weight + 1 + random.Next(0, totalWeight);
                keyValues.Add(new KeyValuePair<int, int>(i, value));
            }

            keyValues.Sort((kvp1, kvp2) => kvp2.Value - kvp1.Value);

            var newList = new List<T>();
            for (var i = 0; i < count; i++)
            {
                var data = list[keyValues[i].Key];
                newList.Add(data);
            }

            return newList;
        }

        public static int GetRandomSeed()
        {
            var bytes = new byte[4];
            var rng   = new RNGCryptoServiceProvider();
            rng.GetBytes(bytes);
            rng.Dispose();
            return BitConverter.ToInt32(bytes, 0);
        }

        public static List<int> GetRandomList(List<int> list)
        {
            // Returns a new list holding the same values in shuffled order; every entry gets
            // weight 1, so the added constant never changes the ranking.
            if (list == null || list.Count <= 0) return list;
            var weight = 1;
            var totalWeight = 0;
            for (var i = 0; i < list.Count; i++)
                totalWeight += weight + 1;

            var random = new Random(GetRandomSeed());
            var keyValues = new List<KeyValuePair<int, int>>();
            for (var i = 0; i < list.Count; i++)
            {
                var value = weight + 1 + random.Next(0, totalWeight);
                keyValues.Add(new KeyValuePair<int, int>(i, value));
            }

            keyValues.Sort((kvp1, kvp2) => kvp2.Value - kvp1.Value);

            var newList = new List<int>();
            for (var i = 0; i < list.Count; i++)
            {
                var data = list[keyValues[i].Key];
                newList.Add(data);
            }

            return newList;
        }
    }
}
