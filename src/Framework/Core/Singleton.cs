/*
 * Lazily creates one plain instance of T with its parameterless constructor on the first access to
 * Instance, and returns that same object afterwards.
 */
namespace Client.Framework.Core
{
    /// <summary>MonoBehaviourを持たないシングルトンです。</summary>
    public class Singleton<T> where T : class, new()
    {
        private static T instance;

        /// <summary>インスタンスを取得します。</summary>
        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new T();
                }
                return instance;
            }
        }
    }
}
