using UnityEngine;

/// <summary>
/// Root of one menu page. The PageManager shows a page by switching its object on and hides it by
/// switching it off; commands find pages by their object's name.
/// </summary>
public class Page : RTComponent
{
}
