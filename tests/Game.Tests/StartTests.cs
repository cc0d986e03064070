using Xunit;

public class StartTests
{
	[Fact]
	public void FirstRunAsksForTheInstallSize()
	{
		using (GameRun aRun = new GameRun())
		{
			Assert.True(aRun.WaitFor("InstallMode/Title_Word"), aRun.Log.ToString());
		}
	}
}
