/*
 * Keeps a loading screen alive across scene loads. DontDestroy makes it persistent and publishes
 * it as the static instance that Play and SetProgress use. Play records the target level and shows
 * the screen when the first animation object is hidden. Update treats loading as ongoing while a
 * load runs or another level is current. Once the target level is loaded, it fills the bar and,
 * when deactivate is set, destroys the object.
 */
using UnityEngine;

public class LoadingAnimation : MonoBehaviour
{
	public static LoadingAnimation instance;

	public GameObject[] animation;
	public UIPanel panel;
	public UIFilledSprite progressbar;
	public bool deactivate = true;

	private bool loadingInProgress;
	/// <summary>
	/// "Restart" is a special value that Update replaces with the name of the level being reloaded.
	/// </summary>
	private string loadingLevel = "Menu";

	public void DontDestroy()
	{
		DontDestroyOnLoad(transform.gameObject);
		instance = this;
	}

	public static void Play(string loadingLevel)
	{
		if(instance)
		{
			instance.loadingLevel = loadingLevel;

			if(!instance.animation[0].active)
			{
				Debug.Log("ACTIV");
				// Setting this flag stops Update from finishing before the load has begun, since
				// the current level may already match the target.
				instance.gameObject.SetActiveRecursively(true);
				instance.loadingInProgress = true;
			}

			if(instance.panel)
				instance.panel.Refresh();
		}
	}

	public void SetProgress(float amount)
	{
		progressbar.fillAmount = amount;

		if(instance.panel)
			instance.panel.Refresh();
	}

	public bool isActive()
	{
		return animation[0].active;
	}

	public void Deactivate()
	{
		if(progressbar.fillAmount != 0)
		{
			progressbar.fillAmount = 0;
			if(panel)
				panel.Refresh();
		}

		deactivate = true;

		foreach(GameObject anim in animation)
		{
			anim.active = false;
		}

		if(panel)
			panel.gameObject.SetActiveRecursively(false);
	}

	void Update ()
	{
		if(Application.isLoadingLevel || Application.loadedLevelName != loadingLevel)
		{
			if(Application.isLoadingLevel && loadingLevel == "Restart")
				loadingLevel = Application.loadedLevelName;

			loadingInProgress = false;
		}
		else if(!loadingInProgress)
		{
			if(animation[0].active)
				progressbar.fillAmount = 1;

			// deactivate starts true, so by default the object destroys itself once the target
			// level is reached.
			if(deactivate)
			{
				progressbar.fillAmount = 0;
				deactivate = false;
				Destroy(gameObject);
			}
		}
	}
}
