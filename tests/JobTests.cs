using System.Linq;
using TELSANIA;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>One short test a job, through the example host.</summary>
public class JobTests : GameTest
{
	private static readonly string[] Screens = { "TitleScreen", "InstructionScreen", "CarSelectScreen", "LevelSelectScreen", "GameScreen", "PauseScreen", "TouchControllInterface", "WinScreen", "LostScreen", "CongratulationScreen", "ExitScreen" };

	private static string[] ShownScreens() => Screens.Where(Shown).ToArray();

	[Fact]
	public void StartShowsPreloaderThenTitle()
	{
		Assert.Equal("1.0", Find("PreloaderCanvas/Version").GetComponent<Text>().text);
		Assert.True(Find("PreloaderCanvas/LogoGarvaZo").GetComponent<Image>().enabled);
		Assert.False(Find("PreloaderCanvas/LogoBrightest").GetComponent<Image>().enabled);
		Do("wait 1");
		Assert.Equal(new[] { "Preloader", "MainMenu" }, new[] { SceneManager.GetSceneAt(0).name, SceneManager.GetSceneAt(1).name });
		Do("wait 3");
		Assert.Null(Find("PreloaderCanvas"));
		Assert.Equal(-1, SceneManager.GetSceneByName("Preloader").buildIndex);
		Assert.Equal(new[] { "TitleScreen" }, ShownScreens());
		Assert.StartsWith("MenuMusic", Playing(Find("GameController")).Single());
		Assert.True(VB_Controller.instance);
		Assert.Equal(ScreenOrientation.Landscape, Screen.orientation);
		Assert.True(VB_Controller.instance.googleAds.isBannerViewVisible);
	}

	[Fact]
	public void MenusLeadOnAndBack()
	{
		Do("wait 4", "click PlayTitle");
		Assert.Equal(new[] { "InstructionScreen" }, ShownScreens());
		Do("click PlayInstructions");
		Assert.Equal(new[] { "CarSelectScreen" }, ShownScreens());
		Do("click PlayGarage");
		Assert.Equal(new[] { "LevelSelectScreen" }, ShownScreens());
		Do("click BackButton");
		Assert.Equal(new[] { "CarSelectScreen" }, ShownScreens());
		Do("click BackButton");
		Assert.Equal(new[] { "InstructionScreen" }, ShownScreens());
		Do("click HomeButton");
		Assert.Equal(new[] { "TitleScreen" }, ShownScreens());
	}

	[Fact]
	public void LevelSelectShowsLocksAndPages()
	{
		Do("wait 4", "click PlayTitle", "click PlayInstructions", "click PlayGarage");
		Assert.Equal("7", Find("Level7Button/Number").GetComponent<Text>().text);
		Assert.True(Shown("Level1Button/Highlight"));
		Assert.False(Shown("Level1Button/Lock"));
		Assert.True(Shown("Level2Button/Lock"));
		Do("click Level2Button");
		Assert.Equal(new[] { "LevelSelectScreen" }, ShownScreens());
		Assert.False(Shown("LeftLevelSelectButton"));
		Do("click RightLevelSelectButton", "wait 1.1");
		Assert.Equal(-1170, Find("Page1").GetComponent<RectTransform>().anchoredPosition.x);
		Assert.Equal(0, Find("Page2").GetComponent<RectTransform>().anchoredPosition.x);
		Assert.False(Shown("RightLevelSelectButton"));
		Assert.True(Shown("LeftLevelSelectButton"));
		Do("click Level1Button", "wait 1");
		Assert.True(SceneManager.GetSceneByName("Level 1").buildIndex > 0);
	}

	[Fact]
	public void CarSelectShowsLockedCars()
	{
		Do("wait 4", "click PlayTitle", "click PlayInstructions");
		Assert.Equal("Available from level 5", Find("Car3/Available").GetComponent<Text>().text);
		Assert.False(Shown("Car1/Lock"));
		Assert.True(Shown("Car2/Lock"));
		Assert.Equal(0, Find("Car1").GetComponent<RectTransform>().anchoredPosition.x);
		Do("click RightCarSelectButton");
		Assert.Equal(-1170, Find("Car1").GetComponent<RectTransform>().anchoredPosition.x);
		Assert.Equal(0, Find("Car2").GetComponent<RectTransform>().anchoredPosition.x);
		Assert.Equal(1, Game.currentCar);
	}

	[Fact]
	public void LevelLoadsWithCarAndBots()
	{
		Do("wait 4", "click PlayTitle", "click PlayInstructions", "click PlayGarage", "click PlayLevelSelectScreen", "wait 0.3");
		Assert.True(Find("LoadingScreen/LoadingBackground").GetComponent<Image>().canvasRenderer.GetAlpha() > 0);
		Do("wait 1");
		Assert.Equal(new[] { "Level 1" }, new[] { SceneManager.GetSceneAt(0).name });
		Do("wait 3");
		Assert.Null(Find("LoadingScreen"));
		Assert.Equal(new[] { "GameScreen", "TouchControllInterface" }, ShownScreens());
		Assert.Equal("1", Find("LevelText").GetComponent<Text>().text);
		Assert.Equal("50", Find("LifeText").GetComponent<Text>().text);
		Assert.StartsWith("GameMusic", Playing(Find("GameController")).Single());
		Assert.Equal("Player1(Clone)", Player.name);
		Assert.Equal(new Vector3(-6, -4, 0), Player.transform.position);
		Assert.Null(Find("PositionPlayer"));
		Assert.Equal(5, Bots.Length);
		Assert.Null(Find("BotPosition1"));
		BotController mover = Bots.Single(b => b.hasSenzor && !b.followsWaypoints);
		Assert.Equal(new Vector3(8, 0, 0), mover.transform.position);
		Assert.Equal(8, mover.engineSpeedMax);
		Assert.Equal(2, Bots.Count(b => b.isStatic));
	}

	[Fact]
	public void KeysDriveTheCar()
	{
		PlayLevel();
		Rigidbody2D wheelFL = Find("WheelFL").GetComponent<Rigidbody2D>();
		Do("keydown W", "wait 0.5");
		float forward = wheelFL.velocity.y;
		Assert.True(forward > 0);
		Assert.Equal(0, Find("WheelBL").GetComponent<Rigidbody2D>().velocity.y);
		Assert.Contains("Engine", Playing(Find("EngineSound")));
		Do("keyup W", "keydown Space", "wait 0.1");
		Assert.True(wheelFL.velocity.y < forward);
		Assert.True(LightsOn(Player, "BrakeLights"));
		Do("keyup Space", "keydown A", "wait 0.1");
		Assert.Equal(45, wheelFL.transform.localEulerAngles.z, 2);
		Do("keyup A", "keydown S", "wait 2");
		Assert.True(LightsOn(Player, "TailLights"));
		Assert.Contains("Idle", Playing(Find("IdleSound")));
		Vector3 toBay = Find("Parking1").transform.position - Find("PointingArrow").transform.position;
		Assert.True(Vector3.Dot(Find("PointingArrow").transform.up, toBay.normalized) > 0.99f);
		Assert.Equal(new Vector3(0.04f, 0.069f, 0), Find("Shadow").transform.localPosition, new VectorComparer(0.001f));
	}

	[Fact]
	public void TouchButtonsAndWheelDriveTheCar()
	{
		PlayLevel();
		Do("press Acceleration", "wait 0.5");
		Assert.True(Find("WheelFL").GetComponent<Rigidbody2D>().velocity.y > 0);
		Do("release Acceleration", "press SteeringWheel 1080 260", "drag SteeringWheel 1180 160", "wait 0.1");
		Assert.Equal(-90f / 480 * 45, Find("WheelFR").transform.localEulerAngles.z - 360, 1);
		Do("release SteeringWheel 1180 160", "wait 1");
		Assert.Equal(0, Find("WheelFR").transform.localEulerAngles.z, 1);
	}

	[Fact]
	public void CameraFollowsAndZooms()
	{
		PlayLevel();
		Camera camera = Find("Main Camera").GetComponent<Camera>();
		float still = camera.orthographicSize;
		Do($"velocity {Player.name} 2 0", "wait 1");
		float fast = camera.orthographicSize;
		Assert.True(fast > still);
		Do($"move {Player.name} -2 1", "wait 0.1");
		Assert.Equal(-2, camera.transform.position.x, 3);
		Assert.Equal(1, camera.transform.position.y, 3);
		Do($"move {Player.name} -50 -50", "wait 0.1");
		Assert.True(camera.transform.position.x > -10.24f + 6);
		Do($"velocity {Player.name} 0 0", "wait 1");
		Assert.True(camera.orthographicSize < fast);
	}

	[Fact]
	public void ParkingEachBayThenFinishPassesTheLevel()
	{
		PlayLevel();
		Vector3 bay = Find("Parking1").transform.position;
		Do($"velocity {Player.name}/WheelFR 0 0", $"move {Player.name} {bay.x} {bay.y} 90");
		Assert.False(Shown("Parking1"));
		Assert.True(Shown("Parking2"));
		Finish();
		Assert.Equal(new[] { "WinScreen" }, ShownScreens());
		Assert.Equal(2, Game.selectableLevels);
		Assert.Equal(2, Game.currentLevel);
		Assert.Contains("selectableLevels=2", System.IO.File.ReadAllText(prefsFile));
		Assert.Contains("Interstitial", output.ToString());
	}

	[Fact]
	public void CrashCostsLifeAndEndsAtZero()
	{
		PlayLevel();
		Do("collide Player Crash 3");
		Assert.Equal("35", Find("LifeText").GetComponent<Text>().text);
		Assert.True(Shown("Sparks(Clone)"));
		Assert.Contains("Impact", Playing(Player));
		Do("wait 1.1");
		Assert.False(Shown("Sparks(Clone)"));
		Do("collide Player Crash 9");
		Assert.Equal("10", Find("LifeText").GetComponent<Text>().text);
		Do("collide Player BotBody 5");
		Assert.Equal(new[] { "LostScreen" }, ShownScreens());
		Assert.Equal(0, Game.playerLife);
	}

	[Fact]
	public void BotsDriveStopAtTheSensorAndWrap()
	{
		PlayLevel();
		BotController bot = Bots.Single(b => b.hasSenzor && !b.followsWaypoints);
		bot.name = "Mover";
		string name = "Mover/Senzor";
		Rigidbody2D wheel = Child(bot, "WheelFL").GetComponent<Rigidbody2D>();
		Assert.True(wheel.velocity.x < 0);
		Do($"enter Player {name}", "wait 0.1");
		Assert.Contains("Claxon", Playing(bot.gameObject));
		Assert.True(LightsOn(bot.gameObject, "BrakeLights"));
		Assert.Equal(0, wheel.velocity.magnitude, 3);
		Do($"exit Player {name}", "wait 1.9");
		Assert.Equal(0, wheel.velocity.magnitude, 3);
		Do("wait 0.3");
		Assert.True(wheel.velocity.x < 0);
		Do($"enter {bot.name}/BotBody CarBotTriggerLeft");
		Assert.Equal(new Vector3(9.5f, 0, 0), bot.transform.position);
	}

	[Fact]
	public void ParkedBotHitByThePlayerSoundsItsAlarm()
	{
		PlayLevel();
		BotController parked = Bots.First(b => b.isStatic);
		parked.name = "Parked";
		Do("collide Player Parked/BotBody 0.1");
		Assert.Contains("Alarm", Playing(parked.gameObject));
		Assert.True(LightsOn(parked.gameObject, "AlarmLights"));
		Do("wait 0.6");
		Assert.False(LightsOn(parked.gameObject, "AlarmLights"));
		Do("wait 5");
		Assert.False(LightsOn(parked.gameObject, "AlarmLights"));
		BotController mover = Bots.First(b => !b.isStatic && !b.hasSenzor);
		mover.name = "Mover";
		Do("collide Mover/BotBody Crash", "wait 0.1");
		Assert.Equal(0, Child(mover, "WheelFL").GetComponent<Rigidbody2D>().velocity.magnitude, 3);
	}

	[Fact]
	public void PauseRestartAndHome()
	{
		PlayLevel();
		Do("click PauseButton");
		Assert.True(Shown("PauseScreen"));
		Assert.Equal("SoundOff", Host.mixer.current.name);
		Assert.False(Game.isGameRunning());
		Do("click PauseButton");
		Assert.False(Shown("PauseScreen"));
		Assert.Equal("SoundOn", Host.mixer.current.name);
		Do("collide Player Crash 3", "click PauseButton", "click RestartButton", "wait 5");
		Assert.Equal("50", Find("LifeText").GetComponent<Text>().text);
		Assert.True(Game.isGameRunning());
		Do("click PauseButton", "click HomeButton");
		Assert.Equal(new[] { "TitleScreen" }, ShownScreens());
		Assert.StartsWith("MenuMusic", Playing(Find("GameController")).Single());
	}

	[Fact]
	public void SoundButtonSwitchesTheMixer()
	{
		Do("wait 4", "click SoundButton");
		Assert.Equal("SoundOff", Host.mixer.current.name);
		Assert.Equal("SoundOff", Find("SoundButton").GetComponent<Image>().sprite.name);
		Do("click PlayTitle", "click HomeButton");
		Assert.Equal("SoundOff", Find("SoundButton").GetComponent<Image>().sprite.name);
		Do("click SoundButton");
		Assert.Equal("SoundOn", Host.mixer.current.name);
		Assert.Equal("SoundOn", Find("SoundButton").GetComponent<Image>().sprite.name);
	}

	[Fact]
	public void EscapeAsksToExit()
	{
		bool quit = false;
		Application.quitting += () => quit = true;
		Do("wait 4", "keyup Escape");
		Assert.True(Shown("ExitScreen"));
		Assert.True(Shown("TitleScreen"));
		Do("click NoButton");
		Assert.False(Shown("ExitScreen"));
		Do("keyup Escape", "click YesButton");
		Assert.True(quit);
	}

	[Fact]
	public void ResultsLeadToTheNextLevelOrTheCongratulation()
	{
		PlayLevel();
		Finish();
		Do("click PlayNextLevel", "wait 5");
		Assert.Equal("2", Find("LevelText").GetComponent<Text>().text);
		Finish();
		Assert.Equal(3, Game.selectableLevels);
		Assert.Equal(2, Game.currentCar);
		Do("click PlayNextLevel");
		Assert.Equal(new[] { "CarSelectScreen" }, ShownScreens());
		Game.PlayGame(Game.currentLevel = Game.selectableLevels = 10);
		Do("wait 5");
		Finish();
		Assert.Equal(new[] { "CongratulationScreen" }, ShownScreens());
		Assert.Equal(1, Game.currentLevel);
		Do("click PlayCongratulation");
		Assert.Equal(new[] { "LevelSelectScreen" }, ShownScreens());
	}

	[Fact]
	public void ProgressComesBackAfterARestart()
	{
		PlayLevel();
		Finish();
		Host.Boot();
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.FilePath = prefsFile;
		Do("wait 4");
		Assert.Equal(2, Game.selectableLevels);
		Assert.Equal(2, Game.currentLevel);
		Assert.Equal(1, Game.selectableCars);
	}

	[Fact]
	public void MusicCrossfadesNearTheEndOfATrack()
	{
		Do("wait 4");
		AudioSource[] sources = Find("GameController").GetComponents<AudioSource>();
		Assert.True(sources[0].isPlaying);
		Assert.True(sources[0].volume > 0.99f);
		Do("wait 14.2");
		Assert.True(sources[1].isPlaying);
		Assert.True(sources[1].volume < 0.5f && sources[0].volume < 1);
		Do("wait 1");
		Assert.False(sources[0].isPlaying);
		Assert.True(sources[1].volume > 0.99f);
	}
}

internal class VectorComparer : System.Collections.Generic.IEqualityComparer<Vector3>
{
	private readonly float tolerance;
	public VectorComparer(float tolerance) { this.tolerance = tolerance; }
	public bool Equals(Vector3 a, Vector3 b) => Vector3.Distance(a, b) < tolerance;
	public int GetHashCode(Vector3 v) => 0;
}

/// <summary>The jobs that reach past the game: the portal, the ads services, links and the single parts.</summary>
public class OutsideJobTests : GameTest
{
	[Fact]
	public void PortalAdsLoadShowOpenAndRotate()
	{
		using (var portal = GamePortal.Portal.Start(PortalPort))
		{
			Host.Boot();
			Do("wait 1");
			Assert.True(Shown("BigAd/Panel"));
			Image picture = Find("BigAd/Panel").GetComponentInChildren<Image>();
			var panel = Find("BigAd/Panel").GetComponent<RectTransform>();
			Assert.Equal(-300, panel.offsetMin.x);
			Do("click OpenAdButton", "wait 1.6");
			Assert.Equal(0, panel.offsetMin.x);
			string first = picture.name;
			Do("click Panel/" + first);
			Assert.Contains("OpenURL market://details?id=example.game." + (first == "0" ? "one" : "two"), output.ToString());
			Do("wait 5");
			Assert.NotEqual(first, picture.name);
			Do("click CloseAdButton", "wait 1.6");
			Assert.Equal(-300, panel.offsetMin.x);
		}
	}

	[Fact]
	public void WithoutThePortalTheRequestIsTriedAgainAfter30Seconds()
	{
		Do("wait 4");
		Assert.Null(VB_Controller.adsImageBigMobile);
		Assert.False(Shown("BigAd/Panel"));
		using (var portal = GamePortal.Portal.Start(PortalPort))
		{
			Do("wait 25");
			Assert.Null(VB_Controller.adsImageBigMobile);
			Do("wait 6");
			Assert.True(Shown("BigAd/Panel"));
		}
	}

	[Fact]
	public void BannerLiftsTheMenuAndInterstitialsShowAtResults()
	{
		Do("wait 4");
		Assert.Contains("Banner ca-app-pub-3940256099942544/6300978111 shown at the bottom", output.ToString());
		Assert.Equal(64, Find("GameController/Canvas").GetComponent<RectTransform>().offsetMin.y);
		PlayLevel();
		Do("collide Player Crash 5", "collide Player Crash 5");
		Assert.Contains("Interstitial", output.ToString());
		Engine.Reset();
		Assert.Contains("Banner ca-app-pub-3940256099942544/6300978111 destroyed", output.ToString());
	}

	[Fact]
	public void MoreGamesOpensTheMarket()
	{
		Do("wait 4", "click PlayMoreButton");
		Assert.Contains("OpenURL market://search?q=pub:GarvaZo", output.ToString());
		VB_Controller.instance.OpenPlayFullGameLink();
		Assert.Contains("OpenURL http://www.GarvaZo.com/games/parking.html?utm_source=&utm_medium=game", output.ToString());
	}

	[Fact]
	public void PlatformPartsFollowTheMobileBuild()
	{
		Do("wait 4");
		Assert.False(Shown("LogoButton"));
		Assert.False(Shown("MediaButtons"));
		Assert.False(Find("PlayTitle").GetComponent<MouseOverHandler>().enabled);
		Do("click PlayTitle");
		Assert.False(Shown("KeyboardHint"));
		Assert.True(Shown("TouchHint"));
		PlayLevel();
		Do("press PauseButton");
		Assert.True(Shown("PauseScreen"));
	}

	[Fact]
	public void SingleComponentsDoTheirPart()
	{
		PlayLevel();
		SteeringWheel wheel = Find("LevelCanvas/Wheel").GetComponent<SteeringWheel>();
		Do("press Wheel 200 260", "drag Wheel 300 160", "drag Wheel 201 60", "drag Wheel 100 160", "drag Wheel 199 260", "drag Wheel 300 160", "drag Wheel 201 60");
		Assert.Equal(480, wheel.GetSteeringWheel());
		Do("release Wheel 201 60", "wait 1");
		Assert.Equal(480 - 31 * 10, wheel.GetSteeringWheel(), 0);
		Do("move ParkingCheck 10 -4");
		Assert.True(Shown("ParkingCheckSpace"));
		Do("move ParkingCheck 5 -2");
		Assert.False(Shown("ParkingCheckSpace"));
		float before = Find("Rotator").transform.localEulerAngles.y;
		Do("wait 1");
		Assert.Equal(30, Find("Rotator").transform.localEulerAngles.y - before, 0);
	}
}
