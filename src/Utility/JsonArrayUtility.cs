/*
 * Reads and writes bare JSON arrays, which JsonUtility cannot take at the top level, by wrapping
 * them in an object with one Items field.
 */
using System;
using UnityEngine;

namespace Dordevel
{
    public static class JsonArrayUtility
    {
        [Serializable]
        private class Wrapper<T>
        {
            public T[] Items;
        }

        public static T[] FromJson<T>(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                return new T[0];
            }

            return JsonUtility.FromJson<Wrapper<T>>("{\"Items\":" + json + "}").Items;
        }

        public static string ToJson<T>(T[] array)
        {
            var json = JsonUtility.ToJson(new Wrapper<T> { Items = array });
            var start = json.IndexOf(':') + 1;

            return json.Substring(start, json.LastIndexOf('}') - start);
        }
    }
}
