/*
 * Points the player at a free local port with no listener, taps the title screen, then checks the
 * sign-in request, the connection attempts and the final not-responding popup.
 */
using Xunit;

public class TitleTests
{
	[Fact]
	public void TitleRequestsSignInAndConnectsToTheLobby()
	{
		int port = PlayerRun.FreePort();	// nothing listens there
		string log = PlayerRun.Player("--server 127.0.0.1 --port " + port,
			"wait 7\nshow\ntap btn_touch_screen\nwait 1\nshow\nwait 3\nshow");
		// Cutting at the first show drops startup output, so these checks only see screen dumps.
		string title = log.Substring(log.IndexOf("> show"));
		Assert.Contains("Container Title", title);
		Assert.Contains("Button btn_touch_screen", title);
		Assert.Contains("live login requested", log);
		Assert.Equal(3, PlayerRun.Count(log, "Try to connecting..127.0.0.1:" + port));	// two retries, then the error
		Assert.DoesNotContain("Exception:", log);
		Assert.Contains("[popup] Window MsgPopup", log.Substring(log.LastIndexOf("> show")));
		Assert.Contains("Server is not responding", log.Substring(log.LastIndexOf("> show")));
	}
}
