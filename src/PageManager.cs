using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the menu pages of a scene and shows one of them at a time. At start it opens the page that
/// PlayerPrefs "FirstPageToLoad" names (stored by a GotoPageCommand of another scene before it
/// loaded this one; the key is used up); without one the pages stay as placed. Every page shown is
/// stored in "LastLevel" and "LastPage", from where LoadLevelAndPageCommand goes back to it.
/// </summary>
public class PageManager : RTComponent
{
	public List<Page> pages = new List<Page>();

	[System.NonSerialized]
	private Page activePage;

	/// <summary>
	/// Setting a page shows it and hides the other pages of the list.
	/// </summary>
	public Page ActivePage
	{
		get { return activePage; }
		set
		{
			EnsureInitialized();
			activePage = value;
			foreach (Page page in pages)
			{
				if (page)
					page.gameObject.active = page == value;
			}
			if (value)
			{
				value.gameObject.active = true;
				PlayerPrefs.SetString("LastLevel", Application.loadedLevelName);
				PlayerPrefs.SetString("LastPage", value.name);
			}
		}
	}

	protected override void Init()
	{
		base.Init();
		string firstPage = PlayerPrefs.GetString("FirstPageToLoad");
		PlayerPrefs.DeleteKey("FirstPageToLoad");
		foreach (Page page in pages)
		{
			if (firstPage != string.Empty && page && page.name == firstPage)
				ActivePage = page;
		}
	}
}
