/// <summary>
/// Lazily created plain singleton for the plan managers (PlansManager, LightManager, ...): the first
/// read of Instance creates the one object with its public parameterless constructor.
/// </summary>
public class ISingleton<T> where T : class, new()
{
    private static T instance;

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
