using System.IO;
using System.Threading.Tasks;
using Xunit;

// Issue 7: tutorial, home screen, menu, options, log out, delete castle, change nation, escape.
public class Issue7JobsTests
{
	/// <summary>
	/// Returns show from the first occurrence of from to the end, or "" when from is absent, so a
	/// later Contains fails as an assertion and does not throw; for example, "x&gt; show y" with
	/// from "&gt; show" gives "&gt; show y".
	/// </summary>
	static string Section(string show, string from)
	{
		int i = show.IndexOf(from);
		// Substring(i) keeps everything after the first match, including later shows, so a check
		// on Section can be met by text from any later screen.
		return i < 0 ? "" : show.Substring(i);
	}

	/// <summary>
	/// Three players start together from prefs at steps 0, 7 and 10, and a fourth from step 3. Each
	/// prefs file is read only after its task's Result, when that player run has returned, so the
	/// step it saved is in the file.
	/// </summary>
	[Fact]
	public void TutorialStepsAdvanceAreKeptAndComplete()
	{
		using PlayerRun.Server server = new PlayerRun.Server();
		// Each seeded prefs line is i, a key and a value separated by tabs, the same form the
		// assertions later look for in the file; p0 starts with no tutorial keys at all.
		string p0 = PlayerRun.Prefs(""), p7 = PlayerRun.Prefs("i\tTutorial_complete\t0\ni\tTutorial_step\t7\n"), p10 = PlayerRun.Prefs("i\tTutorial_complete\t0\ni\tTutorial_step\t10\n");
		// Step 0 from a new castle; step 7 (the battle, where able_button is null) and the last step from kept prefs.
		Task<string> first = Task.Run(() => server.Player("live-t0", PlayerRun.Login("Tut0") + "show\ntap okBtn\ntap InfoBtn\ntap BuildBtn\nwait 1\ntap build_0\nwait 1\ntap okBtn\nwait 1\nshow", "--prefs " + p0));
		// After okBtn the step-7 player goes to battle, then back out through Home and Back before
		// it attacks, so the tutorial step has to survive that detour; p7 is expected to hold step
		// 8 afterwards.
		Task<string> battle = Task.Run(() => server.Player("live-t7", PlayerRun.Login("Tut7") + "tap okBtn\ntap BattleBtn\nwait 2\ntap HomeBtn\ntap BackBtn\ntap attack0\nwait 1\ntap herobtn0\nwait 4\ntap BattleResult\nwait 1\ntap okBtn\nwait 1\nshow", "--prefs " + p7));
		// From step 10, the CrystalBtn tap is expected to end the tutorial: Tutorial_complete in
		// p10 goes from 0 to 1.
		Task<string> last = Task.Run(() => server.Player("live-t10", PlayerRun.Login("Tut10") + "tap okBtn\ntap CrystalBtn\nwait 2\nshow", "--prefs " + p10));
		// Steps 3 to 6 (army, market, refresh, explore), whose highlights lie on the scene's own buttons.
		string p3 = PlayerRun.Prefs("i\tTutorial_complete\t0\ni\tTutorial_step\t3\n");
		// The script has a show after the army screen, one after the market and one at the end,
		// which the checks below reach as Show 1, Show 2 and the last show.
		Task<string> middle = Task.Run(() => server.Player("live-t3", PlayerRun.Login("Tut3") + "tap okBtn\ntap ArmyBtn\nwait 2\nshow\ntap AvailableBtn\nwait 2\n"
			+ "tap monThumb1\nwait 2\ntap summonBtn\nwait 1\ntap OK\nwait 2\ntap btn\ntap okBtn\nwait 1\ntap okBtn\ntap MarketBtn\nwait 2\nshow\ntap okBtn\nwait 1\n"
			+ "tap okBtn\nwait 1\ntap refreshBtn\nwait 2\ntap okBtn\nwait 1\ntap okBtn\ntap HomeBtn\nwait 1\ntap ExploreBtn\nwait 1\nshow", "--prefs " + p3));

		// Result blocks until that player run returns its whole output; the other tasks keep
		// running on the same server meanwhile.
		string log = first.Result;
		// The first show comes straight after login, so the welcome text must appear on that
		// screen or a later one.
		Assert.Contains("Textarea iGUITextarea = \"Welcome, lord!", Section(log, "> show"));
		Assert.DoesNotContain("CM_GETCASTLEINFO", log);	// InfoBtn is not the highlighted button
		// The highlighted build tap has to reach the server as a real build request.
		Assert.Contains("SendData:CM_STARTBUILDING", log);
		// After the build and okBtn, the final screen is expected to carry the next step's title.
		Assert.Contains("Label lbl_title \"Collect\"", PlayerRun.LastShow(log));
		// Finishing step 0 saves step 1 to p0.
		Assert.Contains("i\tTutorial_step\t1", File.ReadAllText(p0));

		string log7 = battle.Result;
		// From step 7, the battle and its result are expected to lead to the step titled Colonies,
		// with step 8 saved.
		Assert.Contains("Label lbl_title \"Colonies\"", PlayerRun.LastShow(log7));
		Assert.Contains("i\tTutorial_step\t8", File.ReadAllText(p7));

		string log10 = last.Result;
		// The completion message, the final title and Tutorial_complete 1 must all come from the
		// single CrystalBtn tap.
		Assert.Contains("All tutorial complete OK", log10);
		Assert.Contains("Label lbl_title \"Tutorial complete\"", PlayerRun.LastShow(log10));
		Assert.Contains("i\tTutorial_complete\t1", File.ReadAllText(p10));
		// The pattern matches a quoted raw key such as "t7start1", "t3title", "t10end2" or
		// "success" anywhere in the three logs.
		Assert.DoesNotMatch("\"t(\\d+(title|start\\d+|end\\d+)|success)\"", log + log7 + log10);	// no tutorial key shows as its name
		// Any printed exception text in the three logs fails the test, even when the runs
		// otherwise end normally.
		Assert.DoesNotContain("Exception", log + log7 + log10);

		// middle is awaited last, after the other three logs have been checked.
		string log3 = middle.Result;
		Assert.Contains("ProgressBar touchbox_mid", PlayerRun.Show(log3, 1));	// on the army's draft tab
		Assert.Contains("\"The market sells monsters", PlayerRun.Show(log3, 2));
		Assert.DoesNotContain("touchbox_draft", PlayerRun.Show(log3, 2));	// the army's highlight left with the army
		// The last show follows ExploreBtn, so that screen's button has to be present.
		Assert.Contains("Button childBtn7", PlayerRun.LastShow(log3));
		// The run starts at step 3, and after explore the saved step is expected to be 6.
		Assert.Contains("i\tTutorial_step\t6", File.ReadAllText(p3));
		Assert.DoesNotContain("Exception", log3);
	}

	/// <summary>
	/// Login passes nation 2 for this castle. The first show is checked for the home counters, and
	/// the output after the HomeBtn tap is checked for a mail-count request.
	/// </summary>
	[Fact]
	public void HomeScreenShowsCastleAndHomeButtonReturns()
	{
		using PlayerRun.Server server = new PlayerRun.Server();
		string log = server.Player("live-home", PlayerRun.Login("Home1", 2) + "show\ntap BuildBtn\nwait 1\ntap HomeBtn\nwait 1\nshow", "--prefs " + PlayerRun.Prefs());
		// Section keeps everything from the first show on, so the home checks can also be met by
		// the second show.
		string home = Section(log, "> show");
		Assert.Matches("Label rank \"\\d+\"", home);
		Assert.Contains("Label score \"0\"", home);
		Assert.Contains("Label lblCurOwn \"Own 1 / 20\"", home);
		Assert.Contains("Label lblCurOwnHero \"Own 1 / 20\"", home);
		Assert.Contains("Label lbl_position", home);
		Assert.Contains("Image armyThumb image=monster/", home);
		// If the "> tap HomeBtn" echo is missing, IndexOf returns -1 and Substring throws, so the
		// test errors instead of failing that assertion.
		Assert.Contains("SendData:CM_GETNEWMAILCOUNTS", log.Substring(log.IndexOf("> tap HomeBtn")));
		string last = PlayerRun.LastShow(log);
		Assert.Contains("Label MenuName \"Home\"", last);
		Assert.Contains("Container MonsterWarz", last);
		// Build View must be absent from the last show, so Home is expected to replace the build
		// screen and not to sit above it.
		Assert.DoesNotContain("Container Build View", last);
		Assert.DoesNotContain("Exception", log);
	}

	[Fact]
	public void MenuBackAndHomeWalkTheStacks()
	{
		using PlayerRun.Server server = new PlayerRun.Server();
		string log = server.Player("live-menu", PlayerRun.Login("Menu1") + "show\ntap BuildBtn\nwait 1\ntap ResBtn\nwait 1\nshow\ntap BackBtn\nwait 1\nshow\ntap BackBtn\nwait 1\nshow", "--prefs " + PlayerRun.Prefs());
		// Splitting on "> show" puts the output before the first show in shows[0]. The four
		// screens are then shows[1] to shows[4] in order: home, Research, Build after one Back,
		// and Home after a second Back.
		string[] shows = log.Split("> show");
		Assert.DoesNotContain("Button BackBtn", shows[1]);	// home: Option, no Back
		Assert.Contains("Button OptionBtn", shows[1]);
		Assert.Contains("Label MenuName \"Research\"", shows[2]);
		Assert.Contains("Button BackBtn", shows[2]);
		Assert.DoesNotContain("Button OptionBtn", shows[2]);
		Assert.Contains("Label MenuName \"Build\"", shows[3]);
		Assert.Contains("Button BackBtn", shows[3]);
		Assert.Contains("Label MenuName \"Home\"", shows[4]);
		Assert.DoesNotContain("Button BackBtn", shows[4]);
		Assert.Contains("Button OptionBtn", shows[4]);
		Assert.DoesNotContain("Exception", log);
	}

	/// <summary>
	/// Sound and notifications are switched off, then the options are closed with Home and
	/// reopened. The OFF labels at the show must therefore come from kept state, and the prefs file
	/// must hold 0 for both.
	/// </summary>
	[Fact]
	public void OptionsSwitchesHoldAcrossReopening()
	{
		using PlayerRun.Server server = new PlayerRun.Server();
		string prefs = PlayerRun.Prefs();
		string log = server.Player("live-opt", PlayerRun.Login("Opt1") + "tap OptionBtn\nwait 1\ntap btnSound\ntap btnNoti\ntap HomeBtn\nwait 1\ntap OptionBtn\nwait 1\nshow\ntap gotoCafe\nwait 1\nshow", "--prefs " + prefs);
		string opts = Section(log, "> show");
		Assert.Contains("Button btnSound \"OFF\"", opts);
		Assert.Contains("Button btnNoti \"OFF\"", opts);
		// The Colonies help text can match in the section after gotoCafe, because Section takes in
		// the second show too.
		Assert.Contains("Label iGUILabel \"Colonies\"", opts);
		Assert.Contains("You can collect from colonies every", opts);
		Assert.Contains("i\tSoundOption\t0", File.ReadAllText(prefs));
		Assert.Contains("i\tPushOption\t0", File.ReadAllText(prefs));
		// The last show follows gotoCafe and has to carry the CS CODE label.
		Assert.Contains("CS CODE : ", PlayerRun.LastShow(log));
		Assert.DoesNotContain("Exception", log);
	}

	[Fact]
	public void LogOutGoesToServerListAndLogsInAgain()
	{
		using PlayerRun.Server server = new PlayerRun.Server();
		string log = server.Player("live-out", PlayerRun.Login("Out1") + "tap OptionBtn\nwait 1\ntap logout\nwait 1\nshow\ntap server0\nwait 3\nshow\ntap top_btnLogout\nwait 1\nshow", "--prefs " + PlayerRun.Prefs());
		// shows[1] follows logout (server list), shows[2] follows picking server0 (home again),
		// and shows[3] follows top_btnLogout (server list again).
		string[] shows = log.Split("> show");
		Assert.Contains("Container ServerSelect", shows[1]);
		Assert.DoesNotContain("Container MonsterWarz", shows[1]);
		Assert.Contains("Label MenuName \"Home\"", shows[2]);
		Assert.Contains("Button OptionBtn", shows[2]);
		Assert.DoesNotContain("Button BackBtn", shows[2]);
		Assert.Contains("Container ServerSelect", shows[3]);
		Assert.DoesNotContain("Exception", log);
	}

	[Fact]
	public void DeleteCastleNeedsItsNameThenLogsOut()
	{
		using PlayerRun.Server server = new PlayerRun.Server();
		// The first confirm uses the wrong name Del2 and the second uses the right name Del1;
		// after the second, the player is expected back at the server list and, once logged in
		// again, at the prologue.
		string log = server.Player("live-del", PlayerRun.Login("Del1") + "tap InfoBtn\nwait 2\ntap deleteBtn\ntap okBtn\ntype tf Del2\ntap DeleteConfirm/btn\nwait 1\nshow\ntap MsgPopup/btn\ntap deleteBtn\ntap okBtn\ntype tf Del1\ntap DeleteConfirm/btn\nwait 2\nshow\ntap MsgPopup/btn\nwait 1\nshow\ntap server0\nwait 3\nshow", "--prefs " + PlayerRun.Prefs());
		string[] shows = log.Split("> show");
		Assert.Contains("MsgText = \"Castle Name is incorrect\"", shows[1]);
		// The wrong-name confirm happens before the first show, so shows[0] holding no delete
		// request proves that the mismatch sent nothing.
		Assert.DoesNotContain("CM_DELETECASTLE", shows[0]);
		Assert.Contains("MsgText = \"Your castle has been deleted.\"", shows[2]);
		// The server log confirms that the right-name delete reached the server from this live id.
		Assert.Contains("recv CM_DELETECASTLE from live-del", server.Log);
		Assert.Contains("Container ServerSelect", shows[3]);
		Assert.Contains("Container Prologue", shows[4]);	// no castle any more
		Assert.DoesNotContain("Exception", log);
	}

	[Fact]
	public void ChangeNationNeedsAPickThenLogsOut()
	{
		using PlayerRun.Server server = new PlayerRun.Server();
		string log = server.Player("live-nat", PlayerRun.Login("Nat1", 2) + "tap OptionBtn\nwait 1\ntap ChangeNation\ntap okBtn\nwait 1\ntap createBtn\nwait 1\nshow\ntap MsgPopup/btn\ntap eleBtn0\ntap createBtn\nwait 2\nshow\ntap server0\nwait 3\ntap InfoBtn\nwait 2\nshow", "--prefs " + PlayerRun.Prefs());
		// The first createBtn comes before any nation is picked; eleBtn0 is picked before the
		// second createBtn.
		string[] shows = log.Split("> show");
		Assert.Matches("Label users0 \"\\d+\"", shows[1]);
		Assert.Contains("MsgText = \"Please Select Nation\"", shows[1]);	// error 503
		// Joining the two sections accepts the request whether it was sent with the first
		// createBtn or only with the second.
		Assert.Contains("SendData:CM_SEEKASYLUM", shows[1] + shows[2]);
		// The server log has to show a result of 0 for the nation change.
		Assert.Contains("send SM_PREPAREASYLUM result 0", server.Log);
		Assert.Contains("Container ServerSelect", shows[2]);
		// After logging in again, the castle info is expected to show thumb_elemental_txt_1
		// following the eleBtn0 pick.
		Assert.Contains("Image elemental image=thumb_elemental_txt_1", shows[3]);
		Assert.DoesNotContain("Exception", log);
	}

	[Fact]
	public void EscapeClosesPopupGoesBackOrAsksToLeave()
	{
		using PlayerRun.Server server = new PlayerRun.Server();
		string log = server.Player("live-esc", PlayerRun.Login("Esc1") + "tap BuildBtn\nwait 1\ntap build_8\nwait 1\nescape\nwait 1\nescape\nwait 1\nshow\ntap InfoBtn\nwait 2\ntap deleteBtn\nescape\nwait 1\nshow\n"
			+ "tap deleteBtn\ntap okBtn\ntype tf Wrong\ntap DeleteConfirm/btn\nwait 1\ntap MsgPopup/btn\nwait 1\nshow\ntap HomeBtn\nwait 1\nescape\nwait 1\nshow\nandroid AndroidEscape\nwait 1", "--prefs " + PlayerRun.Prefs());
		// The first escape closes build_8's popup and the second goes back from Build, so shows[1]
		// is home. The escape after deleteBtn must leave no popup on the Castle screen in
		// shows[2].
		string[] shows = log.Split("> show");
		Assert.Contains("Label MenuName \"Home\"", shows[1]);
		Assert.Contains("Button OptionBtn", shows[1]);
		Assert.DoesNotContain("Button BackBtn", shows[1]);
		Assert.DoesNotContain("[popup]", shows[2]);
		Assert.Contains("Label MenuName \"Castle\"", shows[2]);
		// The gold error closed by Escape is gone: OK on the next message neither acts on it nor shows that again.
		Assert.DoesNotContain("[popup]", PlayerRun.Show(log, 3));
		// shows[3] runs from the third show to the fourth, so it takes in the HomeBtn tap and the
		// escape on home, which has to open the quit dialog.
		Assert.Contains("exit dialog: Are you sure you want to quit?", shows[3]);
		// The Android escape comes after the fourth show, and home has to still be the menu up to
		// that point.
		Assert.Contains("Label MenuName \"Home\"", shows[4]);
		Assert.Contains("Application.Quit", shows[4]);	// the dialog's Yes, as the Java side sends it
		Assert.DoesNotContain("Exception", log);
	}
}
