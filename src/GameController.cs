/*
 * A single persistent controller that holds player progress, switches UI screens by name, turns
 * keyboard input into flags that other scripts read, plays music and saves progress with
 * ObscuredPrefs. Play flows from the title, instruction, car and level screens into PlayGame,
 * which loads the scene "Level n"; OnLevelWasLoaded then shows the game screen and starts play.
 * LevelPass or GameOver stops play, shows a result screen and, on a win, unlocks further levels
 * and cars and saves. isGameRunning combines the state flags and gates both input here and camera
 * movement.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Audio;
using CodeStage.AntiCheat.ObscuredTypes;

public class GameController : MonoBehaviour {

	[HideInInspector]
	public static GameController instance;

	[Header("Interfete")]
	[SerializeField] private GameObject[] screens;

	[Header("Level Select Screen")]
	[SerializeField] private Transform levelSelectPages;
	/// <summary>
	/// Index 0 is the previous-page arrow and index 1 the next-page arrow; the car select array is
	/// laid out the same way.
	/// </summary>
	[SerializeField] private GameObject[] levelSelectButtons;

	[Header("Car Select Screen")]
	[SerializeField] private Transform carSelectPages;
	[SerializeField] private GameObject[] carSelectButtons;

	[Header("Game Screen")]
	[SerializeField] private Text playerLifeText;
	[SerializeField] private Text currentLevelText;

	[Header("Audio")]
	[SerializeField] private AudioMixer audioMixer;
	[SerializeField] private AudioListener audioListener;

	[Header("Sunete Joc")]
	[SerializeField] private AudioClip[] menuMusic;
	[SerializeField] private AudioClip[] gameMusic;

	private TELSANIA.FadingAudioSource audioSource;

	private string currentScreen;
	/// <summary>
	/// Maps a screen to the one that was current the first time it was shown; BackButton follows
	/// it.
	/// </summary>
	private Dictionary<string, string> lastScreens;
	
	private int currentLevelSelectPage;
	private int currentCarSelectPage;

	private bool levelPass;
	private bool gameOver;
	private bool pauseOn;
	private bool soundOn;
	private bool gameRunning;
	private bool goToGarage;
	private bool exitOn;

	[HideInInspector]
	public int totalLevels;
	[HideInInspector]
	public int selectableLevels;
	[HideInInspector]
	public int currentLevel;

	[HideInInspector]
	public int totalBots;

	[HideInInspector]
	public int totalCars;
	[HideInInspector]
	public int selectableCars;
	[HideInInspector]
	public int currentCar;
	[HideInInspector]
	public int[] levelUnlockCar;

	[HideInInspector]
	public int playerLifeMax;
	[HideInInspector]
	public int playerLife;

	[HideInInspector]
	public bool isUpPress, isDownPress, isRightPress, isLeftPress, isSpacePress;
	[HideInInspector]
	public bool isLoaded;

	void Awake() {
		if (instance != null && instance != this) {
			Destroy (gameObject);
			return;
		} 
		else {
			instance = this;
		}
		DontDestroyOnLoad (gameObject);
		lastScreens = new Dictionary<string, string> ();
		// InitiateOnce runs only on the surviving instance.
		InitiateOnce ();
	}
	
	void Start () {
		audioSource = GetComponent<TELSANIA.FadingAudioSource> ();
		// Start runs after Awake, so saved progress is already loaded before the first screen
		// shows.
		PlayMusic (menuMusic);
		ShowScreen ("TitleScreen");
	}
	
	void InitiateOnce() {
		InitiateEveryTime ();
		soundOn = true;
		totalLevels = 10;
		selectableLevels = 1;
		currentLevel = 1;
		totalCars = 4;
		selectableCars = 1;
		currentCar = 1;
		totalBots = 5;
		// Mobile players get 50 lives, others 30.
		if (TELSANIA.VB_Controller.isMobile()){
			playerLifeMax = 50;
		}
		else {
			playerLifeMax = 30;
		}
		// For example, car 2 unlocks once selectableLevels reaches 3, and car 3 at 5.
		levelUnlockCar = new int[] {1, 3, 5, 7, 9}; 
		// Saved values replace the defaults above only where a key exists.
		LoadData ();
	}
	
	void InitiateEveryTime() {
		pauseOn = false;
		gameOver = false;
		levelPass = false;
		goToGarage = false;
		isUpPress = false;
		isDownPress = false;
		isRightPress = false;
		isLeftPress = false;
		isSpacePress = false;
		playerLife = playerLifeMax;
	}
	
	void InitiateGame(int val) {
		InitiateEveryTime ();
		currentLevel = val;
		StopMusic (true);
		// The scene name is built from the number, for example "Level 4".
		TELSANIA.LoadingScreenManager.LoadScene ("Level " + currentLevel);
	}
	
	public void OnLevelWasLoaded(int level) {
		// Any scene other than the current level's is ignored, such as the loading screen.
		if (level != UnityEngine.SceneManagement.SceneManager.GetSceneByName ("Level " + currentLevel).buildIndex) {
			return;
		}
		// After Destroy the reference compares as null, so this runs only on the first level load.
		if (audioListener) {
			audioListener.enabled = false;
			Destroy(audioListener.gameObject);
		}
		PlayMusic (gameMusic);
		ShowScreen ("GameScreen");
		HideOverScreen ("PauseScreen");
		if (TELSANIA.VB_Controller.isMobile()) {
			ShowOverScreen ("TouchControllInterface");
		}
		else {
			HideOverScreen ("TouchControllInterface");
		}
		// With every end flag cleared by InitiateGame, this makes isGameRunning true.
		gameRunning = true;
		// Concatenating with an empty string turns the number into text.
		currentLevelText.text = string.Empty + currentLevel;
		playerLifeText.text = string.Empty + playerLife;
	}
	
	void Update () {
		// exitOn stays set until NoButton clears it, and while it is set isGameRunning is false.
		if (Input.GetKeyUp (KeyCode.Escape) && !exitOn) {
			exitOn = true;
			ShowOverScreen ("ExitScreen");
		}
		// Key changes are read only while the game is running.
		if (!isGameRunning ()) {
			return;
		}
		if (Input.GetKeyDown (KeyCode.W) || Input.GetKeyDown (KeyCode.UpArrow)) {
			isUpPress = true;
		}
		else if (Input.GetKeyUp (KeyCode.W) || Input.GetKeyUp (KeyCode.UpArrow)) {
			isUpPress = false;
		}
		if (Input.GetKeyDown (KeyCode.S) || Input.GetKeyDown (KeyCode.DownArrow)) {
			isDownPress = true;
		}
		else if (Input.GetKeyUp (KeyCode.S) || Input.GetKeyUp (KeyCode.DownArrow)) {
			isDownPress = false;
		}
		if (Input.GetKeyDown (KeyCode.D) || Input.GetKeyDown (KeyCode.RightArrow)) {
			isRightPress = true;
		}
		else if (Input.GetKeyUp (KeyCode.D) || Input.GetKeyUp (KeyCode.RightArrow)) {
			isRightPress = false;
		}
		if (Input.GetKeyDown (KeyCode.A) || Input.GetKeyDown (KeyCode.LeftArrow)) {
			isLeftPress = true;
		}
		else if (Input.GetKeyUp (KeyCode.A) || Input.GetKeyUp (KeyCode.LeftArrow)) {
			isLeftPress = false;
		}
		if (Input.GetKeyDown (KeyCode.Space)) {
			isSpacePress = true;
		}
		else if (Input.GetKeyUp (KeyCode.Space)) {
			isSpacePress = false;
		}
	}
	
	public void LevelPass() {
		// Setting the flag first stops isGameRunning before the results appear.
		levelPass = true;
		ShowResults (true);
	}
	
	public void GameOver() {
		gameOver = true;
		ShowResults (false);
	}
	
	public void UpdateInterface() {
		playerLifeText.text = string.Empty + playerLife;
	}
	
	/// <summary>
	/// Toggles the pause overlay and mutes or restores sound along with it.
	/// </summary>
	void PauseGame() {
		if (!pauseOn) {
			pauseOn = true;
			ShowOverScreen ("PauseScreen");
			SoundPause(true);
		}
		else {
			pauseOn = false;
			HideOverScreen ("PauseScreen");
			SoundPause(false);
		}
	}
	
	/// <summary>
	/// Clears the running and pause flags and restores sound if the player had it on.
	/// </summary>
	void ResetLevel() {
		gameRunning = false;
		pauseOn = false;
		SoundPause (false);
	}
	
	/// <summary>
	/// On a win below the last level, currentLevel 3 with selectableLevels 3 raises both to 4, and
	/// since 4 is at least levelUnlockCar[1], which is 3, car 2 becomes selectable and current and
	/// the next button leads to the garage. Clearing the last level resets currentLevel to 1
	/// instead. Progress is saved only on a win.
	/// </summary>
	void ShowResults(bool win) {
		PlayMusic (menuMusic);
		ResetLevel ();
		if (win) {
			if (currentLevel == totalLevels) {
				ShowScreen ("CongratulationScreen");
				currentLevel = 1;
			}
			else {
				ShowScreen ("WinScreen");
				// A level opens up only when the newest level is beaten, not on a replay of an
				// older one.
				if (currentLevel == selectableLevels && selectableLevels < totalLevels) {
					selectableLevels++;
				}
				if (currentLevel < selectableLevels){
					currentLevel++;
				}
				if (selectableCars < totalCars && selectableLevels >= levelUnlockCar[selectableCars]) {
					selectableCars++;
					currentCar = selectableCars;
					goToGarage = true;
				}
			}
			SaveData ();
		}
		else {
			ShowScreen ("LostScreen");
		}
		// An interstitial ad is requested after every result, won or lost.
		TELSANIA.VB_Controller.instance.googleAds.showInterstitial ();
	}
   
	void ShowLevelSelectScreen() {
		ShowScreen ("LevelSelectScreen");
		// Six levels per page, zero-based: level 6 gives page 0 and level 7 gives ceil(1.17) - 1 =
		// 1.
		currentLevelSelectPage = Mathf.CeilToInt (currentLevel / 6f) - 1;
		UpdateLevelSelectButtons ();
		// Pages before the current one sit 1170 units to the left, pages after it 1170 to the
		// right, so only the current page is centred.
		for (int i = 0; i < levelSelectPages.childCount; i++) {
			if (i < currentLevelSelectPage) {
				levelSelectPages.GetChild(i).GetComponent<RectTransform>().anchoredPosition = new Vector2(-1170, 0);
				continue;
			}
			if (i > currentLevelSelectPage) {
				levelSelectPages.GetChild(i).GetComponent<RectTransform>().anchoredPosition = new Vector2(1170, 0);
				continue;
			}
			levelSelectPages.GetChild(i).GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
		}
	}
	
	void ChangeLevelSelectPage(int direction) {
		// Moves past the first or last page are ignored.
		if ((currentLevelSelectPage == 0 && direction == -1) || (currentLevelSelectPage == levelSelectPages.childCount - 1 && direction == 1)) {
			return;
		}
		currentLevelSelectPage += direction;
		UpdateLevelSelectButtons ();
		// Going forward slides the old page to -1170 and the new one to 0, both animated at once.
		StartCoroutine (MoveLevelSelectPage (currentLevelSelectPage - direction, 1170 * -direction));
		StartCoroutine (MoveLevelSelectPage (currentLevelSelectPage, 0));
	}
	
	void UpdateLevelSelectButtons() {
		// With only one page both arrows are hidden.
		if (levelSelectPages.childCount - 1 == 0) {
			levelSelectButtons[0].SetActive (false);
			levelSelectButtons[1].SetActive (false);
			return;
		}
		if (currentLevelSelectPage == 0) {
			levelSelectButtons[0].SetActive (false);
			levelSelectButtons[1].SetActive (true);
			return;
		}
		if	(currentLevelSelectPage == levelSelectPages.childCount - 1) {
			levelSelectButtons[0].SetActive (true);
			levelSelectButtons[1].SetActive (false);
			return;
		}
		levelSelectButtons[0].SetActive (true);
		levelSelectButtons[1].SetActive (true);
	}
	
	/// <summary>
	/// Each frame lerps from the position reached so far toward the target with a growing fraction,
	/// so the move slows as it nears the end; after about a second it snaps exactly to the target.
	/// </summary>
	IEnumerator MoveLevelSelectPage (int i, float end) {
		float val = levelSelectPages.GetChild (i).GetComponent<RectTransform> ().anchoredPosition.x;
		float animTime = 1f;
		for (float elapsedTime = 0; elapsedTime < animTime; elapsedTime += Time.deltaTime) {
			val = Mathf.Lerp (val, end, elapsedTime/animTime);
			levelSelectPages.GetChild (i).GetComponent<RectTransform>().anchoredPosition = new Vector2 (val, 0);
			yield return new WaitForEndOfFrame ();
		}
		levelSelectPages.GetChild (i).GetComponent<RectTransform> ().anchoredPosition = new Vector2 (end, 0);
	}

	public void ShowCarSelectScreen() {
		ShowScreen ("CarSelectScreen");
		// Car pages are one-based, and page i is child i - 1.
		currentCarSelectPage = currentCar;
		UpdateCarSelectButtons ();
		for (int i = 1; i <= totalCars; i++) {
			if (i < currentCarSelectPage) {
				carSelectPages.GetChild(i - 1).GetComponent<RectTransform>().anchoredPosition = new Vector2 (-1170, 0);
				continue;
			}
			if (i > currentCarSelectPage) {
				carSelectPages.GetChild(i - 1).GetComponent<RectTransform>().anchoredPosition = new Vector2 (1170, 0);
				continue;
			}
			carSelectPages.GetChild(i - 1).GetComponent<RectTransform>().anchoredPosition = new Vector2 (0, 0);
		}
	}
	
	void ChangeCarSelectPage(int direction) {
		// Moves past the first car or past totalCars are ignored.
		if ((currentCarSelectPage == 1 && direction == -1) || (currentCarSelectPage == totalCars && direction == 1)) {
			return;
		}
		currentCarSelectPage += direction;
		// Browsing onto a locked car keeps the last unlocked car selected.
		if (currentCarSelectPage <= selectableCars) {
			currentCar = currentCarSelectPage;
		}
		UpdateCarSelectButtons ();
		// Unlike level pages, car pages jump into place without animation.
		carSelectPages.GetChild (currentCarSelectPage - direction - 1).GetComponent<RectTransform> ().anchoredPosition = new Vector2 (1170 * -direction, 0);
		carSelectPages.GetChild (currentCarSelectPage - 1).GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, 0);
	}
	
	void UpdateCarSelectButtons() {
		if (totalCars == 1) {
			carSelectButtons[0].SetActive (false);
			carSelectButtons[1].SetActive (false);
			return;
		}
		if (currentCarSelectPage == 1) {
			carSelectButtons[0].SetActive (false);
			carSelectButtons[1].SetActive (true);
			return;
		}
		if	(currentCarSelectPage == totalCars) {
			carSelectButtons[0].SetActive (true);
			carSelectButtons[1].SetActive (false);
			return;
		}
		carSelectButtons[0].SetActive (true);
		carSelectButtons[1].SetActive (true);
	}

	void PlayMusic(AudioClip[] playList) {
		audioSource.Play (playList, 1f);
	}
	
	void StopMusic(bool fade) {
		audioSource.Stop (fade);
	}
	
	/// <summary>
	/// Flips the player's sound preference, applies it to the mixer and updates the button's look.
	/// </summary>
	void SoundChange(GameObject val) {
		if (!soundOn) {
			soundOn = true;
			SoundPause(false);
		}
		else {
			soundOn = false;
			SoundPause(true);
		}
		val.GetComponent<SoundButton> ().ChangeButton (soundOn);
	}
	
	void SoundPause(bool val) {
		// Muting always applies; unmuting applies only if the player has sound on, so unpausing
		// keeps a muted game muted.
		if (val) {
			audioMixer.FindSnapshot ("SoundOff").TransitionTo (.01f);
		} 
		else if (soundOn) {
			audioMixer.FindSnapshot ("SoundOn").TransitionTo (.01f);
		}
	}
   
	public void PlayGame(int nr) {
		// Levels below 1 or not yet selectable are ignored.
		if (nr <= 0 || nr > selectableLevels) {
			return;
		}
		InitiateGame (nr);
	}
	
	/// <summary>
	/// Routes every UI button by its GameObject name and first restores the default cursor.
	/// </summary>
	public void OnClickBtn(GameObject val) {
		Cursor.SetCursor (null, Vector2.zero, CursorMode.Auto);
		switch (val.name) {
			case "BackButton":
				ShowBackScreen (currentScreen);
				break;
			case "PlayTitle":
				ShowScreen ("InstructionScreen");
				break;
			case "PlayInstructions":
				ShowCarSelectScreen ();
				break;
			case "PlayGarage":
				ShowLevelSelectScreen();
				break;
			case "PlayLevelSelectScreen":
				PlayGame (currentLevel);
				break;
			case "PlayNextLevel":
				// goToGarage stays set until the next level starts, so after a car unlock this
				// goes to car select instead.
				if (goToGarage) {
					ShowCarSelectScreen ();
					return;
				}
				PlayGame (currentLevel);
				break;
			case "PlayCongratulation":
				ShowLevelSelectScreen();
				break;
			case "RestartButton":
				// Music stops at once here, while InitiateGame's stop fades.
				if (pauseOn){
					StopMusic (false);
				}
				ResetLevel ();
				PlayGame (currentLevel);
				break;
			case "HomeButton":
				// A paused game still has game music, so it is swapped for menu music; ShowResults
				// has already switched to menu music on the result screens.
				if (pauseOn){
					StopMusic (false);
					PlayMusic (menuMusic);
				}
				ResetLevel ();
				ShowScreen ("TitleScreen");
				break;
			case "PauseButton":
				PauseGame();
				break;
			case "SoundButton":
				SoundChange(val);
				break;
			case "NoButton":
				exitOn = false;
				HideOverScreen ("ExitScreen");
				break;
			case "YesButton":
				Application.Quit ();
				break;
			case "LeftLevelSelectButton":
				ChangeLevelSelectPage (-1);
				break;
			case "RightLevelSelectButton":
				ChangeLevelSelectPage (1);
				break;
			case "LeftCarSelectButton":
				ChangeCarSelectPage (-1);
				break;
			case "RightCarSelectButton":
				ChangeCarSelectPage (1);
				break;
			case "PlayFullGameButton":
				TELSANIA.VB_Controller.instance.OpenPlayFullGameLink();
				break;
			case "WalkthroughButton":
				TELSANIA.VB_Controller.instance.OpenWalkthroughGameLink();
				break;
			case "PlayMoreButton":
				TELSANIA.VB_Controller.instance.OpenMoreGamesLink();
				break;
			default:
				break;
		}
	}

	public bool isSoundOn() {
		return soundOn;
	}
	
	/// <summary>
	/// Unlike isGameEnded, a pause or the exit dialog also stops the game here.
	/// </summary>
	public bool isGameRunning() {
		if (gameOver || levelPass || !gameRunning || pauseOn || exitOn) {
			return false;
		}
		return true;
	}
	
	public bool isGameEnded() {
		if (gameOver || levelPass || !gameRunning) {
			return true;
		}
		return false;
	}
		
	void ShowBackScreen(string val) {
		// val is reused as the output: it receives the previous screen. With no recorded
		// predecessor nothing happens.
		if (lastScreens.TryGetValue (val, out val)) {
			switch (val) {
				// The selection screens go through their own methods so page positions and arrows
				// are rebuilt.
				case "LevelSelectScreen":
					ShowLevelSelectScreen ();
					break;
				case "CarSelectScreen":
					ShowCarSelectScreen ();
					break;
				default:
					ShowScreen (val);
					break;
			}
		}
	}
	
	void ShowScreen(string val) {
		// A screen's predecessor is recorded only on its first showing and only once some screen
		// was shown, so later visits keep that first entry.
		if (!string.IsNullOrEmpty (currentScreen) && !lastScreens.ContainsKey (val)) {
			lastScreens.Add (val, currentScreen);
		}
		foreach(GameObject g in screens) {
			if (g.name.Equals (val)) {
				g.SetActive (true);
			}
			else {
				g.SetActive (false);
			}
		}
		currentScreen = val;
	}
	
	/// <summary>
	/// Overlays activate on top without hiding other screens or changing currentScreen.
	/// </summary>
	void ShowOverScreen (string val) {
		foreach(GameObject g in screens) {
			if (g.name.Equals (val)) {
				g.SetActive (true);
			}
		}
	}

	void HideOverScreen (string val) {
		foreach(GameObject g in screens) {
			if (g.name.Equals (val)) {
				g.SetActive (false);
			}
		}
	}
	
	public int RandomNumber (int min, int max) {
		// Integer Random.Range leaves out its upper bound, so adding 1 makes max reachable: (1, 5)
		// returns 1 to 5.
		return Random.Range (min, max + 1);
	}
	
	public void LoadData() {
		if (ObscuredPrefs.HasKey ("currentLevel")) {
			currentLevel = ObscuredPrefs.GetInt ("currentLevel");
		}
		if (ObscuredPrefs.HasKey ("selectableLevels")) {
			selectableLevels = ObscuredPrefs.GetInt ("selectableLevels");
		}
		if (ObscuredPrefs.HasKey ("currentCar")) {
			currentCar = ObscuredPrefs.GetInt ("currentCar");
		}
		if (ObscuredPrefs.HasKey ("selectableCars")) {
			selectableCars = ObscuredPrefs.GetInt ("selectableCars");
		}
	}
	
	public void SaveData() {
		ObscuredPrefs.SetInt ("currentLevel", currentLevel);
		ObscuredPrefs.SetInt ("selectableLevels", selectableLevels);
		ObscuredPrefs.SetInt ("currentCar", currentCar);
		ObscuredPrefs.SetInt ("selectableCars", selectableCars);
		// Save flushes the four values to storage right away.
		ObscuredPrefs.Save ();
	}
}
