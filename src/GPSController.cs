/*
 * Wraps Google Play Games sign-in, leaderboard and achievement calls behind Unity's Social API.
 * Each public action checks authentication first; when signed out it records the wanted action in
 * currentLoginFrom, with any score or achievement in currentScore and currentAchivement, then
 * starts sign-in, and the auth callback replays that action and clears it. Sign-in success or
 * failure is persisted as the gps_autologin flag, and each successful login or score submission
 * pulls the player's rank and best score into PlayerPrefs.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;

public class GPSController : MonoBehaviour {
	public string  GPS_Msg = "";
	[Header("REALTIME")]
	public bool GPS_IsLoging = false;
	public bool GPS_AutoLogin = false;
	private string leaderboard = "YOUR_LEADERBOARD_ID";
	/// <summary>
	/// Pending action to replay after sign-in: showLD, submitScore, showAchivement or
	/// submitAchivement; empty for none.
	/// </summary>
	private string currentLoginFrom = "";
	/// <summary>
	/// Holds either the score to submit or the achievement progress, depending on the pending
	/// action.
	/// </summary>
	private float currentScore = 0.0F;
	private string currentAchivement = "";

	void Awake () {
		Config.MyGPSController = this;
		int val = PlayerPrefs.GetInt ("gps_autologin", 0);
		if (val == 0) {
			GPS_AutoLogin = false;
		} else {
			GPS_AutoLogin = true;
		}
		GPS_Init ();
	}
	public void GPS_Init() {
		PlayGamesPlatform.DebugLogEnabled = false;
		PlayGamesPlatform.Activate ();
	}
	public bool GPS_IsLogin() {
		return Social.localUser.authenticated;
	}
	public void GPS_Login() {
		if (!GPS_IsLogin ()) {
			GPS_IsLoging = true;
			Social.localUser.Authenticate ((bool success) => {
				if (success) {
					if (Config.DEBUG) {
						Debug.Log ("GPS : Login Sucess");
					}
					SetAutoConnected(true);
					GPS_GetRank();
					// The pending action is replayed only on success; after a failure
					// currentLoginFrom keeps its value until a later successful login.
					if (currentLoginFrom == "showLD") {
						((PlayGamesPlatform)Social.Active).ShowLeaderboardUI(leaderboard);
					}
					else if (currentLoginFrom == "submitScore") {
						GPS_SubmitScore(currentScore);
					}
					else if (currentLoginFrom == "showAchivement") {
						Social.ShowAchievementsUI();
					}
					else if (currentLoginFrom == "submitAchivement") {
						GPS_SubmitAchivement(currentAchivement, currentScore);
					}
					currentLoginFrom = "";
					
				} else {
					if (Config.DEBUG) {
						Debug.Log ("GPS : Login Failed");
					}
					SetAutoConnected(false);
					GPS_Msg = "Authentication Failed";
				}
			});
		}
	}

	void SetAutoConnected(bool autoYes) {
		GPS_IsLoging = false;
		// The flag is written only when it changes to true, but every failure writes false.
		if (GPS_AutoLogin == false && autoYes != false) {
			GPS_AutoLogin = true;
			PlayerPrefs.SetInt ("gps_autologin", 1);
			PlayerPrefs.Save ();
		} else if (autoYes == false) {
			GPS_AutoLogin = false;
			PlayerPrefs.SetInt ("gps_autologin", 0);
			PlayerPrefs.Save ();
		}
	}

	public void Logout() {
		((PlayGamesPlatform)Social.Active).SignOut ();
	}

	public void GPS_ShowLD() {
		if (!GPS_IsLogin ()) {
			currentLoginFrom = "showLD";
			GPS_Login ();
		} else {
			((PlayGamesPlatform)Social.Active).ShowLeaderboardUI(leaderboard);
		}
	}

	private void GPS_SubmitScore(float Score) {
		if (!GPS_IsLogin ()) {
			return;
		}
		GPS_Msg = "Submitting Highscore...";
		// Scores are sent in thousandths as a long: 12.345 becomes 12345, and GPS_GetRank divides
		// by 1000 to store 12.345 back.
		Social.ReportScore ((long)(Score*1000), leaderboard, (bool success) => {
			if (success) {
				GPS_Msg = "Highscore Submitted !";
				GPS_GetRank();
				if (Config.DEBUG) {
					Debug.Log ("GPS : Update Score Success");
				}
			} else {
				if (Config.DEBUG) {
					Debug.Log ("GPS : Update Score Fail");
				}
				GPS_Msg = "Submission Error";
			}
		});
	}

	public void GPS_LoginAndSubmitScore(float Score) {
		if (!GPS_IsLogin ()) {
			currentScore = Score;
			currentLoginFrom = "submitScore";
			GPS_Login ();
		} else {
			GPS_SubmitScore(Score);
		}
	}

	public void GPS_GetRank() {
		if (!GPS_IsLogin ()) {
			return;
		}
		((PlayGamesPlatform)Social.Active).LoadScores(leaderboard,
			LeaderboardStart.PlayerCentered,
			/*range*/1,
			LeaderboardCollection.Public,
			LeaderboardTimeSpan.AllTime,
			(LeaderboardScoreData data) =>
			{
				if(data.Valid) {
					PlayerPrefs.SetFloat("gps_highscore", data.PlayerScore.value/1000.0f);
					PlayerPrefs.SetInt("gps_rank", data.PlayerScore.rank);
					PlayerPrefs.Save();
					if (Config.DEBUG) {
						Debug.Log("GPS : Rank : "+data.PlayerScore.rank + " - Score : "+data.PlayerScore.value);
					}
				}
			}
		   );
	}

	public void GPS_ShowAchivement() {
		if (!GPS_IsLogin ()) {
			currentLoginFrom = "showAchivement";
			GPS_Login ();
		} else {
			Social.ShowAchievementsUI ();
		}
	}

	private void GPS_SubmitAchivement(string achivement, float progress) {
		if (!GPS_IsLogin ()) {
			return;
		}
		GPS_Msg = "Submitting Achivement...";
		Social.ReportProgress (achivement, progress, (bool success) => {
			if (success) {
				GPS_Msg = "Achivement Submitted !";
				if (Config.DEBUG) {
					Debug.Log ("GPS : Update Achivement Success");
				}
			} else {
				if (Config.DEBUG) {
					Debug.Log ("GPS : Update Achivement Fail");
				}
				GPS_Msg = "Achivement Error";
			}
		});
	}

	public void GPS_LoginAndSubmitAchivement(string achivement, float progress) {
		if (!GPS_IsLogin ()) {
			// Progress reuses currentScore while the achievement id waits in currentAchivement for
			// the login callback.
			currentScore = progress;
			currentAchivement = achivement;
			currentLoginFrom = "submitAchivement";
			GPS_Login ();
		} else {
			GPS_SubmitAchivement(achivement, progress);
		}
	}
}
