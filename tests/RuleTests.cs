/*
 * xUnit checks of the game rules, each driven through the inherited helpers: Do sends text
 * commands (move, press, click, wait, collide) to the running game, and Shown, Find, Child and
 * Playing read back what appears on screen. Some tests first store progress and reboot the host so
 * that play starts from a chosen level and car. The final test also checks the portal encryption
 * round trip, then boots against a local portal to see the downloaded ad settings.
 */
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using SimpleJSON;
using TELSANIA;
using UnityEngine;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests : GameTest
{
	/// <summary>
	/// The prefs are saved before Host.Boot, so the rebooted game starts from exactly these four
	/// values.
	/// </summary>
	private static void SaveProgress(int currentLevel, int selectableLevels, int currentCar, int selectableCars)
	{
		ObscuredPrefs.SetInt("currentLevel", currentLevel);
		ObscuredPrefs.SetInt("selectableLevels", selectableLevels);
		ObscuredPrefs.SetInt("currentCar", currentCar);
		ObscuredPrefs.SetInt("selectableCars", selectableCars);
		ObscuredPrefs.Save();
		Host.Boot();
	}

	[Fact]
	public void ParkingNeedsTheBayCloseAlignedAndAStop()
	{
		PlayLevel();
		string car = Player.name;
		// Each of the first four moves breaks one parking condition in turn: a 3.25 offset,
		// heading 0, heading 270, then a wheel still moving at -0.5. Parking1 stays shown through
		// all of them.
		Do($"velocity {car}/WheelFR 0 0", $"move {car} 3.25 -4 90");
		Assert.True(Shown("Parking1"));
		Do($"move {car} 3 -4 0");
		Assert.True(Shown("Parking1"));
		Do($"move {car} 3 -4 270");
		Assert.True(Shown("Parking1"));
		Do($"velocity {car}/WheelFR -0.5 0", $"move {car} 3 -4 90");
		Assert.True(Shown("Parking1"));
		// A 0.1 offset and a 5-degree tilt with a stopped wheel still count, so Parking1 hides.
		// Reaching the finish afterwards keeps the game running because the other bays remain.
		Do($"velocity {car}/WheelFR 0 0", $"move {car} 3.1 -4 95");
		Assert.False(Shown("Parking1"));
		Do($"move {car} 6 5.3 0");
		Assert.True(Game.isGameRunning());
	}

	[Fact]
	public void FinishLineCountsOnlyAheadOfTheCarOnceTheBaysAreDone()
	{
		PlayLevel();
		// Before ParkAll, the car pointing forward (heading 0) at the finish does not end the
		// game. After ParkAll, a heading of 180 still does not.
		Do($"move {Player.name} 6 5.3 0");
		Assert.True(Game.isGameRunning());
		ParkAll();
		Do($"move {Player.name} 6 5.3 180");
		Assert.True(Game.isGameRunning());
		Do($"move {Player.name} 6 5.3 0");
		Assert.False(Game.isGameRunning());
	}

	[Fact]
	public void UnlockingFollowsTheHighestLevelPassed()
	{
		// Passing level 1 with 3 unlocked only advances currentLevel to 2. Passing level 4 with 4
		// unlocked raises selectableLevels to 5 and unlocks and selects car 3.
		SaveProgress(1, 3, 2, 2);
		PlayLevel();
		Finish();
		Assert.Equal(3, Game.selectableLevels);
		Assert.Equal(2, Game.currentLevel);
		Assert.Equal(2, Game.selectableCars);
		SaveProgress(4, 4, 2, 2);
		PlayLevel();
		Finish();
		Assert.Equal(5, Game.selectableLevels);
		Assert.Equal(3, Game.selectableCars);
		Assert.Equal(3, Game.currentCar);
	}

	[Fact]
	public void PagesStopAtTheirEndsAndShowTheCurrentLevel()
	{
		// With selectableCars 2, the right arrow stops at car 2 and hides itself. Level 7 opens on
		// Page2, and the pages sit 1170 apart.
		SaveProgress(7, 7, 1, 2);
		Do("wait 4", "click PlayTitle", "click PlayInstructions");
		Do("click RightCarSelectButton");
		Assert.Equal(2, Game.currentCar);
		Do("click RightCarSelectButton", "click RightCarSelectButton");
		Assert.Equal(2, Game.currentCar);
		Assert.False(Shown("RightCarSelectButton"));
		Do("click PlayGarage");
		Assert.Equal(0, Find("Page2").GetComponent<RectTransform>().anchoredPosition.x);
		Assert.Equal(-1170, Find("Page1").GetComponent<RectTransform>().anchoredPosition.x);
		Assert.True(Shown("Level7Button/Highlight"));
		Do("click LeftLevelSelectButton", "wait 1.1", "click LeftLevelSelectButton", "wait 1.1");
		Assert.Equal(0, Find("Page1").GetComponent<RectTransform>().anchoredPosition.x);
		Assert.Equal(1170, Find("Page2").GetComponent<RectTransform>().anchoredPosition.x);
	}

	[Fact]
	public void TouchButtonsSetTheirOwnFlag()
	{
		PlayLevel();
		// Brake maps to isSpacePress and Gear to isDownPress. The count check proves that a press
		// sets no other flag.
		foreach ((string button, System.Func<bool> flag) in new (string, System.Func<bool>)[]
		{
			("Acceleration", () => Game.isUpPress), ("Brake", () => Game.isSpacePress), ("Gear", () => Game.isDownPress),
			("TiltLeft", () => Game.isLeftPress), ("TiltRight", () => Game.isRightPress),
		})
		{
			Do("press " + button);
			Assert.True(flag());
			Assert.Equal(1, new[] { Game.isUpPress, Game.isSpacePress, Game.isDownPress, Game.isLeftPress, Game.isRightPress }.Count(f => f));
			Do("release " + button);
			Assert.False(flag());
		}
	}

	[Fact]
	public void KeysAreReadOnlyWhileTheGameRuns()
	{
		// W is ignored on the title screen and while paused. A second PauseButton click resumes
		// the game, and then W counts.
		Do("wait 4", "keydown W");
		Assert.False(Game.isUpPress);
		PlayLevel();
		Do("click PauseButton", "keydown W");
		Assert.False(Game.isUpPress);
		Do("click PauseButton", "keydown W");
		Assert.True(Game.isUpPress);
		Do("keyup W");
		Assert.False(Game.isUpPress);
	}

	[Fact]
	public void BotsSteerBackToTheirLaneOrTowardTheirWaypoint()
	{
		PlayLevel();
		BotController lane = Bots.First(b => !b.isStatic && !b.followsWaypoints);
		lane.name = "Lane";
		Vector3 start = lane.transform.position;
		// A bot offset by +0.5 steers its front wheel to 30 degrees, and by -0.5 to 330, that is
		// -30. Back on the lane, the wheel returns to 0.
		Do($"move Lane {start.x} {start.y + 0.5f}", "wait 0.1");
		Assert.Equal(30, Child(lane, "WheelFL").localEulerAngles.z, 2);
		Do($"move Lane {start.x} {start.y - 0.5f}", "wait 0.1");
		Assert.Equal(330, Child(lane, "WheelFL").localEulerAngles.z, 2);
		Do($"move Lane {start.x} {start.y}", "wait 0.1");
		Assert.Equal(0, Child(lane, "WheelFL").localEulerAngles.z, 2);
		BotController follower = Bots.Single(b => b.followsWaypoints);
		follower.name = "Follower";
		Do("move Follower 0 6 0", "wait 0.1");
		Assert.Equal(330, Child(follower, "WheelFL").localEulerAngles.z, 2);
		Assert.True(Child(follower, "WheelFL").GetComponent<Rigidbody2D>().velocity.magnitude > 0);
	}

	[Fact]
	public void OnlyABotWithoutSensorDrivesOnAfterThePlayerLeavesIt()
	{
		PlayLevel();
		BotController plain = Bots.First(b => !b.isStatic && !b.hasSenzor);
		BotController senzor = Bots.First(b => !b.isStatic && b.hasSenzor && !b.followsWaypoints);
		plain.name = "Plain";
		senzor.name = "Watcher";
		// Both bots are hit, but only the one without a sensor plays Impact1. Only that bot is
		// moving 2.1 s after the player separates; the sensor bot stays still.
		Do("collide Player Plain/BotBody", "collide Player Watcher/BotBody");
		Assert.Contains("Impact1", Playing(plain.gameObject));
		Do("separate Player Plain/BotBody", "separate Player Watcher/BotBody", "wait 2.1");
		Assert.True(Child(plain, "WheelFL").GetComponent<Rigidbody2D>().velocity.magnitude > 0);
		Assert.Equal(0, Child(senzor, "WheelFL").GetComponent<Rigidbody2D>().velocity.magnitude, 3);
	}

	[Fact]
	public void PortalAnswersAreEncryptedAndReadByIndex()
	{
		// encrypt hides the text in "p". Decrypting needs both "tim" and "p".
		JSONClass sent = Encryption.encrypt("{\"q\":\"mobile-ads\"}");
		Assert.DoesNotContain("mobile-ads", sent["p"].Value);
		Assert.Equal("{\"q\":\"mobile-ads\"}", Encryption.decrypt(sent["tim"], sent["p"]));
		using (var portal = GamePortal.Portal.Start(PortalPort))
		{
			// The game boots while the portal is running, and the one-second wait lets the ad
			// settings arrive.
			Host.Boot();
			Do("wait 1");
			Assert.Equal(5, VB_Controller.adsImageBigMobile.delay);
			Assert.Equal(new[] { "market://details?id=example.game.one", "market://details?id=example.game.two" }, VB_Controller.adsImageBigMobile.links);
			Assert.Single(VB_Controller.adsImageSmallMobile.links);
		}
	}
}
