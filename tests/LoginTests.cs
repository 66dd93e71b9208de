/*
 * Runs a player script twice against one local server with the same live login. The first run must
 * create a castle and land on Home; the second must skip castle creation, fetch achievements and
 * still reach Home.
 */
using Xunit;

public class LoginTests
{
	[Fact]
	public void NewLiveIdCreatesCastleThenLogsStraightHome()
	{
		using PlayerRun.Server server = new PlayerRun.Server();
		// Replace inserts a show just before tapping createBtn, so the creation screen and its
		// nation labels are dumped before the castle request is sent.
		string first = server.Player("live-login", PlayerRun.Login("Stone", 2).Replace("tap createBtn", "show\ntap createBtn") + "show");
		Assert.Contains("Label users2", PlayerRun.Show(first, 1));	// three nations
		Assert.DoesNotContain("users3", PlayerRun.Show(first, 1));
		string home = PlayerRun.LastShow(first);
		Assert.Contains("SendData:CM_CREATECASTLE", first);
		Assert.Contains("Container MonsterWarz", home);
		Assert.Contains("Label MenuName \"Home\"", home);
		Assert.DoesNotContain("Container Create Castle", home);

		string second = server.Player("live-login", PlayerRun.Login() + "show");
		Assert.DoesNotContain("CM_CREATECASTLE", second);
		Assert.Contains("Packet Processed SM_GETACHIEVEMENT", second);
		Assert.Contains("Container MonsterWarz", PlayerRun.LastShow(second));
		Assert.DoesNotContain("Exception", second);
	}
}
