// Stand-in for Unity's UIBehaviour (engine not available here): the base of the uGUI components.
namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
	}
}
