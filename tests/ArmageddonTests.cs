// Armageddon from a new castle: the Dragon it needs comes from the map that holds only the Dragon;
// the first runs to its end, an Earth castle online beside it stops the second.
using Xunit;

public class ArmageddonTests
{
	[Fact]
	public void DragonFromItsMapStartsArmageddonWithShakeStateRankAndEnd()
	{
		using PlayerRun.Server server = new PlayerRun.Server(tickSeconds: 1);	// armageddon lasts 12 ticks
		// An Earth castle online beside the lord: 10 crystals of nuke summon 120 more Stone Golems (1300
		// power, more than the lord's Dragons and Water Sprites). When the lord starts a second
		// armageddon, it defeats him and so stops it.
		using Live stop = new Live("Player", "--server 127.0.0.1 --port " + server.Lobby + " --live-id live-Stop --prefs " + PlayerRun.Prefs());
		stop.Write(PlayerRun.Login("Stop", 2) + "tap nukePurchaseBtn\nwait 1\ntype nfield 10\ntap OK\nwait 2\ntap btn\n"
			+ "tap ArmyBtn\nwait 2\ntap AvailableBtn\nwait 2\ntap monThumb1\nwait 2\ntap summonBtn\nwait 1\ntype summonCount 120\ntap OK\nwait 2\ntap MsgPopup/btn");
		Task stopping = Task.Run(() => {
			for(int i = 0; i < 1500 && PlayerRun.Count(server.Log, "send SM_STARTARMAGEDDON result 0") < 2; i++)
				Thread.Sleep(100);
			stop.Write("tap MsgPopup/btn\nshow\ntap MsgPopup/btn\ntap BattleBtn\nwait 1\ntap attack0\nwait 1\ntap btnStart\nwait 3\nshow");
		});
		string log = server.Player("live-Arma2", PlayerRun.Login("Arma2")
			+ "tap ExploreBtn\nwait 1\ntap childBtn4\nshow\ntap nextBtn\nwait 2\ntap herobtn0\nwait 0.5\ntap CompleteBtn\nwait 1\nshow\ntap OK\n"
			+ "tap BattleBtn\nwait 1\ntap battleWith\nwait 0.5\ntap okBtn\nwait 0.5\nshow\nwait 1.5\nshow\n"
			+ "tap battleWith\nwait 1\nshow\ntap btn_rank0\nwait 1\nshow\nwait 11\nshow\ntap MsgPopup/btn\n"
			+ "tap BattleBtn\nwait 1\ntap battleWith\nwait 0.5\ntap okBtn\nwait 7.5\nshow",
			"--prefs " + PlayerRun.Prefs());
		stopping.Wait();
		string stopLog = stop.Quit();
		Assert.DoesNotContain("Exception:", log + stopLog);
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
		// Not stopped, the world is destroyed (its shake) and the nation ahead in the state screen's
		// scores wins: Earth, not the starter's Water (eleBtn1). Its online lords get a medal.
		Assert.Contains("Label score1 \"115\"", state);
		Assert.Contains("Label score2 \"145\"", state);
		Assert.Contains("Packet Processed NM_WORLDDESTROYED", log);
		Assert.Contains("Armageddon is over. Earth won.", PlayerRun.Show(log, 7));
		Assert.Contains("Medal awarded", PlayerRun.Show(stopLog, 1));
		// The second is stopped by the Earth castle's won attack on the lord.
		string stopped = "ScheduleNotifyText = \"Stop stopped the Armageddon of Arma2.\"";
		Assert.Contains(stopped, PlayerRun.Show(stopLog, 2));
		Assert.Contains(stopped, PlayerRun.Show(log, 8));
		Assert.Equal(2, PlayerRun.Count(server.Log, "send NM_ENDARMAGEDDON"));
	}
}
