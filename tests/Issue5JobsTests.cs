// Issue 5: army, summon, sell, build, research, explore, hero cards, missions and artifacts, each
// run from the player against the server stand-in.
using Xunit;

public class Issue5JobsTests
{
	// What the first show after that command printed.
	static string ShowAfter(string log, string cmd)
	{
		// Starts at the first echo of exactly that command line, so a command used twice is read
		// at its first use. With no such line, IndexOf gives -1 and Substring throws
		// ArgumentOutOfRangeException, which fails the test. In ExploreWithACardAndItsChecks "tap
		// BackBtn" comes twice in a row, and the first echo's show is the one after the later "tap
		// nextBtn".
		string s = log.Substring(log.IndexOf("> " + cmd + "\n"));
		// Skips forward to the first show after the command, however many steps lie between; if no
		// show follows, this Substring throws as well.
		s = s.Substring(s.IndexOf("> show"));
		// The text starts at "> show" itself, so the next "\n> " is the echo of the following
		// command, which ends the block; a show with no command after it runs to the end of the
		// log.
		int end = s.IndexOf("\n> ");
		return end < 0 ? s : s.Substring(0, end);
	}

	[Fact]
	public void ArmyOwnListAndTabs()
	{
		using PlayerRun.Server server = new PlayerRun.Server();
		// Own tab, available tab, then own tab again, each followed by a show.
		string log = server.Play("Army", "tap ArmyThumb\nwait 2\nshow\ntap AvailableBtn\nwait 2\nshow\ntap OwnBtn\nwait 1\nshow");
		string own = ShowAfter(log, "tap ArmyThumb");
		// The own row shows the Water Sprite and the count 10, the same ten that the detail view
		// reports as ownCount and that summon and sell start from.
		Assert.Contains("Label MenuName \"Monster\"", own);
		Assert.Contains("Label 1 \"Water Sprite\"", own);
		Assert.Contains("Label 3 \" 10\"", own);
		Assert.Contains("Label 6 \" 100\"", own);
		string avail = ShowAfter(log, "tap AvailableBtn");
		// Opening the available tab sends the list request; the second slot shows a level
		// requirement where the first shows a name.
		Assert.Contains("SendData:CM_AVAILMONLIST", log);
		Assert.Contains("Container availView", avail);
		Assert.Contains("Button monThumb20", avail);
		Assert.Contains("Label availNames0 \"Water Sprite\"", avail);
		Assert.Contains("Label availNames1 \"Req LV.4\"", avail);
		// The available view replaces the own rows rather than drawing beside them.
		Assert.DoesNotContain("ownMonster0", avail);
		// After OwnBtn the own count is back and no part of the available view remains.
		string back = PlayerRun.LastShow(log);
		Assert.Contains("Label 3 \" 10\"", back);
		Assert.DoesNotContain("availView", back);
	}

	[Fact]
	public void UnitDetailFromBothTabs()
	{
		using PlayerRun.Server server = new PlayerRun.Server();
		string log = server.Play("Detail", "tap ArmyBtn\nwait 2\ntap ownMonster0\nwait 2\nshow\ntap AvailableBtn\nwait 2\ntap monThumb1\nwait 2\nshow\ntap BattleBtn\nwait 1\nshow");
		// Both the own row and the first available slot open the same detail view through
		// CM_MONSTERINFO; only the action button's text differs, Sell for an owned monster and
		// Summon from the available tab.
		Assert.Contains("SendData:CM_MONSTERINFO", log);
		string own = ShowAfter(log, "tap ownMonster0");
		Assert.Contains("Container UnitDetail", own);
		Assert.Contains("Label monName \"Water Sprite\"", own);
		Assert.Contains("Label ownCount \"10\"", own);
		Assert.Contains("Button summonBtn \"Sell\"", own);
		Assert.Contains("Button summonBtn \"Summon\"", ShowAfter(log, "tap monThumb1"));
		// The first available slot opens the monster it shows; leaving the army closes it.
		Assert.Contains("Label monName \"Water Sprite\"", ShowAfter(log, "tap monThumb1"));
		Assert.DoesNotContain("UnitDetail", PlayerRun.LastShow(log));
	}

	[Fact]
	public void SummonCountZeroSendsNothingAndTheCapIsChecked()
	{
		using PlayerRun.Server server = new PlayerRun.Server();
		string log = server.Play("Summon", "tap ArmyBtn\nwait 2\ntap AvailableBtn\nwait 2\ntap monThumb1\nwait 2\ntap summonBtn\nwait 1\n"
			+ "type summonCount 0\ntap OK\nwait 1\nshow\ntype summonCount 3\ntap OK\nwait 2\nshow\n"
			+ "tap MsgPopup/btn\ntap AvailableBtn\nwait 2\ntap monThumb1\nwait 2\ntap summonBtn\nwait 1\ntype summonCount 10000\ntap OK\nwait 2\nshow");
		// ShowAfter takes the first "tap OK", the one after typing 0, so this show must still have
		// the summon popup open.
		string zero = ShowAfter(log, "tap OK");
		Assert.Contains("[popup] Panel SummonPopup", zero);
		// Only the log before the second count is typed is searched, so a CM_SUMMON for the count
		// of 0 fails the test while the later summons do not.
		Assert.DoesNotContain("CM_SUMMON", log.Substring(0, log.IndexOf("> type summonCount 3")));
		// Three summoned take the owned count from 10 to 13 and leave 1700 nuke.
		string done = ShowAfter(log, "type summonCount 3");
		Assert.Contains("Water Sprite 3 Summoned", done);
		Assert.Contains("Label nuke \"1700\"", done);
		Assert.Contains("Label ownCount \"13\"", done);
		// The third attempt types 10000, above the 9999 the message names, and the server's log
		// must hold a summon reply with result 32.
		Assert.Contains("You can own up to 9999 of one monster.", PlayerRun.LastShow(log));
		Assert.Contains("send SM_SUMMON result 32", server.Log);
	}

	[Fact]
	public void SellMonstersClampedToOwned()
	{
		using PlayerRun.Server server = new PlayerRun.Server();
		string log = server.Play("Sell", "tap ArmyBtn\nwait 2\ntap ownMonster0\nwait 2\ntap summonBtn\nwait 1\ntype sellCount 50\nshow\ntap SellPopup/Sell\nwait 2\nshow");
		// Typing 50 with 10 owned leaves 10 in the field, checked before Sell is tapped.
		Assert.Contains("NumberField sellCount = 10", ShowAfter(log, "type sellCount 50"));
		Assert.Contains("SendData:CM_SELL", log);
		string sold = PlayerRun.LastShow(log);
		// Selling all 10 reports the sale, leaves 2500 nuke and removes the monster's row.
		Assert.Contains("Water Sprite 10 Sales have been completed", sold);
		Assert.Contains("Label nuke \"2500\"", sold);
		Assert.DoesNotContain("ownMonster0", sold);
	}

	[Fact]
	public void BuildStartsThenCountsTheNewBuilding()
	{
		using PlayerRun.Server server = new PlayerRun.Server();
		string log = server.Play("Build", "tap BuildBtn\nwait 2\ntap build_0\nwait 1\nshow\nwait 3\nshow\ntap build_8\nwait 1\nshow");
		// The gold drops to 4500 once the start reply is processed, while the count of the
		// building stays at 0 until it is done.
		string started = ShowAfter(log, "tap build_0");
		Assert.Contains("Packet Processed SM_STARTBUILDING", log);
		Assert.Contains("Label gold \"4500\"", started);
		// Only text ahead of Button build_0 is searched, so an Own label further down the list
		// cannot satisfy the check.
		Assert.Contains("Label iGUILabel \"Own 0\"", started.Substring(0, started.IndexOf("Button build_0")));
		// Cutting the log at the build_8 tap makes LastShow return the show after "wait 3", by
		// which time the building info notice has come in.
		string built = PlayerRun.LastShow(log.Substring(0, log.IndexOf("> tap build_8")));
		Assert.Contains("Packet Processed NM_BUILDINGINFO", log);
		Assert.Contains("Label iGUILabel \"Own 1\"", built.Substring(0, built.IndexOf("Button build_0")));
		// With 4500 gold left, build_8 is refused for lack of gold.
		Assert.Contains("Not enough gold(nuke)", PlayerRun.LastShow(log));
	}

	[Fact]
	public void ResearchStartsEndsAndUpdatesTheBadge()
	{
		using PlayerRun.Server server = new PlayerRun.Server();
		string log = server.Play("Research", "tap ResBtn\nwait 2\ntap btnResearch1\nwait 1\ntap reshBtn\nwait 1\nshow\nwait 3\nshow");
		// While researching, the status label reads Researching and Q2Label 3; after the end
		// request and the research notice it reads Exploring at level 2 and Q2Label 4.
		string started = ShowAfter(log, "tap reshBtn");
		Assert.Contains("SendData:CM_STARTRESEARCH", log);
		Assert.Contains("Label iGUILabel \"Researching.", started);
		Assert.Contains("Label Q2Label \"3\"", started);
		string ended = PlayerRun.LastShow(log);
		Assert.Contains("SendData:CM_ENDRESEARCHSCHEDULE", log);
		Assert.Contains("Packet Processed NM_RESEARCHINFO", log);
		Assert.Contains("Label iGUILabel \"Exploring  Lv 2\"", ended);
		Assert.Contains("Label Q2Label \"4\"", ended);
	}

	[Fact]
	public void ExploreWithACardAndItsChecks()
	{
		using PlayerRun.Server server = new PlayerRun.Server(tickSeconds: 5);
		// nextBtn is tapped before an area is picked; then childBtn0 is picked and started, the
		// hero card detail opened, both views backed out of and nextBtn tapped again while the
		// first exploring runs; last come CompleteBtn, Escape and OK.
		string log = server.Play("Explore", "tap ExploreBtn\nwait 1\ntap nextBtn\nwait 1\nshow\ntap MsgPopup/btn\ntap childBtn0\ntap nextBtn\nwait 2\n"
			+ "tap herobtn0\nwait 1\nshow\ntap BackBtn\ntap BackBtn\ntap nextBtn\nwait 1\nshow\ntap MsgPopup/btn\ntap ExploreBtn\ntap CompleteBtn\nwait 2\nescape\nwait 1\nshow\ntap OK\nwait 1\nshow");
		// The first ExploreBtn echo is at the start, so this is the show after nextBtn with no
		// area chosen.
		Assert.Contains("Does not selected target area", ShowAfter(log, "tap ExploreBtn"));
		Assert.Contains("SendData:CM_CARDLIST", log);
		string detail = ShowAfter(log, "tap herobtn0");
		Assert.Contains("Container Explore Detail", detail);
		Assert.Contains("Label monName \"Knight\"", detail);
		// The remaining time must be one digit from 1 to 5 followed by s.
		Assert.Matches("Label remainTime \"[1-5]s\"", detail);
		// The first BackBtn echo; its show follows the second nextBtn, tapped while exploring.
		Assert.Contains("You are already exploring", ShowAfter(log, "tap BackBtn"));
		// This show comes after Escape was pressed, so the result popup with the Knight must
		// outlast it.
		string result = ShowAfter(log, "tap CompleteBtn");
		Assert.Contains("Packet Processed NM_ENDEXPLORE", log);
		Assert.Contains("[popup] Panel Explore Notify", result);
		Assert.Contains("Label myMon \"Knight (1 star)\"", result);
		Assert.Contains("Container mainTab_Container (passive)", result);	// Escape leaves the result's hold on the menus
		// Only the later OK closes the notify popup.
		Assert.DoesNotContain("Explore Notify", PlayerRun.LastShow(log));
	}

	[Fact]
	public void HeroCardListSellAndOneDescription()
	{
		using PlayerRun.Server server = new PlayerRun.Server();
		string log = server.Play("Hero", "tap HeroBtn\nwait 2\ntap herobtn0\nwait 1\nshow\ntap HeroSellPopup/Sell\nwait 2\nshow\n"
			+ "tap MsgPopup/btn\ntap ExploreBtn\nwait 1\ntap childBtn0\ntap nextBtn\nwait 2\nshow");
		// The sell popup for the first card names the Knight and its price of 5000; the sale is
		// then reported with the gold at 10000.
		string popup = ShowAfter(log, "tap herobtn0");
		Assert.Contains("Label child0 name \"Knight\"", popup);
		Assert.Contains("Label price \"5000\"", popup);
		string sold = ShowAfter(log, "tap HeroSellPopup/Sell");
		Assert.Contains("Knight 1 Sales have been completed", sold);
		Assert.Contains("Label gold \"10000\"", sold);
		// After the sale the explore screen's card step shows only its prompt, with no card
		// description.
		string explore = PlayerRun.LastShow(log);
		Assert.Contains("\"Pick a hero card to help you explore, then tap Start.\"", explore);
		Assert.DoesNotContain("HeroCardDesc", explore);
	}

	[Fact]
	public void MissionRewardAndBadge()
	{
		using PlayerRun.Server server = new PlayerRun.Server();
		string log = server.Play("Mission", "tap BuildBtn\nwait 2\ntap build_0\nwait 4\ntap HomeBtn\nwait 1\nshow\ntap MissionBtn\nwait 2\n"
			+ "tap childbtn0\ntap childbtn3\nwait 2\nshow\ntap MsgPopup/btn\ntap HomeBtn\nwait 1\nshow");
		// After the build, the home screen carries Q1Image; the last check finds it gone once the
		// reward is taken.
		Assert.Contains("Image Q1Image", ShowAfter(log, "tap HomeBtn"));
		Assert.Contains("? childbtn0 is not shown", log);	// an unfinished one has no action
		string reward = ShowAfter(log, "tap childbtn3");
		Assert.Contains("SendData:CM_COMPLETEACHIEVEMENT", log);
		// Worked: the first build leaves 4500 gold, as BuildStartsThenCountsTheNewBuilding checks,
		// and the 1000 reward makes 5500.
		Assert.Contains("Reward\\nGold 1000", reward);
		Assert.Contains("Label gold \"5500\"", reward);
		// The follow-up asks twice as many, and its text says so.
		Assert.Contains("Textarea child3 contents = \"Build 2 Gold Mines\"\n        Label child3 status \"1/2\"", reward);
		Assert.DoesNotContain("mission_", reward);	// the scene holds no rows of its own
		Assert.DoesNotContain("Q1Image", PlayerRun.LastShow(log));
	}

	[Fact]
	public void TribeBuffArtifactPopup()
	{
		using PlayerRun.Server server = new PlayerRun.Server();
		string log = server.Play("Artifact", "tap InfoBtn\nwait 2\ntap ArtifactBtn\nwait 1\nshow\ntap OK\nwait 1\nshow");
		Assert.Contains("SendData:CM_GETBUFFS", log);
		// The artifact popup of a new castle lists every bonus at zero; OK closes it.
		string popup = ShowAfter(log, "tap ArtifactBtn");
		Assert.Contains("[popup] Panel ArtifactPopup", popup);
		Assert.Contains("ATK +0%  DEF +0%  Colonies 0", popup);
		Assert.DoesNotContain("ArtifactPopup", PlayerRun.LastShow(log));
	}

	[Fact]
	public void OwnTabRedrawsAfterAnAttackMadeTheListStale()
	{
		using PlayerRun.Server server = new PlayerRun.Server();
		// The defender runs on its own task and stays on the available tab through "wait 28"; the
		// attacker's run starts 3 s later and attacks the first row of its battle list.
		Task<string> defender = Task.Run(() => server.Play("Def", "tap ArmyBtn\nwait 2\ntap AvailableBtn\nwait 28\ntap OwnBtn\nwait 2\nshow\ntap HomeBtn\nwait 1\ntap ArmyBtn\nwait 1\nshow"));
		Thread.Sleep(3000);
		server.Play("Atk", "tap BattleBtn\nwait 2\ntap attack0\nwait 2\ntap btnStart\nwait 3", 2);
		// Result blocks until the defender's run has ended.
		string log = defender.Result;
		// The battle notice must arrive after the defender opened the available tab.
		Assert.Contains("Packet Processed NM_BATTLENOTIFY", log.Substring(log.IndexOf("> tap AvailableBtn")));
		// Going back to the own tab must send a fresh own list request.
		Assert.Contains("SendData:CM_OWNMONLIST", log.Substring(log.IndexOf("> tap OwnBtn")));
		string tab = ShowAfter(log, "tap OwnBtn");
		// rows spans from the monList scroll view up to the AvailableBtn button; the button has to
		// follow the list in the show, or the length turns negative and Substring throws.
		string rows = tab.Substring(tab.IndexOf("ScrollView monList"), tab.IndexOf("Button AvailableBtn") - tab.IndexOf("ScrollView monList"));
		Assert.DoesNotContain("Label 3 \" 10\"", rows);	// the defence lost some
		// After Home and back to the army, the later show must hold the same rows word for word.
		Assert.Contains(rows, PlayerRun.LastShow(log));
	}
}
