// The "UnitTest" scene: the game's own test harness, TestManager, whose OnGUI draws one button per
// case, with what the cases reach beside it: the offline PanzerClient (a selection asks NetWorkMode)
// and the popups it holds, and the "UI" pool that a confirmed deploy returns its button to.
using StandIn;
using static Scenes;

public static class TestScene
{
	public static void UnitTest()
	{
		Pools.Create("UI");
		MenuScenes.Popups();
		var client = Add<PanzerClient>("PanzerClient");
		client.ExitNetModeBtn = Hidden(Button("ExitNetModeBtn", client));
		Add<TestManager>("TestManager");
	}
}
