// Issue 6: reports, castle info, walls, market, battle, raid, armageddon, alliances, ranking and
// rank position, each run from the player's scene against the server stand-in.
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Script pieces shared by the three test classes below.
/// </summary>
static class Issue6
{
	// One attack on the first row of the battle list, without a card, through to the battle list.
	public const string AttackFirst = "tap BattleBtn\nwait 1\ntap attack0\nwait 0.5\ntap btnStart\nwait 3.5\ntap BattleResult\nwait 0.5\n";
}

public class Issue6BattleJobsTests
{
	[Fact]
	public void BattleReportsListContentsAndRevengeOpensSendersCastle()
	{
		using PlayerRun.Server server = new PlayerRun.Server();
		// The attack puts a battle report in the mail; then the system report (reportitem1) and
		// its revenge are tried, then the battle report (reportitem0) and its revenge.
		string log = server.Play("Rep1", Issue6.AttackFirst + "tap MailBtn\nwait 1\nshow\n"
			+ "tap reportitem1\nwait 1\ntap revengeBtn\nwait 1\nshow\n"
			+ "tap reportitem0\nwait 1\nshow\ntap revengeBtn\nwait 1\nshow");
		string list = PlayerRun.Show(log, 1);
		Assert.Contains("Button reportitem0", list);
		Assert.Contains("\"Battle with Ember\"", list);
		Assert.Contains("\"Welcome\"", list);
		// A system report has no castle to open: revenge sends nothing.
		Assert.Contains("Label sender \"System\"", PlayerRun.Show(log, 2));
		string report = PlayerRun.Show(log, 3);
		Assert.Contains("Label sender \"Ember\"", report);
		// Only the date's form is checked: four digits and a dash.
		Assert.Matches("Label recvDate \"\\d{4}-", report);
		Assert.Contains("Rep1 attacked Ember", report);
		// Exactly one castle info request in the whole log: the battle report's revenge sent it
		// and the system report's none.
		Assert.Equal(1, PlayerRun.Count(log, "SendData:CM_GETCASTLEINFO"));
		string castle = PlayerRun.Show(log, 4);
		Assert.Contains("Label castleName \"Ember\"", castle);
		Assert.Contains("Button Attack \"Attack\"", castle);
		Assert.DoesNotContain("MailContents", castle);	// the report closed with the mail view
	}

	[Fact]
	public void BattleAttackWithCardShowsStandbyThenResultThenListAndLowApGivesError101()
	{
		using PlayerRun.Server server = new PlayerRun.Server();
		// The first attack taps herobtn0 in place of btnStart; its five shows trace the list, the
		// card offer, the standby, the result and the list again.
		string taps = "tap BattleBtn\nwait 1\nshow\ntap attack0\nwait 1\nshow\ntap herobtn0\nwait 1\nshow\nwait 3\nshow\ntap BattleResult\nwait 1\nshow\n";
		// Each attack uses 2 of the 30 AP: 14 more leave at most 1 (one comes back a minute).
		for(int i = 0; i < 14; i++)
			taps += "tap BattleBtn\nwait 0.5\ntap attack0\nwait 0.3\ntap btnStart\nwait 3.3\ntap BattleResult\n";
		string log = server.Play("Bat1", taps);
		string list = PlayerRun.Show(log, 1);
		Assert.Contains("Button castle0 \"Ember\"", list);
		Assert.Contains("Button attack1 \"Attack\"", list);
		Assert.Contains("Button herobtn0 \"Use\"", PlayerRun.Show(log, 2));
		Assert.Contains("Container AttackStandby", PlayerRun.Show(log, 3));
		string result = PlayerRun.Show(log, 4);
		Assert.Contains("Container BattleResult", result);
		Assert.Contains("Label iGUILabel \"Used Hero Card\"", result);
		string back = PlayerRun.Show(log, 5);
		Assert.Contains("Container Battle", back);
		Assert.DoesNotContain("\"Ember\"", back);	// the castle just attacked leaves the list
		// Fifteen successful attacks: the one with the card plus the fourteen of the loop, 30 AP
		// in all.
		Assert.Equal(15, PlayerRun.Count(server.Log, "send SM_ATTACK result 0"));

		// Logged in again, the client knows its AP is spent and refuses before sending.
		string again = server.Player("live-Bat1", PlayerRun.Login() + "tap BattleBtn\nwait 1\ntap attack0\nwait 0.5\nshow\ntap btn", "--prefs " + PlayerRun.Prefs());
		string refused = PlayerRun.LastShow(again);
		// Whether the one-a-minute refill has come yet varies, so 0 and 1 of 30 both pass.
		Assert.Matches("Label APVal \"[01]/30\"", refused);
		Assert.Contains("MsgText = \"Not enough AP\"", refused);
		Assert.Contains("m.err : 101", again);
		Assert.DoesNotContain("CM_ATTACK", again);
	}

	[Fact]
	public void RaidIsNotReadyUntilTheBossAppearsThenItsPageShowsAttacksOnIt()
	{
		using PlayerRun.Server server = new PlayerRun.Server();
		// The boss is awaited for 15 ticks (30 s) from the server's start, then hunted. Meanwhile 10
		// crystals buy 10000 nuke, which summon 120 more Water Sprites: 1300 power.
		string attack = "tap BattleBtn\nwait 1\ntap attack4\nwait 0.5\ntap btnStart\nwait 3.5\ntap BattleResult\nwait 0.5\n";
		string log = server.Play("Raid1", "tap BattleBtn\nwait 1\ntap raidBtn\nwait 0.5\nshow\ntap btn\ntap nukePurchaseBtn\nwait 1\ntype nfield 10\ntap OK\nwait 2\n"
			+ "tap btn\ntap ArmyBtn\nwait 2\ntap AvailableBtn\nwait 2\ntap monThumb1\nwait 2\ntap summonBtn\nwait 1\ntype summonCount 120\ntap OK\nwait 2\ntap MsgPopup/btn\nwait 4\n"
			+ "tap BattleBtn\nwait 1\ntap raidBtn\nwait 1\nshow\n" + attack + "show\ntap btn\ntap raidBtn\nwait 1\nshow\n"
			+ attack + "tap btn\n" + attack + "tap btn\ntap raidBtn\nwait 1\nshow\ntap affectBtn\nwait 1\nshow");
		// Before the boss appears, the raid button gives only this message.
		Assert.Contains("MsgText = \"No raid is on now. Wait for the next one.\"", PlayerRun.Show(log, 1));
		// raidBtn is tapped four times in the script, so one of the taps must send no request.
		Assert.Equal(3, PlayerRun.Count(log, "SendData:CM_GETRAIDSTATE"));
		string page = PlayerRun.Show(log, 2);
		Assert.Contains("Container Raid State", page);
		// Worked: 3000 troops, 1300 per attack: 1700 after the first, 400 after the second, and
		// the third takes more than is left, so 0.
		Assert.Contains("Label remainHP \"3000 troops left\"", page);
		Assert.Contains("Label rank \"0\"", page);
		// The boss row is the last of the list; an attack takes the army's power from its troops.
		Assert.Contains("MsgText = \"1300 damage to the Dragon. 1700 troops left.\"", PlayerRun.Show(log, 3));
		string after = PlayerRun.Show(log, 4);
		Assert.Contains("Label remainHP \"1700 troops left\"", after);
		// Rank 0 before this castle struck, 1 after; the score is written with a thousands
		// separator.
		Assert.Contains("Label rank \"1\"", after);
		Assert.Contains("Label score \"1,300\"", after);
		// Two more attacks kill it: the castle that damaged it most gets an artifact of kind 1, which
		// the raid page's artifact button lists.
		string killed = PlayerRun.Show(log, 5);
		Assert.Contains("Label remainHP \"0 troops left\"", killed);
		Assert.Contains("Image raidResult image=raid_success", killed);
		string artifacts = PlayerRun.Show(log, 6);
		Assert.Contains("[popup] Panel ArtifactPopup", artifacts);
		// The artifact row is checked as three lines in order, with any indent: the icon of kind
		// 1, a label ending in x1, and the text naming the kill and damage rank 1.
		Assert.Matches("Image iGUIImage image=icon_raid_1\n\\s+Label iGUILabel \".* x1\"\n\\s+Textarea iGUITextarea = \"Raid boss kill, damage rank 1\"", artifacts);
	}

	[Fact]
	public void ArmageddonStartGoesThroughResetPopupToTheServer()
	{
		using PlayerRun.Server server = new PlayerRun.Server();
		string log = server.Play("Arma1", "tap BattleBtn\nwait 1\ntap battleWith\nwait 0.5\nshow\ntap okBtn\nwait 1\nshow");
		string popup = PlayerRun.Show(log, 1);
		// The battleWith button opens a reset popup titled Armageddon, whose Start button sends
		// the request.
		Assert.Contains("[popup] Panel ResetPopup \"Armageddon\"", popup);
		Assert.Contains("Button okBtn \"Start\"", popup);
		Assert.Contains("SendData:CM_STARTARMAGEDDON", log);
		// A new castle has no dragons: the server refuses and the client says why.
		Assert.Contains("send SM_STARTARMAGEDDON result 202", server.Log);
		Assert.Contains("MsgText = \"Armageddon needs 1 dragons.\"", PlayerRun.Show(log, 2));
	}
}

public class Issue6CastleJobsTests
{
	[Fact]
	public void CastleInfoOwnWithCollectCountdownIntroColoniesAndAnothersWithAttack()
	{
		using PlayerRun.Server server = new PlayerRun.Server();
		// Goblins from the first market make the army strong enough to take Ember as a colony.
		string log = server.Play("Own1", "tap MarketBtn\nwait 1\ntap childbtn1\nwait 0.5\ntap BuyGold\nwait 1\ntap btn\n" + Issue6.AttackFirst
			+ "tap InfoBtn\nwait 1\ntype introduce Hello there\ntap modifyIntroBtn\nwait 1\ntap btn\ntap Collect\nwait 1\nshow\n"
			+ "tap btn\ntap Collect\nwait 1\nshow\ntap btn\n"
			+ "tap conqlist_btn\nwait 1\nshow\ntap btnNextPage\nwait 0.5\ntap reqInfo_0\nwait 1\nshow\n"
			+ "tap BattleBtn\nwait 1\ntap castle0\nwait 1\nshow");
		// The introduction is saved before Collect, so the first show must hold it together with
		// the Collect countdown and the Collected message.
		Assert.Contains("send SM_MODIFYINTRODUCE result 0", server.Log);
		string own = PlayerRun.Show(log, 1);
		Assert.Contains("Label castleName \"Own1\"", own);
		Assert.Contains("Textarea introduce = \"Hello there\"", own);
		// Any number of seconds passes, since the countdown depends on timing.
		Assert.Matches("Button Collect \"Collect\\(\\d+s\\)\"", own);
		Assert.Contains("Collected", own);
		// Collecting again before the time is up: the server refuses, the countdown stays.
		Assert.Contains("MsgText = \"Can not yet collected\"", PlayerRun.Show(log, 2));
		string colonies = PlayerRun.Show(log, 3);
		Assert.Contains("Button reqInfo_0", colonies);
		Assert.Contains("\"Ember\"", colonies);
		Assert.Contains("Label maxpage \"/ 1\"", colonies);
		// btnNextPage is tapped with only one page, and no second list request may follow.
		Assert.Equal(1, PlayerRun.Count(log, "SendData:CM_OCCUPIEDLIST"));	// no next page
		// reqInfo_0 opens the colony's castle info, which offers Back.
		string colony = PlayerRun.Show(log, 4);
		Assert.Contains("Label castleName \"Ember\"", colony);
		Assert.Contains("Button Back \"Back\"", colony);
		string other = PlayerRun.Show(log, 5);
		Assert.Contains("Button Attack \"Attack\"", other);
		// Another castle's fire level reads "??", and its page offers Attack and an invite.
		Assert.Contains("Label fireLv \"??\"", other);
		Assert.Contains("Button inviteBtn", other);
	}

	[Fact]
	public void CastleWallWritesAndReadsBackButSendsNoEmptyPost()
	{
		using PlayerRun.Server server = new PlayerRun.Server();
		string log = server.Play("Wall1", "tap InfoBtn\nwait 1\ntap commentBtn\nwait 1\ntap writebtn\nwait 0.5\n"
			+ "type ta First post\ntap writebtn\nwait 1\ntype ta Second post\ntap writebtn\nwait 1\nshow\ntap castle_1\nwait 1\nshow");
		// Three writebtn taps, the first with nothing typed, yet only two writes: the empty post
		// is never sent.
		Assert.Equal(2, PlayerRun.Count(log, "SendData:CM_WRITEWALL"));
		string wall = PlayerRun.Show(log, 1);
		// Both posts are listed, newest and oldest alike, under the writer's castle name; castle_1
		// then opens that castle's info.
		Assert.Contains("Textarea 5 = \"Second post\"", wall);
		Assert.Contains("Textarea 5 = \"First post\"", wall);
		Assert.Contains("Label 3 \"Wall1\"", wall);
		Assert.Contains("Label castleName \"Wall1\"", PlayerRun.Show(log, 2));
	}

	[Fact]
	public void NationWallWritesShowsCoolTimeAndRefreshes()
	{
		using PlayerRun.Server server = new PlayerRun.Server();
		string log = server.Play("Nat1", "tap InfoBtn\nwait 1\ntap Nation_wall_Btn\nwait 1\ntap writebtn\nwait 0.5\n"
			+ "type ta Hello nation\ntap writebtn\nwait 1\nshow\ntype ta Too soon\ntap writebtn\nwait 1\nshow\ntap btn\n"
			+ "wait 4\ntype ta Later\ntap writebtn\nwait 1\ntap refresh_btn\nwait 1\nshow");
		// Four writebtn taps (the first empty) and three writes: "Too soon" is sent and the server
		// refuses it with result 800.
		Assert.Equal(3, PlayerRun.Count(log, "SendData:CM_WRITENATIONWALL"));
		string first = PlayerRun.Show(log, 1);
		Assert.Contains("Textarea 5 = \"Hello nation\"", first);
		// The countdown is checked only for its form, a number of seconds.
		Assert.Matches("Label lbl_cool_time \"You can post again in \\d s\"", first);
		Assert.Contains("MsgText = \"Nation wall Cool Time Error\"", PlayerRun.Show(log, 2));
		Assert.Contains("send SM_WRITENATIONWALL result 800", server.Log);
		// After "wait 4", "Later" goes through; the refreshed wall holds it and "Hello nation" but
		// not the refused post.
		string refreshed = PlayerRun.Show(log, 3);
		Assert.Contains("Textarea 5 = \"Later\"", refreshed);
		Assert.Contains("Textarea 5 = \"Hello nation\"", refreshed);
		Assert.DoesNotContain("Too soon", refreshed);
	}

	[Fact]
	public void RankPositionBoughtWithGemsShowsTheNextAndRefusesWhatIsShort()
	{
		using PlayerRun.Server server = new PlayerRun.Server();
		string log = server.Play("Pos1", "tap InfoBtn\nwait 1\ntap official_btn\nwait 1\nshow\n"
			+ "tap btn_buy_medal\nwait 1\nshow\ntap btn\ntap btn_buy_gem\nwait 1\nshow\ntap btn_buy_gem\nwait 1\nshow");
		string info = PlayerRun.Show(log, 1);
		// Each position adds 5 points to the collect rate: 0% to 5% before the purchase, 5% to 10%
		// after it.
		Assert.Contains("Label namek \"Baron\"", info);
		Assert.Contains("Label collectRate \"0% -> 5%\"", info);
		Assert.Contains("Button btn_buy_medal \"Medal\\n1EA\"", info);
		Assert.Contains("Button btn_buy_gem \"Gem\\n5EA\"", info);
		// A new castle has no medals: refused.
		Assert.Contains("MsgText = \"Not enough Medal\"", PlayerRun.Show(log, 2));
		// 5 of its 10 crystals buy position 1; the next position is shown.
		string bought = PlayerRun.Show(log, 3);
		Assert.Contains("Label lbl_title \"Pos1(Baron)\"", bought);
		Assert.Contains("Label namek \"Count\"", bought);
		Assert.Contains("Label collectRate \"5% -> 10%\"", bought);
		Assert.Contains("Button btn_buy_gem \"Gem\\n10EA\"", bought);
		// Worked: 10 crystals less 5 leave 5, short of the 10 the next position costs.
		Assert.Contains("Label crystal \"5\"", bought);
		Assert.Contains("ScheduleNotifyText = \"Pos1 rose to rank position 1\"", bought);	// the server's notice of the change
		// Position 2 costs 10: refused.
		Assert.Contains("MsgText = \"Not enough Crystal\"", PlayerRun.Show(log, 4));
		// Three buy taps and three requests, medal, gem and gem, so neither refusal is stopped in
		// the client.
		Assert.Equal(3, PlayerRun.Count(log, "SendData:CM_BUYCASTLEPOSITION"));
		Assert.Contains("send SM_BUYCASTLEPOSITION result 0", server.Log);
	}
}

public class Issue6TradeJobsTests
{
	[Fact]
	public void MarketBuysWithGoldAndCrystalAndRefreshesAfterItsFirstNotice()
	{
		using PlayerRun.Server server = new PlayerRun.Server();
		string log = server.Play("Mkt1", "tap MarketBtn\nwait 1\nshow\ntap childbtn1\nwait 0.5\ntap BuyGold\nwait 1\nshow\ntap btn\n"
			+ "tap MarketBtn\nwait 1\ntap refreshBtn\nwait 0.5\nshow\ntap btn\ntap refreshBtn\nwait 1\nshow\n"
			+ "tap childbtn2\nwait 0.5\ntap buyGembtn\nwait 1\nshow\ntap btn\ntap MarketBtn\nwait 1\ntap childbtn0\nwait 0.5\ntap buyGembtn\nwait 1\nshow");
		Assert.Contains("Label child1 name \"Goblin\"", PlayerRun.Show(log, 1));
		string gold = PlayerRun.Show(log, 2);
		// Gold of 2000 after paying 3000 means the castle began with 5000.
		Assert.Contains("MsgText = \"You bought 5 Goblin for 3000 Gold.\"", gold);
		Assert.Contains("Label gold \"2000\"", gold);
		// Two refreshBtn taps but one request: the first only shows the 2-crystal price.
		Assert.Contains("MsgText = \"A refresh costs 2 Crystal.", PlayerRun.Show(log, 3));
		Assert.Equal(1, PlayerRun.Count(log, "SendData:CM_REFRESHMARKET"));
		string refreshed = PlayerRun.Show(log, 4);
		Assert.Contains("Label child2 name \"Treant\"", refreshed);
		// 10 crystals less the 2 for the refresh leave 8; six Treants then take it to 1, so they
		// cost 7, and a crystal buy with 1 left is refused.
		Assert.Contains("Label crystal \"8\"", refreshed);
		string crystal = PlayerRun.Show(log, 5);
		Assert.Contains("You bought 6 Treant", crystal);
		Assert.Contains("Label crystal \"1\"", crystal);
		Assert.Contains("MsgText = \"Not enough Crystal\"", PlayerRun.Show(log, 6));
	}

	[Fact]
	public void AlliancesInviteCollectBatchCapitalRevokeAndSuggestions()
	{
		using PlayerRun.Server server = new PlayerRun.Server();
		// Earth (the second button) leads the nations, so its castles hold the capital.
		string log = server.Play("Ally1", "tap ConquerBtn\nwait 1\ntype iGUITextfield Boulder\ntap InviteBtn\nwait 1\n"
			+ "type iGUITextfield Moss\ntap InviteBtn\nwait 1\ntype iGUITextfield  \ntap InviteBtn\nwait 6\ntap deny_0\nwait 1\nshow\ntap btn\n"
			+ "tap BatchCollectBtn\nwait 0.5\nshow\ntap btn\ntap BatchCollectBtn\nwait 1\nshow\ntap btn\n"
			+ "tap capital_denyBtn\nwait 1\nshow\ntap btn\ntap order_1\nwait 0.5\nshow\ntap okBtn\nwait 1\nshow\n"
			+ "tap RecommandBtn\nwait 1\nshow\ntap close_btn\ntap order_0\nwait 0.5\ntap okBtn\nwait 1\ntap RecommandBtn\nwait 1\nshow", 2);
		Assert.Equal(2, PlayerRun.Count(log, "SendData:CM_INVITEALLY"));	// the blank name is not sent
		// deny_0 on the first ally's row collects 500 gold and 250 nuke after "wait 6".
		string collect = PlayerRun.Show(log, 1);
		Assert.Contains("Label iGUILabel \"Boulder\"", collect);
		Assert.Contains("Label iGUILabel \"Moss\"", collect);
		Assert.Contains("MsgText = \"500 Gold\\n250 Nuke\\nCollected\"", collect);
		// The countdown starts from the collect reply, not from when the list came.
		Assert.Matches("Label sec_0 \"(5[789]|60)s\"", collect);
		// The first Collect All tap only explains; the second sends the one batch request.
		Assert.Contains("MsgText = \"Collect All gathers from all your allies at once.\"", PlayerRun.Show(log, 2));
		Assert.Equal(1, PlayerRun.Count(log, "SendData:CM_COLLECTALLALLIANCE"));
		Assert.Contains("MsgText = \"Collected from 1 colonies.", PlayerRun.Show(log, 3));
		// The capital collect gives twice an ally's amount: 1000 gold and 500 nuke.
		Assert.Contains("MsgText = \"1000 Gold\\n500 Nuke\\nCollected\"", PlayerRun.Show(log, 4));
		Assert.Contains("SendData:CM_COLLECTCAPITAL", log);
		// order_1 opens a confirm popup whose okBtn dismisses Moss; Moss then appears among the
		// suggestions, and after order_0 dismisses Boulder the longer list holds Boulder too.
		Assert.Contains("[popup] Panel ResetPopup", PlayerRun.Show(log, 5));
		Assert.Contains("send SM_DISMISSALLY result 0", server.Log);
		Assert.DoesNotContain("\"Moss\"", PlayerRun.Show(log, 6));
		string suggested = PlayerRun.Show(log, 7);
		Assert.Contains("[popup] Panel RecommandAliencepopup", suggested);
		Assert.Contains("Button Moss \"Invite\"", suggested);
		Assert.Contains("Button Boulder \"Invite\"", PlayerRun.Show(log, 8));	// a row the longer list adds can invite
	}

	[Fact]
	public async Task AllianceInvitesFromPlayersAreAcceptedAndDeclined()
	{
		using PlayerRun.Server server = new PlayerRun.Server();
		// Two castles wait while a third invites them; then one accepts and the other declines.
		Task<string> accept = Task.Run(() => server.Play("Acc1", "wait 15\ntap ConquerBtn\nwait 1\nshow\ntap order_0\nwait 1\nshow", 2));
		Task<string> decline = Task.Run(() => server.Play("Dec1", "wait 15\ntap ConquerBtn\nwait 1\ntap deny_0\nwait 1\nshow", 2));
		Thread.Sleep(3000);
		server.Play("Inv1", "tap ConquerBtn\nwait 1\ntype iGUITextfield Acc1\ntap InviteBtn\nwait 1\ntype iGUITextfield Dec1\ntap InviteBtn\nwait 1", 2);
		// Awaiting both runs' logs waits until both runs have ended.
		string a = await accept, d = await decline;
		string invited = PlayerRun.Show(a, 1);
		Assert.Contains("Label iGUILabel \"Inv1\"", invited);
		Assert.Contains("Button order_0 \"Accept\"", invited);
		Assert.Contains("Button deny_0 \"Decline\"", invited);
		Assert.Contains("send SM_ACCEPTALLY result 0", server.Log);
		// After accepting, the row's second button reads Collect instead of Decline.
		Assert.Contains("Button deny_0 \"Collect\"", PlayerRun.Show(a, 2));
		// Declining sends a dismiss request, and the inviter leaves the list.
		Assert.Contains("SendData:CM_DISMISSALLY", d);
		Assert.DoesNotContain("\"Inv1\"", PlayerRun.LastShow(d));
	}

	[Fact]
	public void RankingShowsRowsClampsTypedPageAndOpensARow()
	{
		using PlayerRun.Server server = new PlayerRun.Server();
		string log = server.Play("Rank1", "tap ConquerBtn\nwait 1\ntap RankingBtn\nwait 1\nshow\ntap nextPage\nwait 0.5\n"
			+ "type pagesel 9\nenter pagesel\nwait 1\nshow\ntype pagesel 0\ntap goBtn\nwait 1\ntap btn2\nwait 1\nshow");
		// Moss heads the single page and this castle is the seventh row.
		string first = PlayerRun.Show(log, 1);
		Assert.Contains("Label uitable0_name \"Moss\"", first);
		Assert.Contains("Label uitable6_name \"Rank1\"", first);
		Assert.Contains("Label maxPage \"/ 1\"", first);
		// One page only: next sends nothing, and typed pages are clamped to it.
		Assert.Equal(3, PlayerRun.Count(log, "SendData:CM_RANKING"));
		Assert.Contains("NumberField pagesel = 1", PlayerRun.Show(log, 2));
		// btn2 opens a ranked castle's info, here Cinder.
		Assert.Contains("Label castleName \"Cinder\"", PlayerRun.Show(log, 3));
	}
}
