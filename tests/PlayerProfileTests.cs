/*
 * Tests that GameManager writes its profile to SaveFile and reads it back. A first start writes a
 * default profile, and a later start returns the values changed before Save. Debug mode discards
 * an existing save, and a file holding some other serialized type is replaced by a fresh profile.
 * Each test clears the engine between starts so that the second manager's values can only come
 * from the file.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Xunit;

public class PlayerProfileTests : EngineTest
{
	[Fact]
	public void FirstStartSavesNewProfileAndNextStartLoadsIt()
	{
		GameManager first = StartGameManager();

		Assert.True(File.Exists(SaveFile));
		Assert.Equal(1, first.level);
		Assert.Equal(0, first.credits);
		Assert.Equal(new[] { 5, 5, 5, 5 }, first.powerups);
		Assert.All(first.powerupUpgrades, upgrades => Assert.Equal(new[] { 1, 1, 1 }, upgrades.intArray));
		Assert.True(first.colorsPurchased[0].boolArray[0]);
		// Only one colour is owned by default: the first colour of the first body, checked just
		// above.
		Assert.Equal(1, CountOwned(first));
		Assert.Equal(GameColors.BodyColor.White, first.player1.bodyColor);
		Assert.Equal(GameColors.EmissionColor.Blue, first.player1.emissionColor);

		first.credits = 750;
		first.level = 4;
		first.player1.emissionColor = GameColors.EmissionColor.Red;
		// Save has to run before the clear; values set after it would not reach the second start.
		first.Save();
		UnityEngine.Engine.Clear();

		GameManager second = StartGameManager();
		Assert.Equal(750, second.credits);
		Assert.Equal(4, second.level);
		Assert.Equal(GameColors.EmissionColor.Red, second.player1.emissionColor);
	}

	[Fact]
	public void DebugModeDeletesTheSaveFirst()
	{
		GameManager first = StartGameManager();
		first.credits = 750;
		first.Save();
		UnityEngine.Engine.Clear();

		GameManager second = StartGameManager(debugMode: true);

		Assert.Equal(0, second.credits);
	}

	[Fact]
	public void SaveFileHoldingAnotherTypeIsRefusedAndANewProfileSaved()
	{
		// BinaryFormatter writes a List<string> here, so the file holds valid serialized data that
		// is not a profile.
		using (FileStream file = File.Create(SaveFile))
			new BinaryFormatter().Serialize(file, new List<string> { "not a profile" });

		GameManager first = StartGameManager();
		Assert.Equal(1, first.level);
		Assert.Equal(0, first.credits);
		first.credits = 750;
		first.Save();
		UnityEngine.Engine.Clear();

		// Getting 750 back shows that the replacement profile went to the same file and is read on
		// the next start.
		Assert.Equal(750, StartGameManager().credits);
	}

	/// <summary>
	/// Counts every true entry across all bodies' colour arrays.
	/// </summary>
	private static int CountOwned(GameManager gameManager)
	{
		int owned = 0;
		foreach (BoolArray body in gameManager.colorsPurchased)
			foreach (bool colour in body.boolArray)
				if (colour)
					owned++;
		return owned;
	}
}
