/*
 * Fills one level-award row with the localized award name and enemy-destroyed progress against a
 * fixed target. Each known award type also turns on its own extra decoration. Award types without
 * a case show "0/1" and stay incomplete.
 */
using UnityEngine;
using UnityEngine.UI;

public class AwardElementUI : MonoBehaviour {


	[SerializeField]private Text _awardText;

	[SerializeField]private Text _completeText;
	[SerializeField]private GameObject _awardImage;
	[SerializeField]private GameObject _awardSubs;

	[SerializeField]private Image _completeAchImage;


	public void SetAward(LevelAward award){

		_awardText.text = LanguageManager.GetWordOfCurrentLanguage(award.AwardName.ToString());

		int complete = 0;
		int max=1;

		switch (award.AwardName) {
		case LevelAwardType.Destroy100Cars:
			complete = Scores.Instance.EnemyDestroyed;
			max = 100;
			_awardSubs.SetActive(true);
			break;

		// In this case the target is 200, and it shows _awardImage rather than _awardSubs.
		case LevelAwardType.Destroy500Cars:
			complete = Scores.Instance.EnemyDestroyed;
			_awardImage.SetActive(true);
			max = 200;
			break;

		}

		_completeText.text = complete+"/"+max;
		
		if (complete >= max) {
			
			_completeAchImage.enabled=true;
			_completeText.text=LanguageManager.GetWordOfCurrentLanguage("Achievemented Text");
			
		}
	}
}
