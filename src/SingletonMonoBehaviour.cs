using UnityEngine;

/// <summary>
/// MonoBehaviour クラス用シングルトンクラス.
/// </summary>
/// <see cref="Singleton"/>
public abstract class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    //////////////////////////////////////////////////
    //	フィールド定義.
    //////////////////////////////////////////////////

    private static T instance_;

    //////////////////////////////////////////////////
    //	コンストラクタ定義.
    //////////////////////////////////////////////////

    protected SingletonMonoBehaviour()
    {
    }
    /// <summary>
    /// Set when the application quits, so after that, instance returns null.
    /// </summary>
    private static bool applicationIsQuitting_ = false;

    //////////////////////////////////////////////////
    //	Static プロパティ定義.
    //////////////////////////////////////////////////

    public static T instance
    {
        get
        {
            if (applicationIsQuitting_) 
            { return null; }

            if (null == instance_)
            {
                instance_ = FindObjectOfType(typeof(T)) as T;

                // When duplicates exist, the error is logged and the first instance found is still
                // returned.
                if (1 < FindObjectsOfType(typeof(T)).Length)
                {
                    Log.OutputError("[Singleton] Something went really wrong  - there should never be more than 1 singleton! Reopening the scene might fix it.");
                    return instance_;
                }
                else if (null == instance_)
                {
                    // When none exists in the scene, a new GameObject named after the type is
                    // created to hold the component.
                    GameObject singleton = new GameObject();
                    instance_ = singleton.AddComponent<T>();
                    instance_.name = typeof(T).ToString();
                }
            }

            return instance_;
        }
    }

    protected virtual void OnApplicationQuit()
    {
        // Destroy order at shutdown is unknown, so this keeps later accesses from creating a new
        // object while quitting. An object destroyed by a scene change leaves the flag alone.
        applicationIsQuitting_ = true;
    }
}
