/*
 * Runs timed reward boxes. Each Box is a small state machine that saves its next unlock time in
 * Scores as a DateTime.ToBinary string and draws awards when opened. BoxController calls
 * CheckState on every box each frame. On Start it schedules notifications for the simple and gold
 * boxes, and it reports whether any box is unlocked and the shortest wait.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = System.Random;

[Serializable]
public class Box
{
	/// <summary>
	/// These are tier thresholds. GetTypeForValue returns the highest tier whose threshold a value
	/// reaches, and GetValueForType maps a tier back to its threshold.
	/// </summary>
	const  float                NoneCoef       = -1;
	const  float                CommonCoef     = 0.5f;
	[Header("Настройка времени между двумя боксами")]
	[TooltipAttribute("Часов между двумя боксами")]
	public int rewardIntervalHours = 6;                //Enter time between rewards here
	[TooltipAttribute("Минут между двумя боксами")]
	public int                  rewardIntervalMinutes;
	[TooltipAttribute("Секунд между двумя боксами")]
	public int                  rewardIntervalSeconds;
	const  float                RareCoef       = 0.7f;
	const  float                EpicCoef       = 0.85f;
	const  float                LegendaryCoef  = 0.9f;
	const  float                BrilliantCoef  = 0.98f;

	public List<BoxState> AvailableStates;

	BoxState _lastBoxState;
	BoxState _currentBoxState;

	public string     BoxName;
	public LuckKoef MaxLuckKoef;

	public BoxState CurrentState
	{
		get => _currentBoxState;
		set
		{
			// Setting the same value is ignored, so _lastBoxState always holds the state before
			// the last real change.
			if (value == _currentBoxState) return;

			_lastBoxState    = _currentBoxState;
			_currentBoxState = value;
		}
	}

	public DateTime  NextRewardTime  => GetNextRewardTime();
	public TimeSpan TimeUntilReward => NextRewardTime.Subtract(DateTime.Now);


	private DateTime GetNextRewardTime()
	{
		var storedTime = Scores.Instance.GetBoxScore(BoxName).Time;
		// If no time is stored, the result is now, so TimeUntilReward is about zero and a waiting
		// box unlocks on its next check.
		return !string.IsNullOrEmpty(storedTime) ? DateTime.FromBinary(Convert.ToInt64(storedTime)) : DateTime.Now;
	}

	public void CheckState()
	{
		// The "Platinum" box is pinned to ONLY_BUY and never runs the timer logic.
		if (BoxName == "Platinum")
		{
			CurrentState = BoxState.ONLY_BUY;
			return;
		}

		// States without a case, such as UNLOCKED, are left unchanged.
		switch (CurrentState)
		{
			case BoxState.WAIT_TO_UNLOCK:
				if (TimeUntilReward <= TimeSpan.Zero)
				{
					CurrentState = BoxState.UNLOCKED;
				}

				break;
			// Taking an unlocked box returns it to UNLOCKED without touching the timer. Taking one
			// for ads restarts the countdown.
			case BoxState.TAKED_UNLOCKED:
				CurrentState = BoxState.UNLOCKED;

				break;
			case BoxState.MAY_FOR_ADS:
				break;
			case BoxState.TAKED_FOR_ADS:
				ResetNextRewardTime();
				CurrentState = BoxState.WAIT_TO_UNLOCK;

				break;
		}
	}

	public void ResetNextRewardTime()
	{
		// Example: 6 h, 0 min and 0 s schedules the next reward at now plus six hours.
		var scheduleTime = DateTime.Now.Add(new TimeSpan(rewardIntervalHours,
														  rewardIntervalMinutes,
														  rewardIntervalSeconds));
		StoreNextRewardTime(scheduleTime);
	}

	private void StoreNextRewardTime(DateTime time)
	{
		var box = Scores.Instance.GetBoxScore(BoxName);
		box.Time = time.ToBinary().ToString();
		Scores.Instance.SetBoxScore(box);
	}

	public int OpenBox(out SkinStruct[] structs)
	{
		int itemCount;

		var score = Scores.Instance.GetBoxScore(BoxName);

		// The last argument is true for the first three openings (OpenNumbers 0, 1 and 2). The
		// count is increased and saved after the award is drawn.
		structs = CarsAndLevelsStruct.Instance.GetAwardForValueType(MaxLuckKoef,
																	out itemCount,
																	score.OpenNumbers < 3);
		score.OpenNumbers++;
		Scores.Instance.SetBoxScore(score);

		return itemCount;
	}

	private static float GetValueForType(LuckKoef luck)
	{
		switch (luck)
		{
			case LuckKoef.NONE:
				return NoneCoef;
			case LuckKoef.COMMON:
				return CommonCoef;
			case LuckKoef.RARE:
				return RareCoef;
			case LuckKoef.EPIC:
				return EpicCoef;
			case LuckKoef.LEGENDARY:
				return LegendaryCoef;
			case LuckKoef.BRILLIANT:
				return BrilliantCoef;
			default:
				return NoneCoef;
		}
	}

	private static LuckKoef GetTypeForValue(float value)
	{
		// Example: 0.88 reaches EPIC (0.85) but not LEGENDARY (0.9), and 0.3 falls to NONE.
		if (value >= BrilliantCoef)
		{
			return LuckKoef.BRILLIANT;
		}

		if (value >= LegendaryCoef)
		{
			return LuckKoef.LEGENDARY;
		}

		if (value >= EpicCoef)
		{
			return LuckKoef.EPIC;
		}

		if (value >= RareCoef)
		{
			return LuckKoef.RARE;
		}

		if (value >= CommonCoef)
		{
			return LuckKoef.COMMON;
		}

		return LuckKoef.NONE;
	}
}

public class BoxController : MonoBehaviour
{
	public          Box[]      Boxes;

	public static BoxController Instance { get; private set; }
	
	private void Start()
	{
		Instance = this;
		
		foreach (var box in Boxes)
		{
			// Boxes already unlocked need no reminder.
			if (box.CurrentState != BoxState.UNLOCKED)
			{
				// Only "simple" and "gold" (matched in lower case) get reminders. Any other box is
				// skipped.
				switch (box.BoxName.ToLower())
				{
					case "simple":
						NotificationsController.SheduleNotification(NotificationType.SIMPLE_BOX_AVAILABLE, box.NextRewardTime);

						break;
					case "gold":
						NotificationsController.SheduleNotification(NotificationType.GOLD_BOX_AVAILABLE, box.NextRewardTime);

						break;
				}
			}
		}
	}

	public bool ReturnBestState() => Boxes.Any(box => box.CurrentState == BoxState.UNLOCKED);

	public TimeSpan ReturnBestTime()
	{
		// The search starts from Boxes[0] whatever its state, so that box's time can win even if
		// it is not waiting. Boxes must not be empty.
		var time = Boxes[0].TimeUntilReward;

		foreach (var box in Boxes)
		{
			if (box.CurrentState == BoxState.WAIT_TO_UNLOCK)
			{
				if (box.TimeUntilReward < time)
					time = box.TimeUntilReward;
			}
		}

		return time;
	}

	void Update()
	{
		foreach (var box in Boxes)
		{
			box.CheckState();
		}
	}
}
