using System;
using UnityEngine;

/// <summary>
/// The menu part of the start: a page manager with a title page, a main page and an options page,
/// and a Next button beside them. A repeating timed trigger clicks the button every second of game
/// time: the menu goes from the title to the main page, then to the options page, and stays there.
/// </summary>
public static partial class Program
{
	static PageManager menu;

	static void BuildMenu(GameObject level)
	{
		var root = Place("Menu", level);
		root.active = false;
		menu = root.AddComponent<PageManager>();
		foreach (var name in new[] { "Title", "Main", "Options" })
			menu.pages.Add(Place(name, root).AddComponent<Page>());
		menu.pages[1].gameObject.active = false;
		menu.pages[2].gameObject.active = false;
		root.active = true;

		var next = Place("NextButton", root);
		Place("0_Next", next).AddComponent<ChangePageCommand>().sceneName = "";
		next.AddComponent<UIButtonCommand>();

		var timer = Place("ClickTimer", level);
		var click = Place("0_ClickNext", timer).AddComponent<TriggerNGUIButtonCommand>();
		click.target = next;
		click.trigger = AnimationOrTween.Trigger.OnClick;
		var clicks = timer.AddComponent<TriggerTime>();
		clicks.time = 1;
		clicks.repeat = true;
		clicks.StartTimer();
	}

	static void ReportMenu()
	{
		Console.WriteLine("  menu: page shown {0} (pages switched on: {1}), last page stored {2}",
			menu.ActivePage ? menu.ActivePage.name : "none",
			string.Join(", ", menu.pages.FindAll(p => p.gameObject.activeSelf).ConvertAll(p => p.name).ToArray()),
			PlayerPrefs.GetString("LastPage"));
	}
}
