using Xunit;

public class SmokeTests : GameTest
{
	[Fact]
	public void Tutorial_passes_on_column_zero()
	{
		Start(false);
		Drop(0, 0);
		Wait(8);
		Assert.Equal(1, appData.activeGameData.tutorialID);
	}
}
