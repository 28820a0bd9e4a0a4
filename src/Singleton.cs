using Photon.Pun;
using UnityEngine;

/// <summary>
/// Generic Singleton class used to make Unity MonoBehaviour classes accessible throughout the application.
/// </summary>
/// <typeparam name="T">The type of the singleton class.</typeparam>
public class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
    private static T instance;

    /// <summary>
    /// Accessor for the singleton instance of this class.
    /// </summary>
    public static T Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// Indicates if the singleton is initialized.
    /// </summary>
    public static bool IsInitialized
    {
        get { return instance != null; }
    }

    /// <summary>
    /// Standard MonoBehaviour Awake().
    /// </summary>
    protected virtual void Awake()
    {
        if (instance == null)
        {
            instance = (T)this;
        }
        else
        {
            Debug.LogError("[Singleton] Trying to instantiate a second instance of a singleton class.");
        }
    }

    /// <summary>
    /// Standard MonoBehaviour OnDestroy().
    /// </summary>
    protected virtual void OnDestroy()
    {
        // Only the registered instance clears the field, so destroying a duplicate does not unset
        // the singleton.
        if (instance == this)
        {
            instance = null;
        }
    }
}
