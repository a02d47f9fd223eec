/*
 * Extension helpers for Unity objects and lists. They cover loading sprites through the resource
 * module, activation guarded by a cached flag, component lookup, setting a layer on a whole
 * hierarchy, random picks and shuffles drawn from Utility.Random, and number formatting that
 * ignores the device locale.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using Random = AlkaidEngine.Utility.Random;

namespace AlkaidEngine
{
    public static class Extensions
    {
        /// <summary>
        /// Shows the sprite asset named location in the image.
        /// </summary>
        public static void SetSprite(this Image image, string location, bool setNativeSize = false)
        {
            image.sprite = ModuleLocator.Resource.LoadAsset<Sprite>(location);
            if (setNativeSize)
            {
                // This only runs on request, because SetNativeSize resizes the RectTransform to
                // the sprite's pixel size and would override the layout's size.
                image.SetNativeSize();
            }
        }

        /// <summary>
        /// SetActive only when value differs from the cached state, which is then updated.
        /// </summary>
        public static void SetActive(this GameObject go, bool value, ref bool cache)
        {
            // The cache must start out equal to the object's real active state. Otherwise the
            // first call with that value is skipped and the object stays as it was.
            if (cache != value)
            {
                cache = value;
                go.SetActive(value);
            }
        }

        public static T GetOrAddComponent<T>(this GameObject go) where T : Component
        {
            T component = go.GetComponent<T>();
            // Unity's overloaded != is used here, so a missing component leads to a new one being
            // added.
            return component != null ? component : go.AddComponent<T>();
        }

        public static void SetLayerRecursively(this GameObject go, int layer)
        {
            go.layer = layer;
            // This recurses depth-first through every child, inactive ones included.
            for (int i = 0; i < go.transform.childCount; i++)
            {
                go.transform.GetChild(i).gameObject.SetLayerRecursively(layer);
            }
        }

        public static T GetRandomItem<T>(this List<T> list)
        {
            return list[Random.GetRandom(0, list.Count)];
        }

        public static (int index, T item) GetRandomIndexAndItem<T>(this List<T> list)
        {
            int index = Random.GetRandom(0, list.Count);
            return (index, list[index]);
        }

        /// <summary>
        /// Shuffles the list in place, every order equally likely.
        /// </summary>
        public static void FisherYatesShuffle<T>(this List<T> list)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = Random.GetRandom(0, i + 1);
                (list[i], list[j]) = (list[j], list[i]);
            }
        }

        /// <summary>
        /// An amount of money with thousands separators, e.g. 1,234,567.
        /// </summary>
        public static string ToCurrencyString(this long value)
        {
            // "N0" under the invariant culture always uses commas and no decimals on any device
            // locale: 1234567 gives "1,234,567" and -1234 gives "-1,234".
            return value.ToString("N0", CultureInfo.InvariantCulture);
        }

        public static string ToCurrencyString(this int value)
        {
            // Every int fits in a long, so widening to long keeps the value and the format.
            return ((long)value).ToCurrencyString();
        }
    }
}
