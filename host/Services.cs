// The host's part for the game's services: the components of the permanent view that they need (the engine is not
// available here). The audio container's clips are art: each channel holds a blank one-second clip per event tag. The
// debug menu is the IMGUI DebugMenuWindow over the items of the current scene (DebugMenuItemsFromCurrentScene), with the
// framework's sample category (DebugMenuTest), the only menu items in the tree.
using System;
using System.Linq;
using Audio;
using NorleTia;
using NorleTia.DebugMenu;
using NorleTia.DebugMenu.Test;
using UnityEngine;

public static partial class Program
{
	/// <summary>The game's sounds: on each channel, a blank clip for each event tag.</summary>
	static AudioContainer CreateAudioContainer()
	{
		var container = ScriptableObject.CreateInstance<AudioContainer>();
		var tags = ((EAudioEventTag[])Enum.GetValues(typeof(EAudioEventTag))).Where(tag => tag != EAudioEventTag.None);
		SetField(container, "_channels", ((EAudioChannel[])Enum.GetValues(typeof(EAudioChannel))).Select(channel => new AudioContainer.ChannelContent
		{
			channel = channel,
			sources = tags.Select(tag => new AudioContainer.Source { tag = tag, clip = AudioClip.Create(tag.ToString(), 44100, 1, 44100, false) }).ToArray(),
		}).ToArray());
		return container;
	}

	/// <summary>The debug menu over the current scene's items, and the sample category of items.</summary>
	static void CreateDebugMenu(GameObject permanentView)
	{
		var menuObject = Child(permanentView, "DebugMenu");
		menuObject.SetActive(false);
		menuObject.AddComponent<DebugMenuTest>();
		menuObject.AddComponent<DebugMenuWindow>().Provider = menuObject.AddComponent<DebugMenuItemsFromCurrentScene>();
		menuObject.SetActive(true);
	}
}
