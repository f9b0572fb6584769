using Xunit;

public class DataTests : GameTest
{
	[Fact]
	public void EncryptedSaveSurvivesARestart()
	{
		Data.Coins = 1234;
		Data.Diamonds = 56;
		Restart();
		Assert.Equal(1234, Data.Coins);
		Assert.Equal(56, Data.Diamonds);
		Assert.DoesNotContain("1234", UnityEngine.PlayerPrefs.GetString("data"));
	}
}
