/*
 * Runs the Loading scene by showing its UI set on enable and hiding it on disable. It uses the
 * Loading type from LoadingSceneDataHandler to pick that set. InitializeUIHandler_ is left empty,
 * so no UI events are connected here.
 */
using UnityEngine;

public class LoadingSceneLogicScript : AbstractSceneLogicScript <LoadingSceneLogicScript>, InterfaceSceneLogic 
{
	LoadingSceneDataHandler cashedDataHandler_ = null;
	
	private LoadingSceneDataHandler dataHandler_
	{
		get
		{
			if (cashedDataHandler_ == null)
			{
				cashedDataHandler_ = Singleton<LoadingSceneDataHandler>.instance;
			}
			
			if (cashedDataHandler_ == null)
			{
				Log.OutputError("LoadingSceneLogicScript :: LoadingSceneDataHandler : Can not found LoadingSceneDataHandler Instance");
			}
			
			return cashedDataHandler_;
		}
	}
	
	public override void EnableSceneElements ()
	{
		SingletonMonoBehaviour<NUIHandlerScript>.instance.EnableUI(dataHandler_.type);
	} // end EnableSceneElements
	
	public override void DisableSceneElements ()
	{
		SingletonMonoBehaviour<NUIHandlerScript>.instance.DisableUI(dataHandler_.type);
	} // end DisableSceneElements
	
	protected override void InitializeUIHandler_ ()
	{
	} // end InitializeUIHandler_
}
