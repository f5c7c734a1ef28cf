using UnityEngine;

namespace DalvoMex.Utilities.Unity.Singleton
{
    /// <summary>
    /// Base of the scene's single managers. Instance never creates an object: it is null where the
    /// scene has none, and is looked up on first use when read before that object's Awake.
    /// </summary>
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<T>();
                }
                return instance;
            }
        }

        protected virtual void Awake()
        {
            instance = this as T;
        }
    }
}
