// Stand-in for the VK Unity plugin's data types (plugin not available here): the game only names them in the events of
// its IVKPlatform, and nothing reads their members.
namespace UnityVKPluginNS
{
	public class VKAccessToken
	{
	}

	public class VKError
	{
	}

	public class VKResponse
	{
	}

	public class VKShareDialogResult
	{
	}
}
