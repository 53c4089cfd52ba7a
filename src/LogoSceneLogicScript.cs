using UnityEngine;

/// <summary>
/// Shows the logo and switches to the Intro scene after a fixed delay.
/// </summary>
public class LogoSceneLogicScript : AbstractSceneLogicScript <LogoSceneLogicScript>, InterfaceSceneLogic 
{
	LogoSceneDataHandler cashedDataHandler_ = null;
	
	/// <summary>
	/// Looks up the singleton lazily and caches it. On failure it logs an error and returns null,
	/// so callers then fail on .type.
	/// </summary>
	private LogoSceneDataHandler dataHandler_
	{
		get
		{
            if (cashedDataHandler_ == null)
			{
				cashedDataHandler_ = Singleton<LogoSceneDataHandler>.instance;
			}
			
			if (cashedDataHandler_ == null)
			{
				Log.OutputError("LogoSceneLogicScript :: LogoSceneDataHandler : Can not found LogoSceneDataHandler Instance");
			}
			
			return cashedDataHandler_;
		}
	}

    protected override void Start()
    {
        // Parent - AbstractSceneLogicScript's Start call
        base.Start();
        // Invoke finds the method by its name string, so renaming InvokerOpenIntroScene_ silently
        // breaks the switch to Intro.
        base.Invoke("InvokerOpenIntroScene_", 3f);
    } // end Start

    /// <summary>
    /// Enables the scene elements.
    /// 씬에 있는 요소들 활성화
    /// </summary>
    public override void EnableSceneElements()
    {
        SingletonMonoBehaviour<NUIHandlerScript>.instance.EnableUI(dataHandler_.type);
    } // end EnableSceneElements

    /// <summary>
    /// Disables the scene elements.
    /// 씬에 있는 요소들 비활성화
    /// </summary>
    public override void DisableSceneElements()
    {
        SingletonMonoBehaviour<NUIHandlerScript>.instance.DisableUI(dataHandler_.type);
    } // end DisableSceneElements

    void InvokerOpenIntroScene_()
    {
        SingletonMonoBehaviour<SceneLoaderScript>.instance.StartLoad(AppReference.eSceneType.Intro, AbstractSceneLogicScript<LogoSceneLogicScript>.instance);
    }
}
