/*
 * Fills one row of the achievements list. It shows the localized description and the award value,
 * and builds a "complete/max" progress figure from the Scores singleton. The source of that figure
 * depends on the achievement type: level reached, cars destroyed, money, distance, gold, games
 * played, cars bought, levels played, or levels whose targets are all met. The row switches to its
 * completed look when the progress reaches the maximum or the achievement is already recorded as
 * earned.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class AchievemenElementUI : MonoBehaviour {

	[SerializeField]private Text _achText;
	[SerializeField]private Text _completeText;
	[SerializeField]private Text _awardText;
	[SerializeField]private Image _completeAchImage;


	/// <summary>
	/// The description key is the enum name plus " Description", so each AchievementType needs a
	/// matching entry in the language tables.
	/// </summary>
	public void SetAch(AchievementNode achievement){
		
		_achText.text = LanguageManager.GetWordOfCurrentLanguage (achievement.AchievementName.ToString()+" Description");
		
		// These defaults stand for types whose case sets nothing, such as CHAMPION or MECHANIC,
		// which show "0/1". MERCILESS sets only max, so it shows "0/4". These rows can only reach
		// the completed look through Scores.Instance.Achievements.
		int complete = 0;
		int max=1;

		switch (achievement.AchievementName) {

		case AchievementType.BEGGINER:
			complete = Scores.Instance.Level;
			max = 1;
			break;

		case AchievementType.AMATEUR:
			complete = Scores.Instance.Level;
			max = 5;
			break;
		
		case AchievementType.EXPERIENCED:
			complete = Scores.Instance.Level;
			max = 10;
			break;

		case AchievementType.PROFESSIONAL:
			complete = Scores.Instance.Level;
			max = 25;
			break;

		case AchievementType.GRAND_MASTER:
			complete = Scores.Instance.Level;
			max = 50;
			break;


		case AchievementType.NOT_CONCURRENCE:
			break;

		case AchievementType.TO_TEARS:

			// A level counts when the number of successful achievements on the current car's score
			// equals the level's target count. For example, with 3 levels of which 2 are fully
			// done, the row shows "2/3".
			foreach(LevelStruct ls in CarsAndLevelsStruct.Instance.Levels)
			{
				if(Scores.Instance.GetCurrentCarScore(ls.TargetName).AchievementsSuccess.Count==ls.Targets.Count)
				{
					complete++;
				}
			}
			max = CarsAndLevelsStruct.Instance.Levels.Count;
			break;

		case AchievementType.LITTLE_EVIL:
			complete = Scores.Instance.Destroyed;
			max = 5;
			break;

		case AchievementType.MADNESS:
			complete = Scores.Instance.Destroyed;
			max = 10;
			break;

		case AchievementType.BLAZE_WORLD:
			complete = Scores.Instance.Destroyed;
			max = 50;
			break;

		case AchievementType.ABSOLUTE_EVIL:
			complete = Scores.Instance.Destroyed;
			max = 100;
			break;

		case AchievementType.CHAMPION:
			break;
		
		case AchievementType.NOT_LOVE_BOT:
			break;

		case AchievementType.HARD_WORKER:
			complete = Scores.Instance.Money;
			max = 15000;
			break;

		case AchievementType.I_AM_ALL:
			complete = Scores.Instance.Money;
			max = 50000;
			break;

		case AchievementType.MY_DARLING:
			complete = Scores.Instance.Money;
			max = 100000;
			break;


		case AchievementType.BRAKE:
			complete = Scores.Instance.Distance;
			max = 1;
			break;

		case AchievementType.GAS_PEDAL:
			complete = Scores.Instance.Distance;
			max = 3;
			break;

		case AchievementType.RIDE_LOVER:
			complete = Scores.Instance.Distance;
			max = 5;
			break;

		case AchievementType.TRAVELER:
			complete = Scores.Instance.Distance;
			max = 10;
			break;


		case AchievementType.RICH:
			complete = Scores.Instance.Gold;
			max = 500;
			break;
	
		case AchievementType.MAJOR:
			break;

		case AchievementType.MERCILESS:
			max = 4;
			break;

			
		case AchievementType.MECHANIC:
			break;

		case AchievementType.MORE_LOVER:
			break;

		case AchievementType.BEAUTY_LOVER:
			break;


		case AchievementType.NOT_CHAMPION:
			break;



		case AchievementType.GAMER:
			complete = Scores.Instance.GamesPlayed;
			max = 100;
			break;


		case AchievementType.COLLECTOR:

			// Counts bought cars against all cars, so owning 4 of 10 shows "4/10".
			complete += Scores.Instance.Cars.Count(carS => carS.Buyed);
			max = Scores.Instance.Cars.Count;

			break;



		case AchievementType.RESEARCHER:

			// A level counts as explored once it has been played at least once.
			complete += Scores.Instance.Levels.Count(level => level.GamesPlayed != 0);
			max = Scores.Instance.Levels.Count;

			break;
		}


		_completeText.text = complete+"/"+max;
		_awardText.text = achievement.AwardValue.ToString();

		// Either check is enough. Money of 20000 completes HARD_WORKER (max 15000) even if it was
		// never recorded, and a recorded name completes a type whose progress stays at "0/1". The
		// progress text is then replaced by the localized completed caption.
		if (complete >= max||Scores.Instance.Achievements.Contains(achievement.AchievementName.ToString())) {
			
			_completeAchImage.enabled=true;
			_completeText.text=LanguageManager.GetWordOfCurrentLanguage("Achievemented Text");

		}
	
	
	}
}
