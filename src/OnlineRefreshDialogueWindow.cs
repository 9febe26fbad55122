/*
 * Shows a refresh prompt in online play, logging an analytics event for each choice. Its close
 * button appears only after a two-second delay.
 */
using System;
using System.Collections;
using UnityEngine;
public class OnlineRefreshDialogueWindow : BaseDialogueWindow
{
	public GameObject IfYouLeaveTextGameObject;

	[SerializeField]
	private GameObject _closeButton;

	private IEnumerator Start()
	{
		// Start is a coroutine, so the handlers are attached first and the close button is shown
		// after the wait.
		base._needClose = false;
		// Two handlers are attached to NoAction, so both events are logged when it fires.
		base.NoAction += delegate
		{
			GameControllers.TrackEvent("Video for refresh");
		};
		base.YesAction += delegate
		{
			GameControllers.TrackEvent("Gold for refresh");
		};
		base.NoAction += delegate
		{
			GameControllers.TrackEvent("Not refresh");
		};
		yield return new WaitForSeconds(2f);
		_closeButton.SetActive(true);
	}

	/// <summary>
	/// Only the body text is applied. Mode, title, cost and the close flag are ignored here.
	/// </summary>
	public override void SetMode(DialogueMode mode, string baseText, string titleText = "", ValueType costType = ValueType.MONEY, int cost = 0, bool needClose = true)
	{
		_baseText.text = baseText;
	}
}
