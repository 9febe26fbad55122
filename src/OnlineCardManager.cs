/*
 * Runs matchmaking for an online-mode card. ConnectToGame moves the card into UpPanelManager's
 * container and starts the ConnectToRoom coroutine; a second call while that coroutine is stored
 * goes to CancelSearch, which undoes those steps. ConnectToRoom hides the targets, shows the
 * connection panel and asks ConnectToRandomManager for a game. In race mode it then shows the wait
 * time, the player count and a 15-second start countdown. In OnlineBomb mode connecting and
 * cancelling return early, and Update writes a days-hours-minutes countdown into the connect label
 * instead.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class OnlineCardManager : BaseCardManager
{
	[SerializeField]
	private GameObject _connectionPanel;

	[SerializeField]
	private Text _waitingTimeText;

	[SerializeField]
	private Text _playersFoundText;

	[SerializeField]
	private Text _pressToConnect;

	/// <summary>
	/// Set by ConnectToGame and cleared only by CancelSearch, so it stays non-null after the
	/// coroutine ends on its own, and the next ConnectToGame call cancels instead of searching
	/// again.
	/// </summary>
	private Coroutine _coroutine;

	private Transform _firstParent;

	private static readonly DateTime OnlineReleaseDate = new DateTime(2018, 3, 22);

	private bool _waiting;

	/// <summary>
	/// Seconds spent with more than one player in the room; it is reset whenever the count drops
	/// back to one, so the 15-second countdown starts over.
	/// </summary>
	private float _waitSeconds = 0f;

	private void Awake()
	{
		// Captured before ConnectToGame reparents the card, so CancelSearch can put it back.
		this._firstParent = base.transform.parent;
	}

	public void ConnectToGame()
	{
		// Runs for every mode, OnlineBomb included, before the mode check below.
		ConnectToRandomManager.Connect(false);
		if (base.GameMode == GameMode.OnlineBomb)
		{
			return;
		}
		if (this._coroutine != null)
		{
			this.CancelSearch();
			return;
		}
		// Leaves any room still joined before the search asks for a new one.
		if (PhotonNetwork.inRoom)
		{
			PhotonNetwork.LeaveRoom(true);
		}
		UpPanelManager.Instance.Container.gameObject.SetActive(true);
		base.transform.SetParent(UpPanelManager.Instance.Container);
		this._coroutine = base.StartCoroutine(this.ConnectToRoom());
	}

	private void Update()
	{
		if (base.GameMode != GameMode.OnlineBomb)
		{
			return;
		}
		string days = LanguageManager.GetWordOfCurrentLanguage("Days", true, string.Empty);
		string hours = LanguageManager.GetWordOfCurrentLanguage("Hours", true, string.Empty);
		string minutes = LanguageManager.GetWordOfCurrentLanguage("Minutes", true, string.Empty);
		TimeSpan timeLeft = OnlineCardManager.OnlineReleaseDate - DateTime.Now;
		// Numbers and localized unit words are joined with no spaces: 2 days, 5 hours and 30
		// minutes give "2", Days, "5", Hours, "30", Minutes.
		this._pressToConnect.text = string.Format("{0}{1}{2}{3}{4}{5}", new object[] { timeLeft.Days, days, timeLeft.Hours, hours, timeLeft.Minutes, minutes });
	}

	private IEnumerator ConnectToRoom()
	{
		yield return new WaitForSeconds(0.1f);
		if (base.GameMode == GameMode.OnlineBomb)
		{
			yield break;
		}
		base.TargetsGameObject.SetActive(false);
		this._connectionPanel.SetActive(true);
		// The parent Animator plays Hide while the panel is up; CancelSearch plays Show to reverse
		// it.
		base.GetComponentInParent<Animator>().Play("Hide");
		GameControllers.TrackEvent("SelectGameMode", base.GameMode.ToString(), true);
		this._waitingTimeText.gameObject.SetActive(false);
		this._playersFoundText.gameObject.SetActive(false);
		// Stays true until CancelSearch clears it.
		BaseDialogueWindow.DialogActive = true;
		float seconds = 0f;
		this._waitSeconds = 0f;
		switch (base.GameMode)
		{
			case GameMode.OnlineDerbi:
			{
				// Derby mode only waits 3 s, requests a game and ends the coroutine without
				// showing wait time or player info.
				yield return new WaitForSeconds(3f);
				ConnectToRandomManager.ConnectToGame(this.GameMode);
				yield break;
			}
			case GameMode.OnlineRace:
			case GameMode.OnlineBomb:
			{
				yield return new WaitForSeconds(1f);
				ConnectToRandomManager.ConnectToGame(this.GameMode);
				// Polls once per frame until Photon reports the room as joined.
				while (!PhotonNetwork.inRoom)
				{
					yield return new WaitForSeconds(Time.deltaTime);
				}
				this._waitingTimeText.gameObject.SetActive(true);
				this._playersFoundText.gameObject.SetActive(true);
				// Runs until the room is closed or left, which ends the search.
				while (PhotonNetwork.inRoom && PhotonNetwork.room.IsOpen)
				{
					seconds += Time.deltaTime;
					object[] parts = new object[] { LanguageManager.GetWordOfCurrentLanguage("Waiting Time", true, string.Empty), ": ", null, null, null, null };
					parts[2] = (int)(seconds / 60f);
					parts[3] = ":";
					// Pads seconds below ten with a zero: at 125.4 s the parts are 2, ":", "0", 5,
					// so the label reads Waiting Time: 2:05.
					parts[4] = ((int)seconds % 60 >= 10 ? string.Empty : "0");
					parts[5] = (int)seconds % 60;
					this._waitingTimeText.text = string.Concat(parts);
					this._playersFoundText.text = string.Concat(new object[] { LanguageManager.GetWordOfCurrentLanguage("Players Found", true, string.Empty), ": ", PhotonNetwork.room.PlayerCount, "/", PhotonNetwork.room.MaxPlayers });
					if (PhotonNetwork.room.PlayerCount > 1)
					{
						this._waitSeconds += Time.deltaTime;
						// Replaces % in the localized text with the whole seconds left: at
						// _waitSeconds 3.7 the clamp gives 11.3, shown as 11; past 15 it stays at
						// 0.
						this._waitingTimeText.text = LanguageManager.GetWordOfCurrentLanguage("Game Start After", true, string.Empty).Replace("%", ((int)Mathf.Clamp(15f - this._waitSeconds, 0f, 15f)).ToString());
						// Only the master client starts the game, and only after more than 15
						// seconds with two or more players.
						if (PhotonNetwork.isMasterClient && this._waitSeconds > 15f)
						{
							ConnectToRandomManager.StartAnyGame();
						}
					}
					else
					{
						this._waitSeconds = 0f;
					}
					yield return new WaitForSeconds(Time.deltaTime);
				}
				yield break;
			}
			default:
			{
				yield break;
			}
		}
	}

	public void CancelSearch()
	{
		if (base.GameMode == GameMode.OnlineBomb)
		{
			return;
		}
		BaseDialogueWindow.DialogActive = false;
		// Stops the search before the UI is restored, so the coroutine no longer writes the texts
		// afterwards.
		base.StopCoroutine(this._coroutine);
		this._coroutine = null;
		UpPanelManager.Instance.Container.gameObject.SetActive(false);
		base.transform.SetParent(this._firstParent);
		base.GetComponentInParent<Animator>().Play("Show");
		this._connectionPanel.SetActive(false);
		// Leaves any joined room once the card and panel are back in place.
		ConnectToRandomManager.LeaveRooms(false);
	}
}
