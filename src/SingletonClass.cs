/// <summary>
/// Creates one shared T the first time Instance is read and returns that same object afterwards.
/// </summary>
public class SingletonClass<T> where T : new()
{
    static T _instance;
    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new T();
            }
            return _instance;
        }
    }
}
