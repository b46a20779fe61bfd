/*
 * Persistent singleton that holds the PlayerPrefs key names, the serializable stage layout classes
 * and the tile prefabs. It also seeds save defaults on first run, logs Firebase Analytics events,
 * spawns a timed gift, routes the Android back key and adds gold. Awake keeps only the first
 * instance across scene loads, and Update checks the gift timer and the Escape key every frame.
 * backAndroid names the panel that is open; Back switches on it, and isBack blocks new back
 * actions until a branch clears it.
 */
using System;
using System.Collections.Generic;

using Firebase;
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GameData : MonoBehaviour
{
	public static GameData Instance;
	public bool test;
	public bool bg = true;
	#region Skill
	/// <summary>
	/// Stage keys append the stage index to these names, so starInStage + 5 gives "_starInStage5".
	/// </summary>
	public string lockStage = "_lockStage";
	public string starInStage = "_starInStage";
	public string bestMoveInStage = "_bestMoveInStage";
	public string numberBoom = "_numberBoom";
	public string numberTele = "_numberTele";
	public string numberHint = "_numberHint";
	public string sound = "sound1";
	public string music = "music1";
	public string gold = "_gold";
	public string title = "title";
	public string isRate = "israte";
	[Serializable]
	public class PosObject
	{
		public int posX;
		public int posY;
		public PosObject(int x, int y)
		{
			posX = x;
			posY = y;
		}
	}
	[Serializable]
	public class Box
	{
		public GameObject prefab;
		public List<PosObject> pos;
	}
	[Serializable]
	public class Point
	{
		public GameObject prefab;
		public List<PosObject> pos;
	}
	[Serializable]
	public class Character
	{
		public GameObject prefab;
		public PosObject pos;
	}
	[Serializable]
	public class Wall
	{
		public GameObject prefab;
		public List<PosObject> pos;
	}
	[Serializable]
	public class Caro
	{
		public GameObject[] prefab;
		public List<PosObject> pos;
	}
	[Serializable]
	public class InviWall
	{
		public GameObject prefab;
		public List<PosObject> pos;
	}

	[Serializable]
	public class Stage
	{
		public PosObject character;
		public List<PosObject> box;
		public List<PosObject> point;
		public List<PosObject> wall;
		public List<PosObject> inviWall;
		public List<PosObject> caro;
		public int maxTarget;
		public int sizeCaro = 80;
		public float scale = 1;
		public List<PosObject> posHint;
	}
	[Serializable]
	public class Data{
		public string style;
		public int price;
		public int number;
   }

	public List<Data> listItem = new List<Data>();
	public Stage stageOpen;
	public int numberStage;
	//Tao cac o vuong
	public GameObject character;
	public GameObject box;
	public GameObject wall;
	public GameObject inviwall;
	public GameObject point;
	public GameObject[] caro;
	#endregion

	/// <summary>
	/// Time.time at the last gift-timer reset; SetGift compares it against 180 seconds.
	/// </summary>
	public float timeGift;
	public GameObject gift;
	public GameObject giftTrans;
	public float timeFlash;


	[HideInInspector]
	public List<string> listStarEachStage = new List<string>();

	public int checkRate;
	public int checkRateQuit;
	public bool checkGift;
	/// <summary>
	/// The gift spawned by SetGift, kept so DestroyGiff can remove it.
	/// </summary>
	GameObject giftClone;
	int checkBtBack;
	/// <summary>
	/// True while a back action is in progress; BtBack ignores further Escape presses until a Back
	/// branch resets it.
	/// </summary>
	public bool isBack;
	public GameObject textNotGold;
	int myScore;
	GameObject textCoinInShop;
	GameObject textCointOutShop;
	public enum BackAndroid { TitleShop, TitleRate, TitleGetx3, TitleGet, StartGameSetting, PlayGamePause, PlayGameShop, GiftGet, GiftGetx3,Nothing, TitleQuit };
	public BackAndroid backAndroid = BackAndroid.Nothing;
	public void Awake()
	{
		// Later copies destroy themselves, so only the first instance seeds defaults and survives
		// scene loads.
		if (Instance != null)
		{
			Destroy(gameObject);
		}
		else
		{
			_IsGameStartedForTheFirstTime();
			Instance = this;
			DontDestroyOnLoad(gameObject);
		}
	}
	private void _IsGameStartedForTheFirstTime()
	{
		// The "FirstTime24" flag marks that defaults were written. Without it the player starts
		// with 3 boom, 3 tele, 1 hint and 100 gold, with sound and music on.
		if (!PlayerPrefs.HasKey("FirstTime24"))
		{
			PlayerPrefs.SetInt(lockStage, 0);
			SetFristStarStage();
			PlayerPrefs.SetInt("FirstTime24", 0);
			PlayerPrefs.SetInt(numberBoom, 3);
			PlayerPrefs.SetInt(numberTele, 3);
			PlayerPrefs.SetInt(numberHint, 1);
			PlayerPrefs.SetInt(sound, 1);
			PlayerPrefs.SetInt(music, 1);
			PlayerPrefs.SetInt(isRate, 0);
			PlayerPrefs.SetInt(gold, 100);
		}
	}
	private void SetFristStarStage()
	{
		// Seeds one star and a best move of 0 for stage indices 0 through 999, which is 2000
		// PlayerPrefs writes.
		for (int i = 0; i < 1000; i++)
		{
			string star = starInStage + i;//sao
			string bestmove = bestMoveInStage + i;//best move
			PlayerPrefs.SetInt(star, 1);
			PlayerPrefs.SetInt(bestmove, 0);
		}
	}
	void InitFireBaseAnalytic()
    {
		// The continuation only logs an error when dependencies are not Available; the Available
		// branch does nothing more.
		Firebase.FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task => 
		{
			var dependencyStatus = task.Result;
			if (dependencyStatus == DependencyStatus.Available)
			{
			}
			else
			{
				UnityEngine.Debug.LogError(System.String.Format(
				  "Could not resolve all Firebase dependencies: {0}", dependencyStatus));
			}
		});
	}
	public void SetAnalytic(string value)
    {
		FirebaseAnalytics.LogEvent(value);
	}
	public void SetAnalytic(string name,string id, float value)
    {
		FirebaseAnalytics.LogEvent(name,id,value);
	}
	public void SetAnalytic(string name, string id, string value)
	{
		FirebaseAnalytics.LogEvent(name, id, value);
	}

	void Start()
	{
		// test is forced false, so Start always shows the splash interstitial with ShowFlash as
		// its callback.
		test = false;
		InitFireBaseAnalytic();
		// title is set to 1 on launch; SetGift spawns only when title is 0, and the Nothing back
		// branch chooses by title.
		PlayerPrefs.SetInt(title, 1);
		timeGift = Time.time;
		timeFlash = Time.time;
		if (test)
		{
			GoogleMobileAdsDemoScript.Instance.PopUpRemoveAds();
			ShowFlash();
		}
		else
		{
			GoogleMobileAdsDemoScript.Instance.ShowInterSplashScene(new EventAds(ShowFlash));
		}
	}
	void ShowFlash()
    {
		print(1);
    }
	void Update()
	{
		SetGift();
		BtBack();
	}
	void SetGift()
	{
		// The timer resets whenever this condition holds, even if no gift spawns because giftTrans
		// is null or checkGift is set. The next chance then comes another 180 s later.
		if ((Time.time - timeGift > 180 && Polymer.PolyBaseApi.isRewardReady() && PlayerPrefs.GetInt(title) == 0))
		{
			timeGift = Time.time;
			if (giftTrans != null && !checkGift)
            {
				giftClone = Instantiate(gift, giftTrans.transform);
				AudioControl.Instance.SetAudioGift(AudioControl.Instance.gift_appear, 1, false);
			}
		}
	}
	public void DestroyGiff()
	{
		// Clearing checkGift and restarting the timer makes the next gift wait a full 180 seconds.
		checkGift = false;
		timeGift = Time.time;
		if (giftClone != null)
		{
			Destroy(giftClone);
		}
	}
	void BtBack() //bat nut Back
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			checkBtBack += 1;
			// Only the first press starts a back action; presses while isBack is true just
			// increment checkBtBack.
			if (isBack == false)
			{
				isBack = true;
				SetBack();
			}
		}
	}
	void SetBack()
	{
		checkBtBack = 0;
		Back();
	}
	public void QuitGame()
	{
		Application.Quit();
	}
	void Back()
	{
		switch (backAndroid)
		{
			case BackAndroid.TitleGet:
				FreeGemControl.Instance.Get();
				isBack = false;
				break;
			case BackAndroid.TitleGetx3:
				FreeGemControl.Instance.GetX3();
				isBack = false;
				break;
			case BackAndroid.TitleQuit:
				PlayGame.Instance.QuitNo();
				isBack = false;
				break;
			case BackAndroid.TitleRate:
				isBack = false;
				if (PlayGame.Instance != null)
					PlayGame.Instance.panelRate.GetComponent<GameRate>().Later();
				else
					GameManager.Instance.panelRate.GetComponent <GameRate>().Later();
				break;
			case BackAndroid.TitleShop:
				isBack = false;
				PlayGame.Instance.OutShop();
				break;
			case BackAndroid.StartGameSetting:
				isBack = false;
				PlayGame.Instance.ClosePanelSetting();
				break;
			case BackAndroid.PlayGamePause:
				isBack = false;
				GameManager.Instance.Countinue();
				break;
			case BackAndroid.PlayGameShop:
				isBack = false;
				GameManager.Instance.OutShop();
				break;
			case BackAndroid.Nothing:
				// If title is 0 and numberStage > -1, the game pauses with ads and isBack stays
				// true. If title is 0 otherwise, it returns home. If title is not 0, an
				// interstitial plays first and then ShowPanelQuit clears isBack.
				if (PlayerPrefs.GetInt(title) == 0)
				{
					if (numberStage > -1)
					{
						GameManager.Instance.PauseGameAds();
					}
					else
					{
						isBack = false;
						PlayGame.Instance.Home();
					}
				}
				else
				{
					GoogleMobileAdsDemoScript.Instance.ShowInterAds(new EventAds(ShowPanelQuit));
				}
				break;
			case BackAndroid.GiftGet:
				isBack = false;
				// Unity names an instantiated prefab with a "(Clone)" suffix, so this finds the
				// spawned gift by name.
				GameObject _gift = GameObject.Find("giftbox(Clone)");
				if (_gift != null)
                {
					_gift.GetComponent<GiftControl>().Get();
				}
				break;
			case BackAndroid.GiftGetx3:
				isBack = false;
				GameObject _gift1 = GameObject.Find("giftbox(Clone)");
				if (_gift1 != null)
				{
					_gift1.GetComponent<GiftControl>().X3();
				}
				break;
			default:
				break;
		}
	}
	void ShowPanelQuit()
    {
		isBack = false;
		if (PlayerPrefs.GetInt(isRate) == 1)
		{
			backAndroid = BackAndroid.TitleQuit;
			PlayGame.Instance.PanelQuit.SetActive(true);
		}
		else
		{
			// While the player has not rated, quit attempts are counted. Only the second attempt
			// shows the rating panel, because the test is equality; attempts 1, 3, 4 and later
			// show the quit panel.
			checkRateQuit += 1;
			if (checkRateQuit == 2)
			{
				PlayGame.Instance.PopUpPanel(PlayGame.Instance.panelRate);
				backAndroid = BackAndroid.TitleRate;
			}
			else
			{
				backAndroid = BackAndroid.TitleQuit;
				PlayGame.Instance.PanelQuit.SetActive(true);
			}
		}
	}
    public void NapGold()//show ra anh nap gold o 
    {
		Instantiate(textNotGold, GameObject.Find("notgold").transform);
	}
	public void AddGold(int coin)
	{
		textCoinInShop = GameObject.Find("CoinInShop");//Show text cua coin o shop
		textCointOutShop = GameObject.Find("CoinOutShop");// show text cua coin o shop khi out
		// myScore keeps the old total so the tween counts from old to new over one second; for
		// example, 100 gold plus 50 counts from 100 up to 150.
		myScore = PlayerPrefs.GetInt(gold);
		PlayerPrefs.SetInt(gold, PlayerPrefs.GetInt(gold) + coin);//Cong vao tong gold
		if (textCoinInShop != null)//show text cua coin o shop
		{
			DOTween.To(() => myScore, (x) => myScore = x, PlayerPrefs.GetInt(gold), 1f)
			 .OnUpdate(() => {
				 textCoinInShop.GetComponent<Text>().text = myScore + "";
			 });
		}
		if (textCointOutShop != null)//show text cua coin o shop khi out
		{
			// The outside-shop label jumps straight to the new total without a tween.
			textCointOutShop.GetComponent<Text>().text = PlayerPrefs.GetInt(gold) + "";
		}
	}

}
