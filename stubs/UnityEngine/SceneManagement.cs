// Stand-in for the Unity engine's UnityEngine.SceneManagement and UnityEngine.EventSystems namespaces:
// the project's files name them in `using` lines but call nothing in them; scenes are built by the
// scene stand-in (stubs/Scene) instead.
namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : Behaviour
	{
	}
}
