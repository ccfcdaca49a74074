/// <summary>
/// The shared coroutine host: HTTP requests, bundle downloads and countdowns that must outlive the
/// object that started them run on this behaviour.
/// </summary>
public class MiniMonoBehaviour : MJSingleton<MiniMonoBehaviour>
{
}
