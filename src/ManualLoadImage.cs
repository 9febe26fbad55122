/*
 * Each time the object is enabled, loads a sprite from Resources by the configured name and puts
 * it on the Image.
 */
using UnityEngine;
using UnityEngine.UI;

public class ManualLoadImage : MonoBehaviour {

	[SerializeField]private string _imageName;
	private Sprite _loadedObject;

	void OnEnable(){

		// Resources.Load returns null when no sprite exists at that path, which leaves the Image
		// without a sprite.
		_loadedObject = Resources.Load<Sprite> (_imageName);

		GetComponent<Image> ().sprite = _loadedObject;

	}

	void OnDisable(){
	}
	
}
