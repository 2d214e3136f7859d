/*
 * Gives each MonoBehaviour subclass T one shared instance, found in the scene or created under the
 * Main object. Init runs from Awake only when no instance was recorded yet.
 */
using UnityEngine;

public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    private static T m_Instance;
    /** 实例 */
    public static T Instance
    {
        get
        {
            // Unity's null check also treats a destroyed instance as missing. With no T in the
            // scene and no Main object, this returns null.
            if (m_Instance == null)
            {
                m_Instance = FindObjectOfType(typeof(T)) as T;
                if (m_Instance == null&& GameObject.Find("Main")!=null)
                {
                    m_Instance = new GameObject(typeof(T).ToString(), typeof(T)).GetComponent<T>();
                    m_Instance.transform.parent = GameObject.Find("Main").transform;
                }
            }
            return m_Instance;
        }
    }

    private void Awake()
    {
        if (m_Instance == null)
        {
            m_Instance = this as T;
            m_Instance.Init();
        }
    }

    public virtual void Init()
    {

    }

    private void OnApplicationQuit()
    {
        m_Instance = null;
    }
}
