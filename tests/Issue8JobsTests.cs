// Issue 8: crystal shop and purchases, AP and resource buying, notices, music, native callbacks, the
// FPS counter and iTween samples (one test a job), through the player's scene and the server stand-in.
using System.Diagnostics;
using System.Globalization;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

// A process of the repo's (the player or the server stand-in) fed line by line while it runs, so a
// test can wait for what one player printed before another acts.
sealed class Live : IDisposable
{
	/// <summary>
	/// The child process; its redirected stdin takes command lines, and both its stdout and stderr
	/// feed output.
	/// </summary>
	readonly Process p;
	/// <summary>
	/// Shared by the two read handlers, which run on other threads, and by Log, so every access
	/// takes the lock on it.
	/// </summary>
	readonly StringBuilder output = new StringBuilder();

	/// <summary>
	/// project is a path below the folder holding Game.sln. For example, "stubs/GameServer"
	/// resolves to stubs/GameServer/bin/Debug/net10.0/GameServer.dll, which must already be built.
	/// </summary>
	public Live(string project, string args)
	{
		DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory);
		// Walks up from the test binaries until Game.sln is found; at the file system root
		// d.Parent is null and the next check throws, so the tests must run below the solution
		// folder.
		while(!File.Exists(Path.Combine(d.FullName, "Game.sln")))
			d = d.Parent;
		string dll = Path.Combine(d.FullName, project, "bin", "Debug", "net10.0", Path.GetFileName(project) + ".dll");
		// The working directory is the solution folder, so relative paths in args resolve from
		// there. UseShellExecute false is what allows the three redirections.
		p = Process.Start(new ProcessStartInfo("dotnet", "\"" + dll + "\" " + args) {
			RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
			UseShellExecute = false, WorkingDirectory = d.FullName });
		// Each line arrives without its newline and AppendLine adds it back, so WaitFor can match
		// text that ends in "\n", such as "> wait 0\n". At end of stream e.Data is null and only a
		// newline is added.
		p.OutputDataReceived += (s, e) => { lock(output) output.AppendLine(e.Data); };
		p.ErrorDataReceived += (s, e) => { lock(output) output.AppendLine(e.Data); };
		// Both handlers are attached before reading begins, so the first lines the process prints
		// reach output.
		p.BeginOutputReadLine();
		p.BeginErrorReadLine();
	}

	/// <summary>
	/// A copy of everything printed so far; later calls return more while the process keeps
	/// running.
	/// </summary>
	public string Log { get { lock(output) return output.ToString(); } }

	public void Write(string lines)
	{
		// Carriage returns are removed and a final newline is added, so a multi-line script
		// arrives as separate commands. Flush sends it at once, because the process reads while
		// the test is waiting.
		p.StandardInput.Write(lines.Replace("\r", "") + "\n");
		p.StandardInput.Flush();
	}

	/// <summary>Waits until the output holds that text n times; false after the timeout.</summary>
	public bool WaitFor(string text, int n = 1, int seconds = 60)
	{
		// Polls every 100 ms, so the default 60 seconds gives 600 checks. Split count minus one is
		// the number of occurrences: two matches cut the log into three pieces.
		for(int i = 0; i < seconds * 10; i++) {
			if(Log.Split(text).Length - 1 >= n)
				return true;
			Thread.Sleep(100);
		}
		return false;
	}

	/// <summary>Ends the player (quit) and returns all it printed.</summary>
	public string Quit()
	{
		Write("quit");
		// Closing stdin after quit gives a process that is still reading an end of input.
		p.StandardInput.Close();
		// After 20 s the whole process tree is killed. The following WaitForExit with no timeout
		// also waits for the redirected output to drain, so Log is complete when it is returned.
		if(!p.WaitForExit(20000))
			p.Kill(true);
		p.WaitForExit();
		return Log;
	}

	public void Dispose()
	{
		// Kills the whole process tree when a test ends early, such as after a failed assertion,
		// so no player or server outlives the test; after Quit the process has already exited and
		// is only disposed.
		if(!p.HasExited)
			p.Kill(true);
		p.Dispose();
	}
}

/// <summary>
/// Most tests run one script per player through PlayerRun.Server and check sections split at "&gt;
/// show". The unpaid purchase test also talks to the game port itself with packets it builds.
/// </summary>
public class Issue8JobsTests
{
	// A new castle (10 crystals, full AP) on the home screen, then the taps; returns all the player printed.
	static string Play(PlayerRun.Server server, string liveId, string castle, string taps, int nation = 1)
	{
		// Each call gets a new prefs file, so a second Play with the same liveId starts without
		// the options kept by the first.
		return server.Player(liveId, PlayerRun.Login(castle, nation) + taps, "--prefs " + PlayerRun.Prefs());
	}

	[Fact]
	public void CrystalShopAsksBuffsThenProductsAndListsRowsWithPrices()
	{
		using PlayerRun.Server server = new PlayerRun.Server();
		string log = Play(server, "live-shop", "Shop", "tap CrystalBtn\nwait 2\nshow");
		string shop = PlayerRun.LastShow(log);
		// The buff list request is expected to come before the product list request.
		Assert.True(log.IndexOf("SendData:CM_GETCASHBUFFLIST") < log.IndexOf("SendData:CM_CASHLIST"));
		Assert.Contains("Container CrystalShop", shop);
		Assert.Contains("Label 1 \"Buy Gold\"", shop);
		// The expected text includes the newline and eight-space indent of the show layout, so the
		// two labels must be adjacent and in this order.
		Assert.Contains("Label 1 \"Attack +10%\"\n        Label 2 \"20 Crystals\"", shop);
		Assert.Contains("Button buy9\n        Image iGUIImage image=icon_shop_crystal\n        Label 1 \"1200 Crystals\"\n        Label 2 \"9.99 USD\"", shop);
		Assert.DoesNotContain("Exception", log);
	}

	[Fact]
	public void BuffNeedsItsCrystalsThenShowsActiveAndASecondIsIgnored()
	{
		using PlayerRun.Server server = new PlayerRun.Server();
		// buy4: Attack +10% for 20 crystals (too many); buy6: Defense +10% for 5; then buy4 while active.
		string log = Play(server, "live-buff", "Buff", "tap CrystalBtn\nwait 2\ntap buy4\nwait 1\ntap okBtn\nwait 2\nshow\ntap btn\nwait 1\n"
			+ "tap buy6\nwait 1\nshow\ntap okBtn\nwait 2\nshow\ntap btn\nwait 1\ntap buy4\nwait 1\nshow");
		// shows[1] follows buy4 (20 crystals against 10: refused), and shows[2] is buy6's popup
		// costing 5. shows[3] follows its OK, leaving 10 - 5 = 5 crystals, and shows[4] follows
		// buy4 again while Defense is active.
		string[] shows = log.Split("> show");
		Assert.Contains("Textarea MsgText = \"Not enough Crystal\"", shows[1]);
		Assert.Contains("[popup] Panel ResetPopup", shows[2]);
		Assert.Contains("costs 5 Crystal", shows[2]);
		Assert.Contains("Label crystal \"5\"", shows[3]);
		Assert.Contains("Label 1 \"Defense +10%\"\n        Label 2 \"23h 59m\"", shows[4]);
		Assert.DoesNotContain("Attack +10%", shows[4]);
		Assert.DoesNotContain("[popup]", shows[4]);
		// The refused buy4 and the buy6 make two requests; the last buy4, made while a buff is
		// active, is expected to send none.
		Assert.Equal(2, PlayerRun.Count(log, "SendData:CM_BUYCASHBUFF"));
		// The server log has to show result 3 for the 20-crystal buff refused against 10 crystals.
		Assert.Contains("send SM_BUYCASHBUFF result 3", server.Log);
		Assert.DoesNotContain("Exception", log);
	}

	[Fact]
	public void UnpaidProductPurchaseFailsAndLogsItAndOnlyAPaidOrderGrantsCrystals()
	{
		using PlayerRun.Server server = new PlayerRun.Server(purchasePort: 10111);
		string log = Play(server, "live-cash", "Cash", "tap CrystalBtn\nwait 2\ntap buy7\nwait 3\nshow");
		string shown = PlayerRun.LastShow(log);
		string[] order = { "SendData:CM_CHECKPURCHASESTATE", "SendData:CM_PREPAREPURCHASE_GLOBALGOOGLEMARKET", "Send PG_CS_BUY_ITEM_REG_V4",
			"GoogleIAB: purchase gem100: not paid", "SendData:CM_PURCHASECANCELLED_GLOBALGOOGLEMARKET", "Send PG_CS_BUY_ITEM_ANDROID_RESULT_V4" };
		// Each step must be present and must start before the next; i = 1 compares the
		// purchase-state check with the prepare request, and order[i] names the later step in the
		// failure message.
		for(int i = 1; i < order.Length; i++)
			Assert.True(log.IndexOf(order[i - 1]) >= 0 && log.IndexOf(order[i - 1]) < log.IndexOf(order[i]), order[i]);
		Assert.Contains("Textarea MsgText = \"Purchase Failed\"", shown);
		// The failed order leaves the new castle's 10 crystals unchanged.
		Assert.Contains("Label crystal \"10\"", shown);
		Assert.Contains("register item=gem0.99 paycode=gem100", server.Log);
		Assert.Contains("result buy_seq=0 result=0", server.Log);
		Assert.Contains("recv CM_PURCHASECANCELLED_GLOBALGOOGLEMARKET from live-cash", server.Log);
		Assert.DoesNotContain("Exception", log);

		// The paid branch's server side, as the client sends it: an unpaid order is refused, a paid
		// one grants its crystals once.
		using TcpClient client = new TcpClient("127.0.0.1", server.Game);
		// The raw connection logs in with the same user id as the player above, so it acts on that
		// castle.
		NetworkStream s = client.GetStream();
		Packet login = new Packet(PacketType.CM_LOGIN);
		new CM_LOGIN { userid = "live-cash", language = "en", pushToken = "", phonenumber = "", udid = "", uuid = "" }.Write(ref login);
		// Login is answered with castle info; Ask reads past any other packets until that one
		// arrives, so later requests start from a clean stream.
		Ask(s, login, PacketType.NM_CASTLEINFO);
		Packet prepare = new Packet(PacketType.CM_PREPAREPURCHASE_GLOBALGOOGLEMARKET);
		// An empty user id written at the fixed MAX_USERIDLEN length comes first, then the product
		// id.
		prepare.WriteString("", StrLen.MAX_USERIDLEN);
		prepare.WriteString("gem100");
		// The prepare reply's first int has to be 0 before the purchase packets are sent.
		Assert.Equal(0, Ask(s, prepare, PacketType.SM_PREPAREPURCHASE_GLOBALGOOGLEMARKET).ReadInt());
		string unpaid = "{\"orderId\":\"GPA.1\",\"productId\":\"gem100\",\"purchaseState\":1}";
		// An order with purchaseState 1 is expected to get 44445 back.
		Assert.Equal(44445, Ask(s, Purchase(unpaid), PacketType.SM_PURCHASEANDROID_GLOBALGOOGLEMARKET).ReadInt());
		string paid = "{\"orderId\":\"GPA.2\",\"productId\":\"gem100\",\"purchaseState\":0}";
		// The paid reply reads in order: result 0, then 100 crystals granted, then two longs, then
		// the total 110, which is the castle's 10 plus 100.
		Packet reply = Ask(s, Purchase(paid), PacketType.SM_PURCHASEANDROID_GLOBALGOOGLEMARKET);
		Assert.Equal(0, reply.ReadInt());
		Assert.Equal(100, reply.ReadInt());
		reply.ReadLong();
		reply.ReadLong();	// gold, nuke
		Assert.Equal(110, reply.ReadInt());
		// Sending order GPA.2 a second time must return -901, so one order id grants crystals only
		// once.
		Assert.Equal(-901, Ask(s, Purchase(paid), PacketType.SM_PURCHASEANDROID_GLOBALGOOGLEMARKET).ReadInt());
	}

	/// <summary>
	/// Builds the purchase request: an empty user id at the fixed length, then the order JSON, then
	/// a fixed third string.
	/// </summary>
	static Packet Purchase(string signedData)
	{
		Packet p = new Packet(PacketType.CM_PURCHASEANDROID_GLOBALGOOGLEMARKET);
		p.WriteString("", StrLen.MAX_USERIDLEN);
		p.WriteString(signedData);
		p.WriteString("c2lnbmF0dXJl");
		return p;
	}

	// Sends a request framed as FMNetwork.SendData does; returns the first reply of that type, read past its type.
	static Packet Ask(NetworkStream s, Packet request, PacketType until)
	{
		// The length prefix counts its own 4 bytes plus the packet, so a 30-byte packet goes out
		// as 34 bytes with 34 in front. BitConverter writes it in the machine's byte order.
		byte[] frame = new byte[request.PacketLen + 4];
		BitConverter.GetBytes(frame.Length).CopyTo(frame, 0);
		Array.Copy(request.Buffer, 0, frame, 4, request.PacketLen);
		s.Write(frame);
		// A 5-second read timeout makes a missing reply throw an IOException and not hang the
		// test.
		s.ReadTimeout = 5000;
		while(true) {
			byte[] head = new byte[4];
			s.ReadExactly(head);
			// The reply's length also counts its own 4 bytes, so the body is 4 bytes shorter.
			byte[] body = new byte[BitConverter.ToInt32(head, 0) - 4];
			s.ReadExactly(body);
			Packet p = new Packet(body, 0, body.Length);
			// The first int is the packet type; replies of any other type, such as notices, are
			// read and dropped. The packet returned is already past its type, so callers read its
			// fields next.
			if((PacketType)p.ReadInt() == until)
				return p;
		}
	}

	[Fact]
	public void GoldAndNukeBoughtWithCrystalsUntilTooManyGivesError3()
	{
		using PlayerRun.Server server = new PlayerRun.Server();
		// The nuke and gold buttons leave the home's Option (Cancel closes the first); 3 crystals for gold,
		// then the shop's nuke row asks 9 (the field stops at the 7 left), then gold with none.
		string log = Play(server, "live-res", "Res", "tap nukePurchaseBtn\nwait 1\ntap Cancel\ntap goldPurchaseBtn\nwait 1\ntype nfield 3\nshow\ntap OK\nwait 2\nshow\ntap btn\nwait 1\n"
			+ "tap CrystalBtn\nwait 2\ntap buy2\nwait 1\ntype nfield 9\ntap OK\nwait 2\nshow\ntap btn\nwait 1\ntap goldPurchaseBtn\nwait 1\ntap OK\nwait 2\nshow");
		// shows[1] is the gold popup with 3 crystals typed (3000 gold), and shows[2] is the
		// result. shows[3] is the nuke bought with the 7 crystals left (7000, leaving 0), and
		// shows[4] is gold with none.
		string[] shows = log.Split("> show");
		Assert.Contains("[popup] Panel ResourceBuyPopup \"Buy Gold\"", shows[1]);
		Assert.Contains("Label lblResult \"3000\"", shows[1]);
		Assert.DoesNotContain("Button BackBtn", shows[1]);
		Assert.Contains("Textarea MsgText = \"3000 Gold\\nPurchased\"", shows[2]);
		Assert.Contains("Label gold \"8000\"", shows[2]);
		Assert.Contains("Textarea MsgText = \"7000 Nuke\\nPurchased\"", shows[3]);
		Assert.Contains("Label crystal \"0\"", shows[3]);
		Assert.Contains("Textarea MsgText = \"Not enough Crystal\"", shows[4]);
		// The gold and nuke purchases make two requests; the last gold attempt, with no crystals,
		// is expected to send none.
		Assert.Equal(2, PlayerRun.Count(log, "SendData:CM_BUYRESOURCE"));
		Assert.DoesNotContain("Exception", log);
	}

	[Fact]
	public void ApRechargedOnlyWhenNotFullAndPaid()
	{
		using PlayerRun.Server server = new PlayerRun.Server(tickSeconds: 30);
		// Full AP; then each build takes 1 AP and a recharge costs 5 of the 10 crystals.
		string charge = "tap APChargeBtn\nwait 1\ntap OK\nwait 2\nshow\ntap btn\nwait 1\n";
		// charge holds one show, so shows[1] to shows[4] are the four recharges: at full AP, then
		// after build_0, build_1 and build_2.
		string log = Play(server, "live-ap", "Ap", charge + "tap BuildBtn\nwait 2\ntap build_0\nwait 2\n" + charge
			+ "tap build_1\nwait 2\n" + charge + "tap build_2\nwait 2\n" + charge);
		string[] shows = log.Split("> show");
		Assert.Contains("Textarea MsgText = \"You have FULL AP\"", shows[1]);
		Assert.Contains("Textarea MsgText = \"AP has been Recharged\"", shows[2]);
		// The second recharge refills to 30/30 and takes 5 of 10 crystals. The third leaves 0, and
		// the fourth finds none with 29/30 after one build.
		Assert.Contains("Label APVal \"30/30\"", shows[2]);
		Assert.Contains("Label crystal \"5\"", shows[2]);
		Assert.Contains("Label crystal \"0\"", shows[3]);
		Assert.Contains("Textarea MsgText = \"Not enough Crystal\"", shows[4]);
		Assert.Contains("Label APVal \"29/30\"", shows[4]);
		// Four recharge taps are expected to make only three requests.
		Assert.Equal(3, PlayerRun.Count(log, "SendData:CM_RECHARGEAP"));
		Assert.DoesNotContain("Exception", log);
	}

	[Fact]
	public void BattleNoticeWaitingAtLoginOpensItsPopup()
	{
		using PlayerRun.Server server = new PlayerRun.Server();
		// Creates the defender's castle with no taps, so live-def exists when the attacker looks
		// for a target.
		Play(server, "live-def", "Def", "");
		// The attacker uses nation 2, and its battle list has to offer Def's castle.
		string attack = Play(server, "live-atk", "Atk", "tap BattleBtn\nwait 2\nshow\ntap attack0\nwait 2\ntap herobtn0\nwait 2", 2);
		Assert.Contains("Button castle0 \"Def\"", PlayerRun.LastShow(attack));
		Assert.Contains("SendData:CM_ATTACK", attack);

		// live-def logs in again with castle null and a new prefs file; the notice left by the
		// attack is expected as a popup on the first show and gone after its OK.
		string log = Play(server, "live-def", null, "show\ntap BattleNotifyWindow/OK\nshow");
		string[] shows = log.Split("> show");
		Assert.Matches("\\[popup\\] Window BattleNotifyWindow\n  ScrollView notifyList\n    Textarea iGUITextarea = \"Atk defeated your castle\\.\"", shows[1]);
		Assert.DoesNotContain("[popup]", shows[2]);
		Assert.DoesNotContain("Exception", log);
	}
}

/// <summary>
/// One defending player is kept running as a Live process and fed commands in stages. Between
/// stages, other players act through the server, and WaitFor holds each stage until the defender
/// has printed what the next step needs.
/// </summary>
public class Issue8NoticeJobsTests
{
	/// <summary>
	/// The command line for a player started directly: lobby port, live id and prefs path.
	/// </summary>
	static string Args(int lobby, string liveId, string prefs)
	{
		return "--server 127.0.0.1 --port " + lobby + " --live-id " + liveId + " --prefs " + prefs;
	}

	[Fact]
	public void BannersWhilePlayingForResearchEndAnAttackWithItsResultAndAnAllyAccepting()
	{
		using PlayerRun.Server server = new PlayerRun.Server();
		using Live def = new Live("Player", Args(server.Lobby, "live-bdef", PlayerRun.Prefs()));
		def.Write(PlayerRun.Login("Bdef") + "tap ResBtn\nwait 2\ntap btnResearch1\nwait 1\ntap reshBtn\nwait 1\ntap HomeBtn");
		// Waiting for the echoed HomeBtn tap and for NM_RESEARCHINFO makes sure the research has
		// been processed before the next stage.
		Assert.True(def.WaitFor("> tap HomeBtn") && def.WaitFor("Packet Processed NM_RESEARCHINFO"));
		def.Write("wait 0.5\nshow\ntap ArmyBtn\nwait 2\nwait 0");	// attacked on the army screen
		// Matching "> wait 0\n" with its newline means the whole echo line has been printed, so
		// the attack starts while the defender is on the army screen.
		Assert.True(def.WaitFor("> wait 0\n"));
		string attack = server.Player("live-batk", PlayerRun.Login("Batk", 2) + "tap BattleBtn\nwait 2\ntap attack0\nwait 2\ntap btnStart\nwait 2\nshow", "--prefs " + PlayerRun.Prefs());
		Assert.Contains("SendData:CM_ATTACK", attack);
		Assert.Contains("Label gold \"5400\"", PlayerRun.LastShow(attack));	// the loot: 400 of the defender's 4000 gold
		// The ally's castle is created in the background while the defender waits for its notices.
		Task<string> ally = Task.Run(() => server.Player("live-bally", PlayerRun.Login("Bally"), "--prefs " + PlayerRun.Prefs()));
		// Two NM_BATTLENOTIFY packets have to be processed before the banners are shown and
		// tapped.
		Assert.True(def.WaitFor("Packet Processed NM_BATTLENOTIFY", 2));
		// The three shows here become Show 2, 3 and 4: the banner with Result, the banner after
		// one tap with Close, and nothing after the second tap.
		def.Write("wait 0.5\nshow\ntap Result\nshow\ntap Result\nshow");
		Assert.Contains("SendData:CM_CREATECASTLE", ally.Result);
		def.Write("tap ConquerBtn\nwait 1\ntype iGUITextfield Bally\ntap InviteBtn\nwait 1\ntap HomeBtn");
		// The second "> tap HomeBtn" echo marks the end of the invite commands, so the server log
		// then holds the invite result.
		Assert.True(def.WaitFor("> tap HomeBtn", 2));
		Assert.Contains("send SM_INVITEALLY result 0", server.Log);
		// live-bally logs in again and accepts the order, which is expected to reach the defender
		// as NM_CHANGEALLY.
		server.Player("live-bally", PlayerRun.Login() + "tap ConquerBtn\nwait 1\ntap order_0\nwait 1", "--prefs " + PlayerRun.Prefs());
		Assert.True(def.WaitFor("Packet Processed NM_CHANGEALLY"));
		def.Write("wait 0.5\nshow");
		// Quit returns everything the defender printed, so the shows are read from that one log.
		string log = def.Quit();
		// Show 1 has to be the research-complete banner shown while the player is elsewhere.
		Assert.Contains("Container ScheduleNotify\n    Button ScheduleNotifyBtn\n    Textarea ScheduleNotifyText = \"\"\n    Label targetName \"Research Exploring\"\n    Label lbl \"Completed\"", PlayerRun.Show(log, 1));
		// Ten Fire Imps against ten Water Sprites: equal power, the attacker wins.
		string[] banner = { PlayerRun.Show(log, 2), PlayerRun.Show(log, 3), PlayerRun.Show(log, 4) };
		Assert.Contains("Container BattleNotify\n    Button Result \"Result\"\n    Textarea BattleNotifyText = \"\"\n    Label invader \"Batk\"\n    Label lbl \"has been invaded\"", banner[0]);
		Assert.Contains("Label gold \"3600\"", banner[0]);	// the top bar follows the finance notice
		Assert.Contains("Label 3 \"Qty\"\n        Label 3 \" 7\"", banner[0]);	// the army list follows NM_MONSTER: 10 Water Sprites less 3
		// These notices must each have been processed by the defender after the battle.
		foreach(string notice in new[] { "NM_WEAKNATION", "NM_MONSTER", "NM_NEWMAIL" })
			Assert.Contains("Packet Processed " + notice, log);
		Assert.Contains("Button Result \"Close\"\n    Textarea BattleNotifyText = \"\"\n    Label invader \"Batk\"\n    Label lbl \"has defeated you\"", banner[1]);
		Assert.DoesNotContain("BattleNotify", banner[2]);
		Assert.Contains("Textarea ScheduleNotifyText = \"Bally has accepted the invitation\"", PlayerRun.Show(log, 5));
		Assert.DoesNotContain("Exception", log);
	}

	[Fact]
	public void AnnouncementFromTheServerShowsAfterLogin()
	{
		// A server process is started directly so that it can take --announce; the lobby, game and
		// purchase ports are three free ports.
		int lobby = PlayerRun.FreePort();
		using Live server = new Live("stubs/GameServer", "--lobby " + lobby + " --game " + PlayerRun.FreePort() + " --purchase " + PlayerRun.FreePort()
			+ " --tick-seconds 2 --announce \"Maintenance at 12:00\"");
		// The player is started only after the server has printed listening.
		Assert.True(server.WaitFor("listening"));
		string log = PlayerRun.Player(Args(lobby, "live-ann", PlayerRun.Prefs()), PlayerRun.Login("Ann") + "show\ntap btn\nwait 0.5\nshow");
		Assert.Contains("Packet Processed NM_ANNOUNCEMENT", log);
		// The announcement must be the first show's popup, with its text and OK button in this
		// layout.
		Assert.Contains("[popup] Window MsgPopup \"Message\"\n  ScrollView MsgScroll\n    Textarea MsgText = \"Maintenance at 12:00\"\n  Button btn \"OK\"\n", PlayerRun.Show(log, 1));
		Assert.DoesNotContain("move_jadeshop_btn", PlayerRun.Show(log, 1));
		Assert.DoesNotContain("[popup]", PlayerRun.Show(log, 2) + "\n> ");
		// The server log has to show the announcement sent to this player.
		Assert.Contains("send NM_ANNOUNCEMENT to live-ann", server.Log);
		Assert.DoesNotContain("Exception", log);
	}

	[Fact]
	public void MusicFollowsTheScreenAndTheSoundOptionMutesIt()
	{
		using PlayerRun.Server server = new PlayerRun.Server();
		string prefs = PlayerRun.Prefs();
		string log = server.Player("live-bgm", PlayerRun.Login("Bgm") + "tap BattleBtn\nwait 2\ntap InfoBtn\nwait 2\ntap HomeBtn\nwait 1\ntap OptionBtn\nwait 1\n"
			+ "tap btnSound\ntap BattleBtn\nwait 2\ntap HomeBtn\nwait 1\ntap OptionBtn\nwait 1\ntap btnSound\ntap BattleBtn\nwait 2", "--prefs " + prefs);
		// Keeps only the audio lines, the bgm.Play lines and the btnSound echoes, in their order,
		// so the sequence can be compared as one string.
		string played = string.Join("\n", log.Split('\n').Where(l => l.StartsWith("AudioSource:") || l.StartsWith("bgm.Play") || l == "> tap btnSound"));
		// EndsWith lets anything come before the expected tail. Between the two btnSound taps the
		// music is marked muted, and after the second tap it plays normally again.
		Assert.EndsWith("AudioSource: play Sound/prologue\nAudioSource: play Sound/main\nAudioSource: play Sound/readytobattle\nbgm.Play(cur) : Battle\n"
			+ "AudioSource: play Sound/main\nbgm.Play(cur) : Castle\nbgm.Play(cur) : Help View\n> tap btnSound\nAudioSource: play Sound/readytobattle (muted)\n"
			+ "bgm.Play(cur) : Battle\nAudioSource: play Sound/main (muted)\nbgm.Play(cur) : Help View\n> tap btnSound\nAudioSource: play Sound/readytobattle\nbgm.Play(cur) : Battle", played);
		// Two taps bring SoundOption back to 1 in the prefs file.
		Assert.Contains("i\tSoundOption\t1", File.ReadAllText(prefs));
		Assert.DoesNotContain("Exception", log);
		// Saved off, the music starts muted.
		log = server.Player("live-bgm", "wait 8", "--prefs " + PlayerRun.Prefs("i\tTutorial_complete\t1\ni\tSoundOption\t0\n"));
		Assert.Contains("AudioSource: play Sound/main (muted)", log);
	}

	[Fact]
	public void AndroidGiftIsSentOnTheNextHomeTapAndDialogAnswersReachTheGame()
	{
		using PlayerRun.Server server = new PlayerRun.Server();
		// An empty gift, then one the server has no record of; the third collect asks for a review.
		string prefs = PlayerRun.Prefs("i\tTutorial_complete\t1\ni\tCollectedNumber\t2\n");
		// CollectedNumber starts at 2, so the Collect in this script is the third. Later, then
		// Yes, answers the review alert, and AndroidEscape follows.
		string log = server.Player("live-gift", PlayerRun.Login("Gift") + "android onGetGift\ntap HomeBtn\nwait 1\nshow\ntap btn\n"
			+ "android onGetGift {\"seq\":7,\"gift\":\"gem\"}\ntap CrystalBtn\nwait 2\nshow\ntap btn\ntap HomeBtn\nwait 1\ntap InfoBtn\nwait 1\ntap Collect\nwait 1\n"
			+ "android AlertButtonClicked later\nandroid AlertButtonClicked Yes\nandroid AndroidEscape\nwait 1\nshow", "--prefs " + prefs);
		// Two gift requests are expected, one for each onGetGift.
		Assert.Equal(2, log.Split("SendData:CM_RALRATIAGIFT").Length - 1);
		Assert.Contains("send SM_RALRATIAGIFT result 600", server.Log);
		Assert.Contains("send SM_RALRATIAGIFT result 602", server.Log);
		Assert.Contains("Textarea MsgText = \"The gift data is empty.\"", PlayerRun.Show(log, 1));
		Assert.Contains("Textarea MsgText = \"Ralratia list is not match\"", PlayerRun.Show(log, 2));
		// The unmatched gift leaves crystals at 10.
		Assert.Contains("Label crystal \"10\"", PlayerRun.Show(log, 2));
		Assert.Contains("[Android] alert: Rate the game: Enjoying the game? Please leave a review in the store. [Yes] [Later]", log);
		string answered = log.Substring(log.IndexOf("> android AlertButtonClicked later"));
		// Later comes first, and the Yes after it is expected to print Remind First and open a
		// market link.
		Assert.StartsWith("> android AlertButtonClicked later\n> android AlertButtonClicked Yes\nRemind First\nOpenURL: market://", answered);
		Assert.Contains("> android AndroidEscape\nApplication.Quit", answered);
		// The answers are expected to save Remind as -1.
		Assert.Contains("i\tRemind\t-1", File.ReadAllText(prefs));
		Assert.DoesNotContain("Exception", log);
	}

	[Fact]
	public void FpsCounterAndTweenSamplesRunOnTheirOwnObject()
	{
		using PlayerRun.Server server = new PlayerRun.Server();
		// The scene with the samples comes after the splash; the label is rewritten every half second.
		// SampleInfo's labels and link follow it; the link's tap opens the address on the next OnGUI.
		string log = server.Player("live-fps", "wait 7\nshow\ntap http://itween.pixelplacement.com\nwait 1\nshow");
		// The label shows the rate with exactly two decimals, such as "FPS : 59.87".
		string fps = "Container Samples\n    Label text \"FPS : ([0-9]+\\.[0-9]{2})\"";
		Assert.Matches(fps, PlayerRun.Show(log, 1));
		Assert.Matches(fps, PlayerRun.Show(log, 2));
		Assert.Matches("\n    GUILayout.Label \"iTween can spin, [^\n]*\"\n    GUILayout.Label \"iTween works with [^\n]*\"\n    GUILayout.Button \"http://itween.pixelplacement.com\"\n", PlayerRun.Show(log, 1));
		// The OpenURL line has to appear after the tap, not before it.
		Assert.Contains("OpenURL: http://itween.pixelplacement.com", log.Substring(log.IndexOf("> tap")));
		// MoveSample goes 2 units on x and back, RotateSample a quarter turn on x and back, its
		// easeInOutBack a tenth past either end; a second later both stand elsewhere.
		string[] places = new string[2];
		for(int i = 0; i < 2; i++) {
			// Captures the x position and x rotation, with y and z expected to print as 0.0.
			Match m = Regex.Match(PlayerRun.Show(log, i + 1), "\n    Transform position=\\((-?[0-9.]+), 0\\.0, 0\\.0\\) rotation=\\((-?[0-9.]+), 0\\.0, 0\\.0\\)\n");
			Assert.True(m.Success, PlayerRun.Show(log, i + 1));
			Assert.InRange(float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture), 0f, 2f);
			// A quarter turn is 90, and a tenth past either end is 9, so the rotation stays within
			// -9 to 99 with 0.1 to spare; the position stays within 0 to 2.
			Assert.InRange(float.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture), -9.1f, 99.1f);
			places[i] = m.Value;
		}
		// The two snapshots, taken a second apart, must differ in position or rotation.
		Assert.NotEqual(places[0], places[1]);
		Assert.DoesNotContain("Exception", log);
	}
}
