/*
 * xUnit tests that build small Unity scenes in code, drive them frame by frame or by simulated
 * time through EngineLoop, and assert what the menu, page, loading, localization, tooltip, input,
 * HUD and animation components do. Static helpers place components on inactive objects and switch
 * them on afterwards, so each component wakes with its fields already set. A list of commands is
 * run by adding an RTTrigger after them. Levels are registered as builder callbacks and loaded by
 * name, after which the scene's objects are found again by name or type. Several tests change
 * static state such as the localization language, the Steam language or the UI camera's event
 * handler, and some of them set it back at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// A designer's script on a popup list's event receiver: it notes each selection sent.
/// </summary>
public class SelectionReceiver : MonoBehaviour
{
	/// <summary>
	/// Holds each selection in the order it arrived; the popup list test checks its contents and
	/// its count to tell whether an event was sent.
	/// </summary>
	public List<string> selections = new List<string>();

	/// <summary>
	/// Nothing in this code calls it directly; the test expects it to be reached when a
	/// SetSelectionCommand with activateEvent set changes the list, because the selection then
	/// shows up in this list.
	/// </summary>
	void OnSelectionChange(string item)
	{
		selections.Add(item);
	}
}

/// <summary>
/// Menus and UI. Many command lists end with a LockCursorCommand: the cursor lock shows that the
/// list got past the commands before it.
/// </summary>
public class MenuTests : SceneTest
{
	/// <summary>
	/// Pointer position the UI tests treat as over the UI object that UIObject puts on the camera's
	/// axis, so a ray from the UI camera here hits its collider.
	/// </summary>
	static readonly Vector3 middle = new Vector3(640, 360, 0);
	/// <summary>
	/// Pointer position near the screen edge, where that ray misses the collider, so the tests use
	/// it to leave or miss the UI object.
	/// </summary>
	static readonly Vector3 corner = new Vector3(10, 10, 0);

	/// <summary>
	/// A component whose fields are set before it wakes, as a scene file sets them.
	/// </summary>
	static T Place<T>(string name, GameObject parent, Action<T> setup) where T : Component
	{
		// The object is switched off before the component is added, so the component's wake-up
		// code waits until setup has filled its fields and the object is switched on again below.
		var go = Place(name, parent);
		go.active = false;
		var component = go.AddComponent<T>();
		setup(component);
		go.active = true;
		return component;
	}

	/// <summary>
	/// Gives the object its trigger (after its commands, as a scene loads them) and runs it.
	/// </summary>
	static RTTrigger Run(GameObject button)
	{
		// Added last, so the trigger starts out with the command components already on the object.
		// The trigger is returned so a test can run the same list again with Execute or ask
		// whether it is still executing.
		var trigger = button.AddComponent<RTTrigger>();
		trigger.Execute();
		return trigger;
	}

	/// <summary>
	/// A page manager with its pages below it; only the first page shows.
	/// </summary>
	static PageManager Menu(params string[] names)
	{
		// The root stays inactive while the pages are added, so the PageManager wakes with its
		// full page list.
		var root = Place("Menu");
		root.active = false;
		var manager = root.AddComponent<PageManager>();
		foreach (var name in names)
			manager.pages.Add(Place<Page>(name, root));
		// Every page after the first is switched off. Example: Menu("Main", "Options", "Credits")
		// gives Shown = { true, false, false }.
		foreach (var page in manager.pages.Skip(1))
			page.gameObject.active = false;
		root.active = true;
		return manager;
	}

	/// <summary>
	/// One entry per page in list order, read from activeSelf, so the tests can compare the result
	/// with a plain bool array.
	/// </summary>
	static bool[] Shown(PageManager manager)
	{
		return manager.pages.Select(p => p.gameObject.activeSelf).ToArray();
	}

	/// <summary>
	/// After a level load, earlier references point at the old scene, so the tests look the page
	/// manager up again with this.
	/// </summary>
	static PageManager SceneMenu()
	{
		return (PageManager)UnityEngine.Object.FindObjectOfType(typeof(PageManager));
	}

	/// <summary>
	/// A camera at the origin looking along z with NGUI's event camera, and a UI object with a
	/// collider 5 in front of it, in the middle of the screen.
	/// </summary>
	static GameObject UIObject(string name, out UICamera uiCamera)
	{
		// The camera is left in its default place and direction, and the object's BoxCollider
		// keeps its default size. A ray through middle hits it and a ray through corner misses it.
		uiCamera = Place<Camera>("UICamera").gameObject.AddComponent<UICamera>();
		var go = Place(name);
		go.transform.position = new Vector3(0, 0, 5);
		go.AddComponent<BoxCollider>();
		return go;
	}

	[Fact]
	public void PageCommandsShowTheNextPageAndAPageByName()
	{
		var menu = Menu("Main", "Options", "Credits");
		var next = Place("NextButton", menu.pages[0].gameObject);
		// The next button sits inside the first page, and ChangePageCommand is left to its default
		// navigation.
		Place<ChangePageCommand>("0_Next", next).sceneName = "";
		// This button sits under the menu root, not under a page, so it stays active whichever
		// page shows.
		var toCredits = Place("CreditsButton", menu.gameObject);
		Place<GotoPageCommand>("0_Credits", toCredits, c => { c.sceneName = ""; c.pageName = "Credits"; });
		// One frame lets the placed objects start before any trigger runs.
		EngineLoop.RunFrame();

		Run(next);
		// The page switch shows after one frame. The name of the page shown is then stored under
		// LastPage.
		EngineLoop.RunFrame();
		Assert.Equal(new[] { false, true, false }, Shown(menu));
		Assert.Equal("Options", PlayerPrefs.GetString("LastPage"));

		Run(toCredits);
		EngineLoop.RunFrame();
		Assert.Equal(new[] { false, false, true }, Shown(menu));
		// GotoPage picks its target by page name, and ActivePage follows it.
		Assert.Same(menu.pages[2], menu.ActivePage);
	}

	[Fact]
	public void ChangePageWaitsForCommandsRunningElsewhereThenSavesAndLeavesAtTheEnd()
	{
		// An empty level, so the Next step at the end has somewhere to load.
		EngineLoop.RegisterLevel("PagesEnd", () => { });
		var menu = Menu("Main", "Options");
		// A flag that exists in the scene, so the test can check that leaving writes its value to
		// PlayerPrefs.
		var volume = Place<FloatGameFlag>("Volume");
		var loader = Place("Loader");
		// The waiting command lives on another object, so the page change has to wait for a
		// command it does not own.
		var wait = Place<WaitForLoadedCommand>("0_Wait", loader);
		var button = Place("LastButton", menu.gameObject);
		var change = Place<ChangePageCommand>("0_Last", button, c => { c.navigateTo = ChangePageCommand.Navigation.Last; c.sceneName = ""; });
		EngineLoop.RunFrame();

		Run(loader);
		// The loader's trigger runs first, so its wait command is already executing when the page
		// change starts.
		var trigger = Run(button);
		// Three frames later the page has not changed, and the waiting command has been marked as
		// cancelling. The change holds until wait.Done() is called.
		EngineLoop.RunFrames(3);
		Assert.Equal(new[] { true, false }, Shown(menu));
		Assert.True(wait.cancelling);
		wait.Done();
		// Two frames after Done, the change to the last page has gone through.
		EngineLoop.RunFrames(2);
		Assert.Equal(new[] { false, true }, Shown(menu));

		// Without a scene, Previous from the first page stays; with one, Next from the last page
		// saves the flags and leaves.
		menu.ActivePage = menu.pages[0];
		// The same command and trigger are reused. Only the navigation and scene fields change
		// between runs.
		change.navigateTo = ChangePageCommand.Navigation.Previous;
		trigger.Execute();
		EngineLoop.RunFrame();
		Assert.Equal(new[] { true, false }, Shown(menu));
		// Set before leaving, so the saved float must be 0.7 and not a default.
		volume.value = 0.7f;
		menu.ActivePage = menu.pages[1];
		change.navigateTo = ChangePageCommand.Navigation.Next;
		change.sceneName = "PagesEnd";
		trigger.Execute();
		// Two frames for the level change. The flag is then found in PlayerPrefs under "_Float_"
		// plus its full name.
		EngineLoop.RunFrames(2);
		Assert.Equal("PagesEnd", Application.loadedLevelName);
		Assert.Equal(0.7f, PlayerPrefs.GetFloat("_Float_" + volume.FullName()));
	}

	[Fact]
	public void GotoPageOpensItsPageInTheSceneItLoadsAndLoadLevelAndPageReturns()
	{
		// Each builder runs when its level loads, so the menu and button exist only in that
		// level's scene.
		EngineLoop.RegisterLevel("PagesMenu", () =>
		{
			// Play sits on the second page, Missions. That is the page LoadLevelAndPage should
			// come back to.
			var play = Place("Play", Menu("Main", "Missions").pages[1].gameObject);
			Place<GotoPageCommand>("0_Play", play, c => { c.sceneName = "PagesHarbour"; c.pageName = "Pause"; });
			// With UIButtonCommand on it, an OnClick message runs the object's commands, so no
			// trigger is added here.
			play.AddComponent<UIButtonCommand>();
		});
		EngineLoop.RegisterLevel("PagesHarbour", () =>
		{
			var back = Place("Back", Menu("Map", "Pause").pages[1].gameObject);
			Place<LoadLevelAndPageCommand>("0_Back", back, c => c.returnToLevelAndPage = true);
			back.AddComponent<UIButtonCommand>();
		});
		Application.LoadLevel("PagesMenu");
		EngineLoop.RunFrames(2);
		// Opens Missions by hand, so the return trip can be checked against it.
		SceneMenu().ActivePage = SceneMenu().pages[1];

		GameObject.Find("Play").SendMessage("OnClick");
		// Three frames cover the click, the level load and the page opening in the new level.
		EngineLoop.RunFrames(3);
		Assert.Equal("PagesHarbour", Application.loadedLevelName);
		Assert.Equal(new[] { false, true }, Shown(SceneMenu()));
		// No FirstPageToLoad key is left in PlayerPrefs after the page opened.
		Assert.False(PlayerPrefs.HasKey("FirstPageToLoad"));

		GameObject.Find("Back").SendMessage("OnClick");
		EngineLoop.RunFrames(3);
		Assert.Equal("PagesMenu", Application.loadedLevelName);
		// Back returns both to the earlier level and to the page that was active when Play was
		// clicked.
		Assert.Equal("Missions", SceneMenu().ActivePage.name);
	}

	[Fact]
	public void PageListCommandsRunFromAButtonUnlessItIsLocked()
	{
		var menu = Menu("Main", "Options");
		var extra = Place<Page>("Extra");
		var edit = Place("Edit");
		// The commands run in name order: 0_Add, then 1_Remove, then 2_Show. The removed page is
		// the first one, Main.
		Place<AddPageCommand>("0_Add", edit, c => { c.manager = menu; c.page = extra; });
		Place<RemovePageCommand>("1_Remove", edit, c => { c.manager = menu; c.page = menu.pages[0]; });
		Place<ActivatePageCommand>("2_Show", edit, c => { c.pageManager = menu; c.page = extra; });
		var button = edit.AddComponent<UIButtonCommand>();

		// While the UIButtonCommand is disabled, a click runs nothing, so the count stays at the
		// two pages from Menu.
		button.enabled = false;
		edit.SendMessage("OnClick");
		Assert.Equal(2, menu.pages.Count);

		button.enabled = true;
		edit.SendMessage("OnClick");
		// After the add and the remove, Extra follows Options. Only Extra shows once ActivatePage
		// has run.
		Assert.Equal(new[] { "Options", "Extra" }, menu.pages.Select(p => p.name));
		Assert.Equal(new[] { false, true }, Shown(menu));
	}

	[Fact]
	public void LoadSceneShowsTheLoadingScreenAndLoadsBehindIt()
	{
		LoadingScreen nextScreen = null;
		PageManager nextMenu = null;
		EngineLoop.RegisterLevel("LoadingHarbour", () =>
		{
			// The next level brings its own loading screen and a command that hides it. The first
			// level's screen does not reach it.
			nextScreen = Place<LoadingScreen>("LoadingScreen");
			Place<DisableLoadingsScreenCommand>("0_Hide", Place("Ready")).loadingScreen = nextScreen;
			nextMenu = Menu("Map", "Pause");
			Place<ChangePageCommand>("0_Next", Place("Next", nextMenu.pages[0].gameObject)).sceneName = "";
		});
		var loading = Place<IsLevelLoadingBool>("IsLevelLoading");
		var screen = Place<LoadingScreen>("LoadingScreen");
		// Hidden at the start, so the test can see that the load command shows it.
		screen.EnableLoadingScreen(false);
		var music = Place<AudioSource>("LoadingMusic");
		// A clip of 60 seconds, so the music does not run out during the frames the test waits.
		music.clip = new AudioClip { length = 60 };
		// Kept across the level load, unlike the loading screen.
		music.gameObject.AddComponent<SpecialDontDestroyObjectOnLoad>().DontDestroy();
		var anim = Place<LoadingAnimation>("LoadingAnimation");
		anim.animation = new[] { Place("Spinner", anim.gameObject) };
		anim.progressbar = Place<UIFilledSprite>("Progress", anim.gameObject);
		anim.animation[0].active = false;
		// The animation object is kept across the load too. Its spinner starts off.
		anim.DontDestroy();
		var load = Place("Load");
		Place<LoadSceneCommand>("0_Load", load, c => { c.scene = "LoadingHarbour"; c.loadingScreen = screen; });
		EngineLoop.RunFrame();

		Run(load);
		// After 10 frames the screen, the loading flag, the animation and the music are all on,
		// and the level has not changed yet.
		EngineLoop.RunFrames(10);
		Assert.True(screen.isActive());
		Assert.True(loading.Value);
		Assert.True(anim.isActive());
		Assert.True(music.isPlaying);
		Assert.Equal("", Application.loadedLevelName);

		// Fifteen more frames finish the load behind the screen.
		EngineLoop.RunFrames(15);
		Assert.Equal("LoadingHarbour", Application.loadedLevelName);
		// Unity's equality reports a destroyed object as null, so this checks that the old level's
		// loading screen went with its level.
		Assert.True(screen == null);
		Assert.True(nextScreen.isActive());
		// The new level's screen stays up until its own command hides it. Its menu then works as
		// usual.
		Run(GameObject.Find("Ready"));
		Assert.False(nextScreen.isActive());
		Run(GameObject.Find("Next"));
		EngineLoop.RunFrame();
		Assert.Equal(new[] { false, true }, Shown(nextMenu));
	}

	[Fact]
	public void AReloadWithoutLoadingScreenLoadsTheCurrentLevelAgain()
	{
		EngineLoop.RegisterLevel("ReloadHarbour", () =>
			Place<LoadSceneCommand>("0_Retry", Place("Retry"), c => { c.reload = true; c.dontNeedLoadingScreen = true; }));
		Application.LoadLevel("ReloadHarbour");
		EngineLoop.RunFrames(2);

		Run(GameObject.Find("Retry"));
		EngineLoop.RunFrame();
		Assert.Equal("ReloadHarbour", Application.loadedLevelName);
		// The builder ran again, so a Retry object exists in the reloaded level.
		Assert.NotNull(GameObject.Find("Retry"));
	}

	[Fact]
	public void TheLoaderReleasesTheCommandWaitingForItsBundles()
	{
		Place<AssetBundleManager>("Bundles");
		var harbour = new AssetBundle();
		AssetBundleManager.AddAssetBundle("Harbour", harbour);
		// A second bundle under the same name does not replace the first one, as the Assert.Same
		// below shows.
		AssetBundleManager.AddAssetBundle("Harbour", new AssetBundle());
		Assert.Same(harbour, AssetBundleManager.GetAssetBundle("Harbour"));
		Assert.False(AssetBundleManager.ContainsAssetBundle("Sea"));

		var loader = Place("Loader");
		// The static command slot holds the waiting command until the manager releases it.
		AssetBundleManager.command = Place<WaitForLoadedCommand>("0_Wait", loader);
		Place<LockCursorCommand>("1_Lock", loader).enable = true;
		var trigger = Run(loader);
		EngineLoop.RunFrames(3);
		// Three frames on, the list is still held at the wait and the lock has not run.
		Assert.True(trigger.IsExecuting());
		Assert.False(Screen.lockCursor);

		// Releasing the command lets the list go on. Two frames later the lock has run and the
		// trigger has finished.
		AssetBundleManager.GiveCommandFree();
		EngineLoop.RunFrames(2);
		Assert.True(Screen.lockCursor);
		Assert.False(trigger.IsExecuting());
		// DeleteBundles empties the manager, so the Harbour bundle is gone.
		AssetBundleManager.DeleteBundles();
		Assert.False(AssetBundleManager.ContainsAssetBundle("Harbour"));
	}

	[Fact]
	public void ALabelShowsItsKeyInEitherLanguage()
	{
		var localize = Place<UILabel>("Title").gameObject.AddComponent<UILocalize>();
		// The second localize slot is null, with an unused key. The German text appearing in the
		// label shows the first slot still got its key.
		Place<AdjustLocalize>("Adjust", null, c => { c.localize = new[] { localize, null }; c.keys = new[] { "Welcome", "Unused" }; });
		var english = Place<LocaCondition>("English");
		english.language = "EN";
		// With checkVoiceOver off, the condition compares the text language, not the voice-over
		// one.
		english.checkVoiceOver = false;
		EngineLoop.RunFrame();
		// Before any language is chosen, the label shows the German text for Welcome, and the
		// English condition fails.
		Assert.Equal("Willkommen an Bord", localize.GetComponent<UILabel>().text);
		Assert.False(english.CheckFulfilled());

		Localization.instance.currentLanguage = "EN";
		// The label changes as soon as the language is set, with no frame run in between.
		Assert.Equal("Welcome aboard", localize.GetComponent<UILabel>().text);
		Assert.True(english.CheckFulfilled());
	}

	[Fact]
	public void TheVoiceOverLanguageComesFromSteamOnceAndIsKept()
	{
		var german = Place<LocaCondition>("GermanVoices");
		german.language = "DE";
		Steamworks.SteamInterface.Apps.language = "german";
		// The first check reads the Steam language, maps german to DE and stores it under
		// LanguageVoiceOver.
		Assert.True(german.CheckFulfilled());
		Assert.Equal("DE", PlayerPrefs.GetString("LanguageVoiceOver"));

		Steamworks.SteamInterface.Apps.language = "french";
		// Once stored, the voice-over language no longer follows Steam, so a change to french does
		// not matter.
		Assert.True(german.CheckFulfilled());
		PlayerPrefs.DeleteKey("LanguageVoiceOver");
		// With the stored key deleted, the check reads Steam again. french does not give DE.
		Assert.False(german.CheckFulfilled());
		// The Steam language is static, so it is set back for the tests that follow.
		Steamworks.SteamInterface.Apps.language = "english";
	}

	[Fact]
	public void HoveringShowsTheLocalizedTooltipAndLeavingHidesIt()
	{
		UICamera uiCamera;
		UIObject("SailButton", out uiCamera).AddComponent<CallToolTip>().tip = "TipSail";
		var tooltip = Place<UITooltip>("Tooltip");
		tooltip.text = Place<UILabel>("Text", tooltip.gameObject);
		var pin = Place("Pin");
		// fixedPos is copied to the tooltip at once, and 1_Ignore keeps a mouse press from hiding
		// it.
		Place<FixedTooltipCommand>("0_Pin", pin, c => { c.toolTip = tooltip; c.fixedPos = true; });
		Place<IgnoreMouseClickTooltipCommand>("1_Ignore", pin, c => { c.cam = uiCamera; c.enable = true; });
		Run(pin);
		Assert.True(tooltip.fixedPosition);

		Input.SetMousePosition(middle);
		// Hovering for 1.1 s is enough for the tooltip to show the localized text of TipSail.
		EngineLoop.RunSeconds(1.1f);
		Assert.Equal("Segel setzen", tooltip.text.text);

		// Pressing does not hide it now; leaving the button does.
		Input.PressMouseButton(0);
		// The pressed button leaves the tooltip up because of the ignore command. Moving to corner
		// takes the pointer off the collider and hides it.
		EngineLoop.RunFrames(2);
		Assert.Equal("Segel setzen", tooltip.shownText);
		Input.ReleaseMouseButton(0);
		Input.SetMousePosition(corner);
		EngineLoop.RunFrames(2);
		Assert.Null(tooltip.shownText);
	}

	[Fact]
	public void TheTooltipHidesWhenItsOwnerIsSwitchedOffOrAKeyIsPressed()
	{
		UICamera uiCamera;
		// A key with no translation shows as the key itself, as the assertion below checks.
		UIObject("SailButton", out uiCamera).AddComponent<CallToolTip>().tip = "NoSuchKey";
		var tooltip = Place<UITooltip>("Tooltip");
		var owner = Place<DestroyTooltip>("Owner");
		owner.camera = uiCamera;
		Input.SetMousePosition(middle);
		EngineLoop.RunSeconds(1.1f);
		Assert.Equal("NoSuchKey", tooltip.shownText);
		// Switching the owner off hides the tooltip at once, with no frame run.
		owner.enabled = false;
		Assert.Null(tooltip.shownText);

		owner.enabled = true;
		// A small move that stays on the collider, so hovering starts again and the tooltip shows
		// again.
		Input.SetMousePosition(middle + Vector3.right);
		EngineLoop.RunSeconds(1.1f);
		Assert.Equal("NoSuchKey", tooltip.shownText);
		// Any key press, here Space, hides the tooltip within one frame.
		Input.PressKey(KeyCode.Space);
		EngineLoop.RunFrame();
		Assert.Null(tooltip.shownText);
	}

	[Fact]
	public void CommandsEditAPopupList()
	{
		var list = Place<UIPopupList>("Languages");
		// The list already holds Deutsch. After the options command it appears only once, so that
		// command replaces the items rather than adding to them.
		list.items.Add("Deutsch");
		list.eventReceiver = Place("Options");
		var receiver = list.eventReceiver.AddComponent<SelectionReceiver>();
		var edit = Place("Edit");
		Place<ChangePopListOptionsCommand>("0_Options", edit, c => { c.list = list; c.items = new List<string> { "Deutsch", "English", "Español" }; });
		Place<RemoveItemInPopListCommand>("1_Remove", edit, c => { c.list = list; c.item = "Español"; });
		var select = Place<SetSelectionCommand>("2_Select", edit, c => { c.list = list; c.selection = "English"; c.activateEvent = true; });
		Run(edit);
		// Español was removed after the options were set, which leaves two items in order.
		Assert.Equal(new[] { "Deutsch", "English" }, list.items);
		Assert.Equal("English", list.selection);
		Assert.Equal(new[] { "English" }, receiver.selections);

		// Without the event the selection changes silently.
		select.selection = "Deutsch";
		select.activateEvent = false;
		// DoExecute runs this one command without a trigger. With the event off, the receiver
		// still holds only the first selection.
		select.DoExecute(null);
		Assert.Equal("Deutsch", list.selection);
		Assert.Single(receiver.selections);
	}

	[Fact]
	public void CommandsSetSlidersScrollBarsSpritesButtonsAndTables()
	{
		var volume = Place<FloatGameFlag>("Volume");
		volume.value = 1.4f;
		var settings = Place<FloatGameFlag>("SettingsVolume");
		// The slider's flag is only a reference to Volume, so the slider gets its value from
		// Volume.
		settings.gameObject.AddComponent<FixedGameObjectRef>().obj = volume.gameObject;
		var slider = Place<UISlider>("VolumeSlider");
		var bar = Place<UIScrollBar>("Scroll");
		var sprite = Place<UISprite>("Flag");
		var button = Place<UIButton>("Play");
		button.gameObject.AddComponent<BoxCollider>();
		var caption = Place<UILabel>("Caption", button.gameObject);
		var table = Place<UITable>("Table");
		table.padding = new Vector2(0, 1);
		var prefabs = Place("Prefabs");
		// The prefab parent is inactive, so the row template itself never counts as a live row.
		prefabs.active = false;
		var row = Place("Row", prefabs);
		row.AddComponent<UILabel>();

		var edit = Place("Edit");
		Place<ChangeSliderCommand>("0_Slider", edit, c => { c.gameFlag = settings; c.slider = slider; });
		Place<ScrollBarCommand>("1_Scroll", edit, c => c.scrollBar = bar);
		Place<ChangeSpriteCommand>("2_Sprite", edit, c => { c.sprite = sprite; c.spriteName = "FlagEN"; });
		Place<InactivateButtonCommand>("3_Grey", edit, c => c.button = button);
		Place<AddItemToTableCommand>("4_Row", edit, c => { c.table = table; c.item = row; });
		// The whole list runs twice, so the table gets two rows built from the inactive prefab.
		Run(edit).Execute();

		// Volume holds 1.4, yet the slider shows 1.
		Assert.Equal(1f, slider.sliderValue);
		Assert.Equal(0.2f, bar.scrollValue, 4);
		Assert.Equal("FlagEN", sprite.spriteName);
		Assert.False(button.isEnabled);
		// Greying the button also gives its caption the button's disabledColor.
		Assert.Equal(button.disabledColor, caption.color);
		var rows = table.GetComponentsInChildren<UILabel>().Select(r => r.transform.localPosition.y);
		// The two rows sit one below the other, at the y values the test expects.
		Assert.Equal(new[] { -1.5f, -3.5f }, rows.OrderByDescending(y => y));
	}

	[Fact]
	public void ACancelledFadeOfAReferencedPanelSetsItsWidgetsToTheTargetColour()
	{
		var panel = Place("Panel");
		var icon = Place<UISprite>("Icon", panel);
		var shownPanel = Place("ShownPanel");
		// The fade targets ShownPanel, which only refers to Panel. With changeChildren set, the
		// sprite under Panel is faded through that reference.
		shownPanel.AddComponent<FixedGameObjectRef>().obj = panel;
		var hide = Place("Hide");
		var fade = Place<ChangeColorCommand>("0_Fade", hide, c => { c.gameObj = shownPanel; c.changeChildren = true; c.sourceColor = Color.white; c.targetColor = Color.black; c.timeToChange = 2; });
		Run(hide);
		EngineLoop.RunSeconds(0.5f);
		// Cancelling at 0.5 s of a 2 s fade jumps straight to the target colour, with no frame
		// run.
		fade.DoCancel();
		Assert.Equal(Color.black, icon.color);
	}

	[Fact]
	public void TheUICameraCanBeSwitchedOffAndTellsWhatIsUnderThePointer()
	{
		UICamera uiCamera;
		var button = UIObject("MapButton", out uiCamera);
		var notOnButton = Place<UnderUICamCondition>("NotOnButton");
		notOnButton.cam = uiCamera;
		notOnButton.notOnThese = new[] { button };
		Input.SetMousePosition(middle);
		EngineLoop.RunFrame();
		// Over the listed object the condition fails; at corner it holds.
		Assert.False(notOnButton.CheckFulfilled());
		Input.SetMousePosition(corner);
		EngineLoop.RunFrame();
		Assert.True(notOnButton.CheckFulfilled());

		var cutscene = Place("Cutscene");
		// Only cam is set, so the command runs with its other fields at their defaults. That
		// leaves the UI camera off.
		Place<EnableUICameraCommand>("0_Off", cutscene, c => c.cam = uiCamera);
		Run(cutscene);
		Input.SetMousePosition(middle);
		EngineLoop.RunFrame();
		// With the UI camera off, the pointer over the button no longer counts, so the condition
		// holds.
		Assert.True(notOnButton.CheckFulfilled());
	}

	[Fact]
	public void AButtonMirrorsItsBoolControlAndRunsItsCommandsWhenPressed()
	{
		var sailsUp = Place<BoolControl>("SailsUp");
		var button = Place("SailButton");
		// Inactive while the lock command and the controller are added, so the controller wakes
		// with its commands in place.
		button.active = false;
		Place<LockCursorCommand>("0_Lock", button).enable = true;
		button.AddComponent<ButtonController>().control = sailsUp;
		button.active = true;
		var press = Place("Press");
		Place<SetOnPressCommand>("0_Press", press, c => { c.button = button; c.pressed = true; });
		Run(press);
		// Pressing the button through the command sets the control true and runs the button's
		// commands, so the cursor locks.
		Assert.True(sailsUp.Value);
		Assert.True(Screen.lockCursor);

		// Setting the control presses the button too; a release runs nothing.
		Screen.lockCursor = false;
		var lower = Place("Lower");
		Place<SetBoolControlCommand>("0_Set", lower, c => c.boolControl = sailsUp);
		Run(lower);
		// The set command with its default value lowers the control. As a release, it runs
		// nothing.
		Assert.False(Screen.lockCursor);
		// Setting the control from outside presses the button, which runs its commands again.
		sailsUp.Value = true;
		Assert.True(Screen.lockCursor);

		// Inverted, an outside change stays and runs the commands when it sets the control.
		Screen.lockCursor = false;
		var anchorDown = Place<BoolControl>("AnchorDown");
		var anchor = Place("AnchorButton");
		anchor.active = false;
		Place<LockCursorCommand>("0_Lock", anchor).enable = true;
		var inverted = anchor.AddComponent<ButtonController>();
		inverted.control = anchorDown;
		inverted.invert = true;
		anchor.active = true;
		// With invert set, the outside value stays true and the button's commands still run.
		anchorDown.Value = true;
		Assert.True(anchorDown.Value);
		Assert.True(Screen.lockCursor);

		// An NGUI event sent by command reaches a button's commands.
		var map = Place("MapButton");
		// This lock command keeps its default enable value. The cursor ends up unlocked after the
		// click, which shows the list ran.
		Place<LockCursorCommand>("0_Unlock", map);
		map.AddComponent<UIButtonCommand>();
		var click = Place("Click");
		// The command sends NGUI's OnClick event to the map button, and its UIButtonCommand
		// answers it.
		Place<TriggerNGUIButtonCommand>("0_Click", click, c => { c.target = map; c.trigger = AnimationOrTween.Trigger.OnClick; });
		Run(click);
		Assert.False(Screen.lockCursor);
	}

	[Fact]
	public void HudElementsFollowTheirTargetsOnScreen()
	{
		var cam3d = Place<Camera>("Camera3D");
		var cam2d = Place<Camera>("Camera2D");
		cam2d.transform.position = new Vector3(100, 0, -10);
		var buoy = Place("Buoy");
		// The buoy is 10 in front of cam3d, on its axis.
		buoy.transform.position = new Vector3(0, 0, 10);
		var marker = Place<WorldToScreenBehaviour>("BuoyMarker", null, c => { c.target = buoy; c.camera3d = cam3d; c.camera2d = cam2d; });
		// far is placed at z 20, beyond this clipDistance of 15.
		var far = Place<ScaleToPixelSizeBehaviour>("FarMarker", null, c => { c.camera3d = cam3d; c.clipDistance = 15; });
		far.transform.position = new Vector3(0, 0, 20);
		far.panel = far.gameObject.AddComponent<UIPanel>();
		var compass = Place<UISprite>("CompassWidget");
		// The compass widget is 10 in front of cam2d, on its axis.
		compass.transform.position = new Vector3(100, 0, 0);
		var needle = Place<Hud3dBehaviour>("Needle", null, c => { c.camera2d = cam2d; c.camera3d = cam3d; c.screenPositionTarget = compass.transform; c.depth = 2; });
		EngineLoop.RunFrame();

		// The buoy is on cam3d's axis, so the marker is placed on cam2d's axis: x 100 like cam2d,
		// with z 0.
		Assert.True((marker.transform.position - new Vector3(100, 0, 0)).magnitude < 1e-3f);
		// The expected scale is the distance 20 times tan 30°, and 30° is half of Unity's default
		// 60° field of view.
		Assert.Equal(20 * Mathf.Tan(30 * Mathf.Deg2Rad), far.transform.localScale.x, 3);
		// At distance 20, past the clip distance of 15, the panel is switched off.
		Assert.False(far.panel.enabled);
		// The compass is in the centre of cam2d's view, so the needle goes to cam3d's centre ray
		// at depth 2, which is (0, 0, 2).
		Assert.True((needle.transform.position - new Vector3(0, 0, 2)).magnitude < 1e-3f);
	}

	/// <summary>
	/// The log book with its table, and the entry prefab its rows are made from: a task text and a
	/// status text, each localized, and two backgrounds. And an object for its commands.
	/// </summary>
	static LogManager LogBook()
	{
		var book = Place<LogManager>("LogBook");
		book.table = Place<UITable>("Table", book.gameObject);
		book.success = Color.green;
		var prefabs = Place("Prefabs");
		// The entry template stays inactive, so only copies made by the book appear in the table.
		prefabs.active = false;
		var entry = Place<LogEntry>("Entry", prefabs);
		entry.logText = Place<UILabel>("Text", entry.gameObject);
		entry.logTextLoca = entry.logText.gameObject.AddComponent<UILocalize>();
		entry.logStatus = Place<UILabel>("Status", entry.gameObject);
		entry.logStatusLoca = entry.logStatus.gameObject.AddComponent<UILocalize>();
		// The status text starts out with the LogOpen key.
		entry.logStatusLoca.key = "LogOpen";
		entry.logBackground = Place<UISprite>("Background", entry.gameObject);
		entry.logBackgroundStatus = Place<UISprite>("StatusBackground", entry.gameObject);
		book.logEntryPrefab = entry.gameObject;
		return book;
	}

	static SetLogEntryCommand LogCommand(GameObject trigger, string name, SetLogEntryCommand.LogType type, LogManager book)
	{
		// Every log command made here works on the FindBuoy key. Only its type and the book vary.
		return Place<SetLogEntryCommand>(name, trigger, c => { c.logType = type; c.logBook = book; c.key = "FindBuoy"; });
	}

	[Fact]
	public void TheLogBookMarksAnEntrySolved()
	{
		var book = LogBook();
		var task = Place("Task");
		LogCommand(task, "0_Open", SetLogEntryCommand.LogType.Open, book);
		LogCommand(task, "1_Solved", SetLogEntryCommand.LogType.Success, book);
		// One frame lets the log book start before its commands run.
		EngineLoop.RunFrame();
		Run(task);
		EngineLoop.RunFrame();

		var entry = book.table.GetComponentInChildren<LogEntry>();
		Assert.Equal("Finde die Boje", entry.logText.text);
		Assert.Equal("Erledigt", entry.logStatus.text);
		// The status background takes the book's success colour, green, with alpha 0.5, and the
		// task text is dimmed to alpha 0.5.
		Assert.Equal(new Color(0, 1, 0, 0.5f), entry.logBackgroundStatus.color);
		Assert.Equal(0.5f, entry.logText.alpha);
		// The entry is named from its key, FindBuoy, as the assertion shows.
		Assert.Equal("98LogFindBuoy", entry.name);
	}

	[Fact]
	public void TheLogBookKeepsOneEntryPerKeyReopensAndClears()
	{
		var book = LogBook();
		var step = LogCommand(Place("Log"), "0_Step", SetLogEntryCommand.LogType.Success, book);
		EngineLoop.RunFrame();
		step.DoExecute(null);
		// Marking a key solved before it was opened adds no entry.
		Assert.Empty(book.table.GetComponentsInChildren<LogEntry>());

		// Two Opens, two Fails and a Reopen on the same key still leave a single entry, back at
		// Offen with full alpha.
		foreach (var type in new[] { SetLogEntryCommand.LogType.Open, SetLogEntryCommand.LogType.Open, SetLogEntryCommand.LogType.Fail, SetLogEntryCommand.LogType.Fail, SetLogEntryCommand.LogType.Reopen })
		{
			step.logType = type;
			step.DoExecute(null);
		}
		var entry = Assert.Single(book.table.GetComponentsInChildren<LogEntry>());
		Assert.Equal("Offen", entry.logStatus.text);
		Assert.Equal(1f, entry.logText.alpha);

		step.logType = SetLogEntryCommand.LogType.ClearAll;
		step.DoExecute(null);
		// ClearAll removes the rows. The frame lets the removal take effect before the table is
		// checked.
		EngineLoop.RunFrame();
		Assert.Empty(book.table.GetComponentsInChildren<LogEntry>());
	}

	[Fact]
	public void ACharactersEyesBlinkWhileItsPersonalityIsOn()
	{
		var captain = Place<PersonalityCharacter>("Captain");
		var calm = Place<Personality>("Calm", captain.gameObject);
		captain.personality = calm;
		var eyes = Place<UISprite>("Eyes", captain.gameObject).gameObject.AddComponent<RTUISpriteAnimation>();
		eyes.frames = new[] { "EyesOpen", "EyesClosed" };
		calm.gameObject.AddComponent<EyesAnimationPersonalityTrait>().controlledAnimation = eyes;
		EngineLoop.RunFrame();
		// After one frame the character object has been switched off.
		Assert.False(captain.gameObject.active);

		// Shown, the eyes close for 0.1 to 0.2 s after open spells of 1 to 2 s.
		captain.gameObject.SetActiveRecursively(true);
		var runs = new List<int>();
		string last = null;
		// Counts runs of equal sprite names over 250 frames. A new run starts with 0 whenever the
		// name differs from the last one, and the first frame always starts one, since last begins
		// as null. Names that go closed 6 times, open 60 times and closed 7 times give runs { 6,
		// 60, 7 }.
		for (int i = 0; i < 250; i++)
		{
			EngineLoop.RunFrame();
			var shown = eyes.GetComponent<UISprite>().spriteName;
			if (i == 0)
				Assert.Equal("EyesClosed", shown);
			if (shown != last)
				runs.Add(0);
			runs[runs.Count - 1]++;
			last = shown;
		}
		// The first frame shows closed eyes, so the even runs are closed and the odd runs open.
		// The last closed run and the open runs after it are left out with Take, because the 250
		// frames can cut the final run short.
		var closed = runs.Where((r, i) => i % 2 == 0).ToList();
		Assert.InRange(closed.Count, 3, 5);
		// 5 to 10 frames and 50 to 100 frames are the spans of 0.1 to 0.2 s and 1 to 2 s named
		// above, counted in frames.
		Assert.All(closed.Take(closed.Count - 1), r => Assert.InRange(r, 5, 10));
		Assert.All(runs.Where((r, i) => i % 2 == 1).Take(closed.Count - 1), r => Assert.InRange(r, 50, 100));
	}

	/// <summary>
	/// Two empty State subclasses, needed as separate types for the generic ChangeState&lt;T&gt;.
	/// </summary>
	class AtHarbour : State { }
	class AtSea : State { }

	[Fact]
	public void ACharacterChangesToAStateThatIsSwitchedOff()
	{
		// StateManager is internal to the game's scripts, so the test reaches it by reflection.
		var type = typeof(State).Assembly.GetType("StateManager");
		var states = Place("States");
		// Inactive while the states and the manager are added, so startState is set before the
		// manager wakes.
		states.active = false;
		var harbour = Place<AtHarbour>("Harbour", states);
		var sea = Place<AtSea>("Sea", states);
		var manager = states.AddComponent(type);
		type.GetField("startState").SetValue(manager, harbour);
		states.active = true;
		EngineLoop.RunFrame();
		// After a frame only the start state is active.
		Assert.False(sea.gameObject.active);

		// Picks the generic ChangeState overload, binds it to AtSea and calls it with no
		// arguments. The switch happens at once, with no frame run.
		type.GetMethods().First(m => m.Name == "ChangeState" && m.IsGenericMethod).MakeGenericMethod(typeof(AtSea)).Invoke(manager, null);
		Assert.True(sea.gameObject.active);
		Assert.False(harbour.gameObject.active);
		Assert.Same(sea, type.GetProperty("CurrentState").GetValue(manager, null));
	}

	[Fact]
	public void KeysMapToActionsWithLanguageOverridesAndCombinations()
	{
		var keys = Place<KeyManager>("Keys");
		// key, keyCode and keyCode2 are parallel lists joined by index. Save pairs S with
		// LeftControl, and Sail_EN is the entry for Sail when the language is EN.
		keys.key.AddRange(new[] { "Sail", "Sail_EN", "Save" });
		keys.keyCode.AddRange(new[] { KeyCode.Space, KeyCode.S, KeyCode.S });
		keys.keyCode2.AddRange(new[] { KeyCode.None, KeyCode.None, KeyCode.LeftControl });
		Input.PressKey(KeyCode.Space);
		EngineLoop.RunFrame();
		Assert.True(KeyManager.KeyDown("Sail"));
		EngineLoop.RunFrame();
		// KeyDown holds only on the frame of the press, while Key stays true as long as the key is
		// held.
		Assert.False(KeyManager.KeyDown("Sail"));
		Assert.True(KeyManager.Key("Sail"));
		Input.ReleaseKey(KeyCode.Space);
		EngineLoop.RunFrame();
		Assert.True(KeyManager.KeyUp("Sail"));

		Localization.instance.currentLanguage = "EN";
		Input.PressKey(KeyCode.S);
		EngineLoop.RunFrame();
		// With the language set to EN, Sail follows Sail_EN, so S now triggers it.
		Assert.True(KeyManager.KeyDown("Sail"));
		Input.ReleaseKey(KeyCode.S);
		Input.PressKey(KeyCode.RightControl);
		EngineLoop.RunFrame();
		Input.PressKey(KeyCode.S);
		EngineLoop.RunFrame();
		// Right control with S still counts as Save, and that combination does not also count as
		// Sail.
		Assert.True(KeyManager.KeyDown("Save"));
		Assert.False(KeyManager.KeyDown("Sail"));
	}

	[Fact]
	public void TheCursorChangesOverUIAndIsHiddenAndLocked()
	{
		UICamera uiCamera;
		UIObject("MapButton", out uiCamera);
		var cursor = Place("Cursor");
		var arrow = Place("Arrow", cursor);
		var hand = Place("Hand", cursor);
		Place<ChangeMouseCursor>("Change", cursor, c => { c.normalCursor = new[] { arrow }; c.hoverCursor = new[] { hand }; });
		var hide = Place<DisableMouseCursor>("Hide");
		// Hover events go to the object holding ChangeMouseCursor. The handler is static, so it is
		// cleared at the end.
		UICamera.genericEventHandler = GameObject.Find("Change");
		Input.SetMousePosition(middle);
		EngineLoop.RunFrame();
		Assert.Equal(new[] { false, true }, new[] { arrow.active, hand.active });
		// Over the button the hand shows. While DisableMouseCursor is enabled, the system cursor
		// is hidden.
		Assert.False(Screen.showCursor);

		Input.SetMousePosition(corner);
		EngineLoop.RunFrame();
		Assert.Equal(new[] { true, false }, new[] { arrow.active, hand.active });
		hide.enabled = false;
		// Disabling DisableMouseCursor shows the system cursor again, with no frame run.
		Assert.True(Screen.showCursor);

		var lockCursor = Place("Lock");
		Place<LockCursorCommand>("0_Lock", lockCursor).enable = true;
		Run(lockCursor);
		Assert.True(Screen.lockCursor);
		UICamera.genericEventHandler = null;
	}

	[Fact]
	public void TheChosenResolutionIsStoredShownAndApplied()
	{
		var index = Place<IntGameFlag>("Resolution");
		// -1 does not stay: the first command writes the index of the current resolution into the
		// flag.
		index.value = -1;
		var label = Place<UILabel>("ResolutionLabel");
		var options = Place("Options");
		Place<SetResolutionGameFlagCommand>("0_Current", options).resolutionIndexGameFlag = index;
		Place<UpdateResolutionLabelCommand>("1_Show", options, c => { c.resolutionIndexGameFlag = index; c.textObject = label; });
		Run(options);
		Assert.Equal(3, index.value);
		Assert.Equal("1280 x 720", label.text);

		var notHighest = Place<MaxResolutionIndexCondition>("NotHighest");
		notHighest.resolutionIndexGameFlag = index;
		// The condition holds while the index is below the last resolution, and fails once it is
		// the last.
		Assert.True(notHighest.CheckFulfilled());
		index.value = Screen.resolutions.Length - 1;
		Assert.False(notHighest.CheckFulfilled());
		var apply = Place("Apply");
		Place<ChangeResolutionCommand>("0_Apply", apply).resolutionIndexGameFlag = index;
		Run(apply);
		// Applying the last index gives a width of 1920 in full screen.
		Assert.Equal(1920, Screen.width);
		Assert.True(Screen.fullScreen);
	}

	static void SpeedCommand(GameObject trigger, string name, SetTimeScaleCommand.SetModifier modifier, TimeScaleController controller, bool keepPaused = false)
	{
		// keepPaused defaults to false, so a Pause command built without it toggles the pause.
		Place<SetTimeScaleCommand>(name, trigger, c => { c.modifier = modifier; c.timeScaleController = controller; c.keepPaused = keepPaused; });
	}

	[Fact]
	public void SpeedCommandsChangeThePauseAndTheLabelOfTheGameSpeed()
	{
		var speed = Place<TimeScaleController>("Speed");
		speed.label = Place<UILabel>("SpeedLabel");
		var faster = Place("Faster");
		for (int i = 0; i < 3; i++)
			SpeedCommand(faster, i + "_Double", SetTimeScaleCommand.SetModifier.MulTime, speed);
		var pause = Place("Pause");
		SpeedCommand(pause, "0_Pause", SetTimeScaleCommand.SetModifier.Pause, speed, true);
		// Two pause commands with keepPaused both leave the game paused, so the second does not
		// undo the first.
		SpeedCommand(pause, "1_Pause", SetTimeScaleCommand.SetModifier.Pause, speed, true);
		var toggle = Place("Toggle");
		SpeedCommand(toggle, "0_Pause", SetTimeScaleCommand.SetModifier.Pause, speed);
		Run(faster);
		Assert.Equal(4f, Time.timeScale);
		Assert.Equal("4x", speed.label.text);

		Run(pause);
		Assert.True(speed.paused);
		Assert.Equal("0x", speed.label.text);
		float time = Time.time;
		EngineLoop.RunFrames(3);
		// While paused, Time.time does not move over three frames.
		Assert.Equal(time, Time.time);

		Run(toggle);
		// A Pause command without keepPaused ends the pause and brings back the earlier scale of
		// 4.
		Assert.Equal(4f, Time.timeScale);
		speed.label.text = "";
		Place<TimeScaleHelper>("Helper").controller = speed;
		// UpdateGUI writes the label again from the controller, after the test emptied it.
		GameObject.Find("Helper").GetComponent<TimeScaleHelper>().UpdateGUI();
		Assert.Equal("4x", speed.label.text);
		Place<ResetTimeScale>("Reset");
		// ResetTimeScale puts the scale back to 1 within one frame.
		EngineLoop.RunFrame();
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void ALabelShowsAFlagValueWithTheLanguagesSeparator()
	{
		var distance = Place<FloatGameFlag>("Distance");
		distance.value = 12.5f;
		var label = Place<UILabel>("DistanceLabel");
		var show = Place("Show");
		var text = Place<SetTextCommand>("0_Text", show, c => { c.text = "Float1"; c.textObject = label; c.floatGameFlag1 = distance; });
		// The separator comes from a localize key on the command's own object, so it follows the
		// language.
		text.gameObject.AddComponent<KGFUILocalize>().key = "Separator";
		var trigger = Run(show);
		// Float1 is replaced by the flag written with two decimals and the German comma. The same
		// trigger run again after EN is chosen gives a dot.
		Assert.Equal("12,50", label.text);
		Localization.instance.currentLanguage = "EN";
		trigger.Execute();
		Assert.Equal("12.50", label.text);
	}

	[Fact]
	public void ALabelFillsTwoFlagsInTheOrderOfItsText()
	{
		var aboard = Place<IntGameFlag>("Aboard");
		aboard.value = 3;
		var crates = Place<IntGameFlag>("Crates");
		crates.value = 5;
		var label = Place<UILabel>("CratesLabel");
		var show = Place("Show");
		// Int2 comes before Int1 in the text. Each placeholder is filled from its own flag
		// whatever order they appear in.
		Place<SetTextCommand>("0_Text", show, c => { c.text = "Of Int2 crates, Int1 are aboard"; c.textObject = label; c.intGameFlag1 = aboard; c.intGameFlag2 = crates; });
		Run(show);
		Assert.Equal("Of 5 crates, 3 are aboard", label.text);
	}

	[Fact]
	public void AHotspotFiresOnlyWhenPressAndReleaseHitIt()
	{
		var keys = Place<KeyManager>("Keys");
		// Key entries are parallel lists, so all three get one value each for Hotspot.
		keys.key.Add("Hotspot");
		keys.keyCode.Add(KeyCode.E);
		keys.keyCode2.Add(KeyCode.None);
		Place<Camera>("UI").gameObject.AddComponent<UICamera>();
		Place<Camera>("Eye").gameObject.AddComponent<HotspotCamera>();
		var opened = Place<IntGameFlag>("Opened");
		var chest = Place("Chest");
		chest.transform.position = new Vector3(0, 0, 5);
		chest.AddComponent<BoxCollider>();
		Place<SetIntGameFlagCommand>("0_Open", chest, c => { c.intGameFlag = opened; c.setMode = SetIntGameFlagCommand.SetMode.PlusOne; });
		chest.AddComponent<HotspotTrigger>();
		EngineLoop.RunFrame();

		Input.PressKey(KeyCode.E);
		EngineLoop.RunFrame();
		Input.ReleaseKey(KeyCode.E);
		EngineLoop.RunFrame();
		// A press and a release of E both aimed at the chest add one to the flag.
		Assert.Equal(1, opened.value);

		Input.PressKey(KeyCode.E);
		EngineLoop.RunFrame();
		// The chest moves off the camera's axis before the release, so the second press does not
		// count.
		chest.transform.position = new Vector3(10, 0, 5);
		Input.ReleaseKey(KeyCode.E);
		EngineLoop.RunFrame();
		Assert.Equal(1, opened.value);
	}

	[Fact]
	public void AHotspotSwitchedOffCannotBeHit()
	{
		var chest = Place<HotspotTrigger>("Chest");
		chest.transform.position = new Vector3(0, 0, 5);
		chest.gameObject.AddComponent<BoxCollider>();
		var lockChest = Place("LockChest");
		var off = Place<ActivateHotspotCommand>("0_Off", lockChest, c => { c.hot = chest; c.enable = false; });
		var ray = new Ray(Vector3.zero, Vector3.forward);
		// The ray from the origin along z hits only the chest collider.
		Assert.Single(Physics.RaycastAll(ray));
		Run(lockChest);
		// Switching the hotspot off takes it out of raycasts. Switching it on again puts it back.
		Assert.Empty(Physics.RaycastAll(ray));
		off.enable = true;
		off.DoExecute(null);
		Assert.Single(Physics.RaycastAll(ray));
	}

	/// <summary>
	/// A sprite animation of three frames at ten frames per second.
	/// </summary>
	static RTUISpriteAnimation Flag(RTUISpriteAnimation.Mode mode)
	{
		// At ten frames per second each frame lasts 0.1 s, so three frames take 0.3 s.
		var flag = Place<UISprite>("Flag").gameObject.AddComponent<RTUISpriteAnimation>();
		flag.frames = new[] { "Flag1", "Flag2", "Flag3" };
		flag.mode = mode;
		return flag;
	}

	[Fact]
	public void ASpriteAnimationPlaysOnceForwardAndBack()
	{
		var flag = Flag(RTUISpriteAnimation.Mode.Once);
		var sprite = flag.GetComponent<UISprite>();
		var wave = Place("Wave");
		// resetFramesOnStart starts the animation at Flag1. A Once animation holds its list until
		// it finishes, so the lock has not run yet.
		Place<PlayAnimCommand>("0_Play", wave, c => { c.spriteAnimation = flag; c.resetFramesOnStart = true; });
		Place<LockCursorCommand>("1_Lock", wave).enable = true;
		Run(wave);
		Assert.False(Screen.lockCursor);
		Assert.Equal("Flag1", sprite.spriteName);
		EngineLoop.RunSeconds(0.1f);
		// After 0.1 s the second frame shows. After 0.5 s more it has stopped at Flag3, finished,
		// and the list went on to lock.
		Assert.Equal("Flag2", sprite.spriteName);
		EngineLoop.RunSeconds(0.5f);
		Assert.Equal("Flag3", sprite.spriteName);
		Assert.True(flag.CheckFinished());
		Assert.True(Screen.lockCursor);

		var back = Place("Back");
		Place<SwitchReverseCommand>("0_Reverse", back).spriteAnimation = flag;
		Place<PlayAnimCommand>("1_Play", back).spriteAnimation = flag;
		// Reversing and then playing again runs back to Flag1 within 0.5 s.
		Run(back);
		EngineLoop.RunSeconds(0.5f);
		Assert.Equal("Flag1", sprite.spriteName);

		// Frames are clamped; in reverse the first frame is the last one.
		var set = Place("Set");
		// Frame 7 is past the three frames and ends on the last one, Flag3.
		Place<SetAnimFrameCommand>("0_Frame", set, c => { c.spriteAnimation = flag; c.frame = 7; });
		Run(set);
		Assert.Equal("Flag3", sprite.spriteName);
		flag.currentFrame = 1;
		var reset = Place("Reset");
		Place<ResetAnimFramesCommand>("0_Reset", reset).spriteAnimation = flag;
		// The animation is still reversed, so resetting it goes to its first frame in that
		// direction, which is Flag3.
		Run(reset);
		Assert.Equal("Flag3", sprite.spriteName);
	}

	[Fact]
	public void ALoopingAnimationLetsItsListGoOnUntilAnotherCommandStopsIt()
	{
		var flag = Flag(RTUISpriteAnimation.Mode.Loop);
		var sprite = flag.GetComponent<UISprite>();
		var wave = Place("Wave");
		Place<PlayAnimCommand>("0_Play", wave, c => { c.spriteAnimation = flag; });
		Place<LockCursorCommand>("1_Lock", wave).enable = true;
		Run(wave);
		// A looping animation lets the list go on at once, so the lock has already run.
		Assert.True(Screen.lockCursor);
		EngineLoop.RunSeconds(0.35f);
		// A cycle is 0.3 s, so at 0.35 s the animation is back on Flag1 and at 0.45 s it is on
		// Flag2.
		Assert.Equal("Flag1", sprite.spriteName);
		EngineLoop.RunSeconds(0.1f);
		Assert.Equal("Flag2", sprite.spriteName);

		var stop = Place("Stop");
		Place<PlayAnimCommand>("0_Stop", stop, c => { c.spriteAnimation = flag; c.stopAnim = true; });
		Run(stop);
		EngineLoop.RunSeconds(0.5f);
		// The stop command holds the frame that was showing, so 0.5 s later the sprite is still
		// Flag2.
		Assert.Equal("Flag2", sprite.spriteName);
	}

	[Fact]
	public void AnAnimationClipCommandWaitsForTheClipsEnd()
	{
		var anim = Place<Animation>("Door");
		anim.clip = new AnimationClip { name = "Open", length = 0.5f };
		var open = Place("Open");
		Place<PlayAnimClipCommand>("0_Play", open, c => { c.anim = anim; c.animationName = ""; });
		Place<LockCursorCommand>("1_Lock", open).enable = true;
		Run(open);
		EngineLoop.RunSeconds(0.4f);
		// At 0.4 s of a 0.5 s clip it is still playing and the list has not moved on. By 0.6 s it
		// has.
		Assert.True(anim.isPlaying);
		Assert.False(Screen.lockCursor);
		EngineLoop.RunSeconds(0.2f);
		Assert.True(Screen.lockCursor);
	}

	[Fact]
	public void ACustomResetHoldsTheClipOnItsFirstFrame()
	{
		var anim = Place<Animation>("Door");
		anim.clip = new AnimationClip { name = "Open", length = 1f };
		anim.Play();
		EngineLoop.RunSeconds(0.3f);
		var reset = Place("Reset");
		// The clip has run for 0.3 s of its 1 s before the reset.
		Place<PlayAnimClipCommand>("0_Reset", reset, c => { c.anim = anim; c.animationName = ""; c.playMode = PlayAnimClipCommand.PlayMode.CustomReset; });
		Run(reset);
		EngineLoop.RunSeconds(0.3f);
		Assert.False(anim.isPlaying);
		// CustomReset stops the clip and holds it at time 0.
		Assert.Equal(0f, anim["Open"].time);
	}

	[Fact]
	public void AnAchievementIsSetAndStoredInSteam()
	{
		var done = Place("Done");
		// The ID ends in a carriage return and a line feed. The check below looks for TutOrbit
		// without them.
		Place<AchievmentCommand>("0_Achievement", done).achievmentID = "TutOrbit\r\n";
		Run(done);
		Assert.Contains("TutOrbit", Steamworks.SteamInterface.Stats.storedAchievements);
	}
}
