using Newtonsoft.Json;

namespace AlkaidEngine.Utility
{
    public static class Random
    {
        private static readonly System.Random _random = new System.Random();

        /// <summary>
        /// An int in [min, max): max itself is never returned.
        /// </summary>
        public static int GetRandom(int min, int max)
        {
            return _random.Next(min, max);
        }

        public static double GetRandomDouble()
        {
            return _random.NextDouble();
        }
    }

    public static class Path
    {
        /// <summary>
        /// The path with forward slashes only.
        /// </summary>
        public static string GetRegularPath(string path)
        {
            return path.Replace('\\', '/');
        }
    }

    public static class Json
    {
        public static string ToJson(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        public static T ToObject<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
