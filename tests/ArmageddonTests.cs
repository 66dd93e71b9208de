// Armageddon from a new castle: the Dragon it needs comes from the map that holds only the Dragon.
using Xunit;

public class ArmageddonTests
{
	[Fact]
	public void DragonFromItsMapStartsArmageddonWithShakeStateRankAndEnd()
	{
		using PlayerRun.Server server = new PlayerRun.Server(tickSeconds: 1);	// armageddon lasts 12 ticks
		string log = server.Player("live-Arma2", PlayerRun.Login("Arma2")
			+ "tap ExploreBtn\nwait 1\ntap childBtn4\nshow\ntap nextBtn\nwait 2\ntap herobtn0\nwait 0.5\ntap CompleteBtn\nwait 1\nshow\ntap OK\n"
			+ "tap BattleBtn\nwait 1\ntap battleWith\nwait 0.5\ntap okBtn\nwait 0.5\nshow\nwait 1.5\nshow\n"
			+ "tap battleWith\nwait 1\nshow\ntap btn_rank0\nwait 1\nshow\nwait 9\nshow\ntap MsgPopup/btn\nshow",
			"--prefs " + PlayerRun.Prefs());
		Assert.DoesNotContain("Exception:", log);
		Assert.Contains("Textarea ta = \"Dragon\"", PlayerRun.Show(log, 1));
		Assert.Matches("Label captured \"Dragon \\(\\d+\\)\"", PlayerRun.Show(log, 2));
		Assert.Contains("send SM_STARTARMAGEDDON result 0", server.Log);
		// The shake: only the screenshot shows while the iGUI root is inactive, then the root is back.
		string shaking = PlayerRun.Show(log, 3);
		Assert.Contains("Texture ScreenShotTex", shaking);
		Assert.DoesNotContain("Root iGUI Root", shaking);
		string after = PlayerRun.Show(log, 4);
		Assert.Matches("Button battleWith \"Armageddon \\d+s\"", after);
		Assert.Contains("Textarea ScheduleNotifyText = \"Armageddon was started\"", after);
		string state = PlayerRun.Show(log, 5);
		Assert.Contains("SendData:CM_ARMAGEDDONSTATE", log);
		Assert.Contains("Container ArmageddonState", state);
		Assert.Contains("Label myScore \"0 Pts.\"", state);
		string rank = PlayerRun.Show(log, 6);
		Assert.Contains("send SM_GETARMARANK result 0", server.Log);
		Assert.Contains("Container Armageddon Rank", rank);
		Assert.Contains("Label uitable0_rank \"1\"", rank);
		Assert.Contains("Armageddon is over. Water won.", PlayerRun.Show(log, 7));	// eleBtn1 is Water: the starter's nation wins
		Assert.Contains("Medal awarded", PlayerRun.Show(log, 8));
	}
}
