namespace GameBase
{
    /// <summary>
    /// A plain class singleton: the first read of Instance creates the one instance.
    /// </summary>
    public class Singleton<T> where T : class, new()
    {
        private static T _instance;

        public static T Instance => _instance ??= new T();
    }
}
