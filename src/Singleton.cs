/// <summary>
/// 汎用クラス用シングルトンクラス.
/// </summary>
/// <see cref="SingletonMonoBehaviour"/>
public abstract class Singleton<T> where T : class, new()
{
    //////////////////////////////////////////////////
    //	フィールド定義.
    //////////////////////////////////////////////////

    private static T instance_;

    //////////////////////////////////////////////////
    //	プロパティ定義.
    //////////////////////////////////////////////////

    public static T instance
    {
        get
        {
            // The first read creates T with the public parameterless constructor that the new()
            // constraint guarantees. Every later read returns that same object.
            if (null == instance_)
            {
                instance_ = new T();
            }
            return instance_;
        }
    }

    //////////////////////////////////////////////////
    //	コンストラクタ定義.
    //////////////////////////////////////////////////

    protected Singleton()
    {
    }
}
