/*
 * Command that loads a scene either at once or behind a loading screen; Execute sets up the
 * persistent loading music, animation and screen, and Act later starts an asynchronous load and
 * reports its progress.
 */
using UnityEngine;

public class LoadSceneCommand : Command
{			
	public string scene = "Default";
	public bool reload = false;
	/// <summary>
	/// loadingInitiated marks the waiting phase that Execute sets up, and loading marks the phase
	/// after LoadLevelAsync has started.
	/// </summary>
	private bool loadingInitiated = false;
	private bool loading = false;
	private int startFrame;
	
	public bool dontNeedLoadingScreen;
	
	public LoadingScreen loadingScreen;
	public SpecialDontDestroyObjectOnLoad special;
	
	public LoadingAnimation loadingAnimation;
	private AsyncOperation async = null;
	public GameObject loadingMusic;
	public GameObject loadingAnim;
	private SpecialDontDestroyObjectOnLoad music;
	private LoadingAnimation anim;
	
	public bool skipLoadingIfCancelled;

	public LoadSceneCommand() 
	{
	}

	protected override void Execute(Context context)
	{
		// When skipLoadingIfCancelled is set and the command is cancelling, it ends with
		// Finish(false) and loads nothing.
		if (skipLoadingIfCancelled && cancelling)
		{
			Finish(false);
			return;
		}

        Debug.Log("Executed Loading " + Time.time);

        // reload skips the streamability check because it loads the level that is already loaded
        // instead of scene.
        if (Application.CanStreamedLevelBeLoaded(scene) || reload)
        {
			if (dontNeedLoadingScreen)
			{
				// special and loadingAnimation get DontDestroy before the synchronous load, which
				// runs without any loading screen.
				if (special)
				{
					special.DontDestroy();
				}
				
				if (loadingAnimation)
				{
					loadingAnimation.DontDestroy();
				}
				Debug.Log("--------------------StartLOADING-----------------" + gameObject.name);
				Application.LoadLevel(reload ? Application.loadedLevelName : scene);
			}
			else
			{
                if (IsLevelLoadingBool.Instance)
				{
					IsLevelLoadingBool.SetIsLevelLoading(true);
				}
				
				// The music and animation singletons are reused when present, and otherwise their
				// prefabs are instantiated; either way Play receives the target scene name.
				if (SpecialDontDestroyObjectOnLoad.instance)
				{
					UnityEngine.Debug.Log("GOt an instance music");
					SpecialDontDestroyObjectOnLoad.Play(scene);
				}
				else
				{
					GameObject obj = Object.Instantiate(loadingMusic)  as GameObject;
					music = obj.GetComponent<SpecialDontDestroyObjectOnLoad>();
					music.DontDestroy();
					SpecialDontDestroyObjectOnLoad.Play(scene);
				}
				if (LoadingAnimation.instance)
				{					
					UnityEngine.Debug.Log("GOt an instance anim");
					LoadingAnimation.Play(scene);
				}
				else
				{
					GameObject obj = Object.Instantiate(loadingAnim)  as GameObject;
					anim = obj.GetComponent<LoadingAnimation>();
					anim.DontDestroy();
					LoadingAnimation.Play(scene);
				}
				loadingScreen.EnableLoadingScreen(true);

				loadingInitiated = true;
				startFrame = Time.frameCount;
			}
		}
        else
        {
            print("level cand be loaded");
            Finish(false);
        }
	}
	
	protected override void Act()
	{
		base.Act();
		if (loadingInitiated)
		{
			if (loadingScreen.isActive())
			{
				// The async load starts only once the loading screen is active, more than 20
				// frames have passed, the music is playing and the loading animation is active;
				// with startFrame 100, the earliest start is frame 121.
				if (Time.frameCount > startFrame + 20)
				{
					if(SpecialDontDestroyObjectOnLoad.instance)
					{
						if(SpecialDontDestroyObjectOnLoad.isPlaying())
						{
							if (LoadingAnimation.instance)
							{
								if (LoadingAnimation.instance.isActive())
								{
									// A full garbage collection runs just before the new scene
									// starts loading, and the memory still in use is printed.
									System.GC.Collect();
									print("LoadScene: Currently used Memory: "+System.GC.GetTotalMemory(true));
									loadingInitiated = false;
									loading = true;
									if (reload)
									{
										async = Application.LoadLevelAsync(Application.loadedLevelName);
									}
									else
									{
										async = Application.LoadLevelAsync(scene);
									}
								}
							}
						}
					}
				}
			}
		}
		
		if (loading)
		{
			if (async != null)
			{
				// During loading, each Act call passes async.progress to the loading animation.
				if (!async.isDone)
				{
					LoadingAnimation.instance.SetProgress(async.progress);
				}
				else
				{
					LoadingAnimation.instance.SetProgress(async.progress);
				}
			}
		}
	}
	
	public override void NameGameobject()
	{
		base.NameGameobject();
		
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "LoadScene" + scene + namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}
}
