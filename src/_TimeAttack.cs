/*
 * Runs the time-attack countdown across successive level scenes, keeping run state in static
 * ApplicationModel fields so it survives each scene load. Awake either starts a fresh run or
 * counts a passed level, raises difficulty and adds bonus time. After a one-second delay
 * FixedUpdate drains the shared time and redraws the labels. At zero it ends the run once, reports
 * achievements and starts GameOverTime, which loads the high-score screen.
 */
using UnityEngine;
using System.Collections;

public class _TimeAttack : MonoBehaviour
{
	private const string ClientID = "YOUR_CLIENT_ID.apps.googleusercontent.com";
	private const string PRIME_ACHIEVEMENT = "YOUR_PRIME_ACHIEVEMENT_ID";
	private const string TIMEATTACKED_ACHIEVEMENT = "YOUR_TIMEATTACKED_ACHIEVEMENT_ID";
	private const string AINTNOBODYGOTTIMEFORTHAT_ACHIEVEMENT = "YOUR_AINTNOBODYGOTTIMEFORTHAT_ACHIEVEMENT_ID";
	
	bool TimeCounting;		
	_GameManager GM;
	public UILabel TimeLabel;
	public UILabel ScoreLabel;
	public UILabel MovesLabel;
	public float StartingTime;
	public GameObject EasyIcon, MediumIcon, HardIcon, DamnIcon;
	
	void Awake() { 
		GM = GetComponent<_GameManager>();
		TimeCounting = false;		
		
		// While GameOver is set, a loaded scene neither counts a level nor resets the run.
		if (ApplicationModel.GameOver == false) {
			if(ApplicationModel.TimeAttackStarted)
			{				
				/* Проверка и индикатор сложности*/
				ApplicationModel.LevelsPassed++;
				// Difficulty is raised before ExtraTime, so the level that crosses a threshold
				// already gets the new tier's bonus: the 6th level sets Diff 1 and adds 10 s
				// instead of 7.
				IncreaseDifficulty();
				ExtraTime();	
			} 
			else 
			{	
				ApplicationModel.TotalMovesTA = 0;
				ApplicationModel.LevelsPassed = 0;	
				ApplicationModel.Diff = 0;
				ApplicationModel.TotalTime = StartingTime;	
				ApplicationModel.TimeAttackStarted = true;
				ApplicationModel.GameOver = false;
				ApplicationModel.SendHighScore = false;
			}	
		}

		int NewUser = PlayerPrefs.GetInt("PlayedTimeAttack");
		if(NewUser == 0)
		{
			PlayerPrefs.SetInt("PlayedTimeAttack", 1);
			PlayerPrefs.Save();
		}

		StartCoroutine(StartTimer());
		StartCoroutine (CountSeconds ());
	}
	
	void IncreaseDifficulty() 
	{	
		// Diff changes only when LevelsPassed equals exactly 6, 11, 16, 21, 26 or 31; other counts
		// keep the current tier, which stays at 6 past 31.
		if (ApplicationModel.LevelsPassed == 6) 
		{       	
			ApplicationModel.Diff = 1;
		}
        	else
		{
			if (ApplicationModel.LevelsPassed == 11) 
			{					
				ApplicationModel.Diff = 2;
			}
			else 
			{
				if (ApplicationModel.LevelsPassed == 16) 
				{					
					ApplicationModel.Diff = 3;
				}
				else 
				{
					if (ApplicationModel.LevelsPassed == 21)
					{					
						ApplicationModel.Diff = 4;
					}
					else
					{
						if (ApplicationModel.LevelsPassed == 26)
						{					
							ApplicationModel.Diff = 5;
						}
						else
						{
							if (ApplicationModel.LevelsPassed == 31)
							{					
								ApplicationModel.Diff = 6;
							}
						}
					}
				}
			}
		}
	}
	void ExtraTime () 
	{	
		// Bonus seconds for Diff 0 to 6 are 7, 10, 15, 20, 20, 26 and 32; any other Diff adds
		// nothing.
		if(ApplicationModel.Diff == 0 ) 
			ApplicationModel.TotalTime += 7.0f;
		else
		{
			if (ApplicationModel.Diff == 1 ) 
				ApplicationModel.TotalTime += 10.0f;
			else
			{
				if (ApplicationModel.Diff == 2 ) 
					ApplicationModel.TotalTime += 15.0f;
				else
				{
					if (ApplicationModel.Diff == 3 ) 
						ApplicationModel.TotalTime += 20.0f;
					else
					{
						if (ApplicationModel.Diff == 4 ) 
							ApplicationModel.TotalTime += 20.0f;
						else
						{
							if (ApplicationModel.Diff == 5 ) 
								ApplicationModel.TotalTime += 26.0f;
						else
							{
								if (ApplicationModel.Diff == 6 ) 
									ApplicationModel.TotalTime += 32.0f;
							}
						}
					}
				}
			}
		}
	}
	
	IEnumerator StartTimer() 
	{
		yield return new WaitForSeconds(1f);			
		TimeCounting = true;				
	}
	
	void FixedUpdate () 
	{		
		if (TimeCounting == true) 
		{			
			if (ApplicationModel.TotalTime > 0) 
			{	
				// MoveTowards stops at 0, so time never goes negative and the else branch runs on
				// a later step.
				ApplicationModel.TotalTime = Mathf.MoveTowards(ApplicationModel.TotalTime, 0, Time.deltaTime);				
			}
			else 
			{		
				// FixedUpdate keeps reaching this point while time stays at 0, so the GameOver
				// flag limits the end-of-run work to one pass.
				if(ApplicationModel.GameOver == false)
				{			
					ApplicationModel.GameOver = true;
					ApplicationModel.SendHighScore = true;			
					GM.ShowText("GameOver!", 1f);
					SoundManager.PlaySFX(SoundManager.LoadFromGroup("Success"));
					if(ApplicationModel.LevelsPassed == 0) 
					{
						if(Application.platform == RuntimePlatform.IPhonePlayer) 
						{
						if(ApplicationModel.isGameCenterInit)
								GameCenterManager.submitAchievement(100f, AINTNOBODYGOTTIMEFORTHAT_ACHIEVEMENT, true);
						}
						else if(Application.platform == RuntimePlatform.Android) 
						{
							Singleton<GooglePlayManager>.instance.reportAchievementById(AINTNOBODYGOTTIMEFORTHAT_ACHIEVEMENT);
						}
					}				
					// IsPrimeNumber(0) is false, so a zero-level run earns only the achievement
					// above, while ending after 7 levels earns this one.
					if(IsPrimeNumber(ApplicationModel.LevelsPassed))
					{
						if(Application.platform == RuntimePlatform.IPhonePlayer) 
						{
						if(ApplicationModel.isGameCenterInit)
								GameCenterManager.submitAchievement(100f, PRIME_ACHIEVEMENT, true);
						}
						else if(Application.platform == RuntimePlatform.Android) 
						{
								Singleton<GooglePlayManager>.instance.reportAchievementById(PRIME_ACHIEVEMENT);
						}
					}
					StartCoroutine(GameOverTime());
				}
			}
		}
		
		// The truncated total is split into minutes and seconds: 125.7 s gives 2 and 5, shown as
		// 2:05 by the padding branch.
		int Minutes = (int)ApplicationModel.TotalTime / 60;
		int Seconds = (int)ApplicationModel.TotalTime % 60;
		
		if(Seconds < 10) {
			string TotalText = Minutes +":0"+ Seconds;
			TimeLabel.text = TotalText;
		}
		else {
			string TotalText = Minutes +":"+ Seconds;
			TimeLabel.text = TotalText;
		}

		string LvlScore = string.Empty + ApplicationModel.LevelsPassed;
		string TotalMovesText = string.Empty + ApplicationModel.TotalMovesTA;
		
		ScoreLabel.text = LvlScore;
		MovesLabel.text = TotalMovesText;
	}
	
	IEnumerator GameOverTime () 
	{
		yield return new WaitForSeconds(1f);			
		
		if (GM.myCountly != null) {
			CountlyEvent myEvent = new CountlyEvent();
			myEvent.Key = "TimeAttackScored";
			myEvent.Count = 1;
			myEvent.Sum = ApplicationModel.LevelsPassed;
			GM.myCountly.PostEvent(myEvent);
		}
		
		// Clearing this sends Awake to its fresh-run branch when a time-attack scene next loads
		// with GameOver false.
		ApplicationModel.TimeAttackStarted = false;
		
		SMGameEnvironment.Instance.SceneManager.LoadScreen("Highscores", "SMBlindsTransition");
	}
	
	public bool IsPrimeNumber (int num) 
	{
		// Trial division tries every divisor from 2 to num/2, and values below 2 start false. For
		// example, 9 fails at 3, while 7 passes both 2 and 3.
		bool r = num >= 2; 
		int hnum = num / 2;
		int i = 0;		
		for (i = 2; i <= hnum ; i++) 
		{ 
			if (num % i == 0) 
			{ r = false; } 
		}
		return r;
	}
	
	/// <summary>
	/// TimeElapsed rises once per second of accumulated frame time, whatever TimeCounting or
	/// GameOver hold, and any overshoot past one second is dropped.
	/// </summary>
	IEnumerator CountSeconds() {
		while(true) {
			float timer = 0;
			while(timer < 1.0f) {
				yield return 0;
				timer += Time.deltaTime;
			}
			ApplicationModel.TimeElapsed++;
		}
	}
}
