using UnityEngine;

namespace Core.Utils
{
    /// <summary>
    /// One live instance per T: found in the scene, or created on its own GameObject when none
    /// exists. A subclass created first (the boot's typed singletons) is the instance of its base.
    /// </summary>
    public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
    {
        private static T s_instance;

        public static T Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = FindObjectOfType<T>();
                    if (s_instance == null)
                    {
                        s_instance = new GameObject(typeof(T).Name).AddComponent<T>();
                    }
                }
                return s_instance;
            }
        }

        public static U GetTypedInstance<U>() where U : T
        {
            if (s_instance == null)
            {
                s_instance = new GameObject(typeof(U).Name).AddComponent<U>();
            }
            return s_instance as U;
        }

        protected virtual void Awake()
        {
            if (s_instance == null)
            {
                s_instance = (T)this;
            }
            Init();
        }

        protected virtual void Init()
        {
        }
    }
}
