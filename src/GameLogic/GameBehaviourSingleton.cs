/*
 * Generic singleton base for GameBehaviour types. The first instance to run OnAwake becomes the
 * instance; otherwise Instance searches the scene on first use. The cached reference is cleared on
 * application quit.
 */
using UnityEngine;
using Extension.CustomMono;

namespace GameLogic
{
    public class GameBehaviourSingleton<T> : GameBehaviour where T :
        GameBehaviourSingleton<T>
    {
        private static T m_Instance;

        public static T Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    // If no object of type T is in the scene, an error is logged and null is
                    // returned; the search repeats on the next access.
                    m_Instance = FindObjectOfType(typeof(T)) as T;
                    if (m_Instance == null)
                    {
                        Debug.LogError("can't find GameBehaviour of name = " + typeof(T) + string.Empty);
                    }
                }
                return m_Instance;
            }
        }

        protected override void OnAwake()
        {
            base.OnAwake();
            // A later instance does not replace the first one.
            if (m_Instance == null)
            {
                m_Instance = this as T;
            }
        }

        private void OnApplicationQuit()
        {
            m_Instance = null;
        }
    }
}
