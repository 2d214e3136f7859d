/*
 * Creates one shared T with its parameterless constructor on first Instance access, then keeps
 * returning it.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

public class Singleton<T> where T : new()
{
    private static T instance = default(T);

    public static T Instance
    {
        get 
        {
            if (instance==null)
            {
                instance = new T();
            }
            return instance;
        }
    }
}
