using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// How the scene logic base starts a scene and keeps its live instance.
/// </summary>
public class SceneLogicBaseTests : TestWorld
{
	public class ProbeSceneLogic : AbstractSceneLogicScript<ProbeSceneLogic>, InterfaceSceneLogic
	{
		public List<string> calls = new List<string>();

		public override void EnableSceneElements() { calls.Add( "Enable" ); }

		public override void DisableSceneElements() { calls.Add( "Disable" ); }

		protected override void InitializeUIHandler_() { calls.Add( "InitializeUIHandler" ); }

		public override void QuitLogic() { calls.Add( "QuitLogic" ); }
	}

	[Fact]
	public void StartsElementsBeforeTheUIHandlerAndPollsQuitLogicEachFrame()
	{
		ProbeSceneLogic logic = new GameObject( "Logic" ).AddComponent<ProbeSceneLogic>();
		Engine.Step();
		Engine.Step();
		Assert.Equal( new[] { "Enable", "InitializeUIHandler", "QuitLogic", "QuitLogic" }, logic.calls );
		Assert.Same( logic.gameObject, logic.GetGameObject() );
	}

	[Fact]
	public void TheInstanceIsTheLiveObjectAndOutlivesALevelLoad()
	{
		Engine.RegisterLevel( "Next", () => new GameObject( "NextLevel" ) );
		ProbeSceneLogic first = new GameObject( "Logic" ).AddComponent<ProbeSceneLogic>();
		GameObject levelObject = new GameObject( "LevelObject" );
		Assert.Same( first, ProbeSceneLogic.instance );
		Application.LoadLevelAsync( "Next" );
		Engine.Step();
		Assert.True( null == levelObject );
		Assert.False( null == first );
		Object.Destroy( first.GetGameObject() );
		ProbeSceneLogic second = new GameObject( "Logic" ).AddComponent<ProbeSceneLogic>();
		Engine.Step();
		Assert.True( null == first );
		Assert.Same( second, ProbeSceneLogic.instance );
	}
}
