/*
 * Gives a button pressed feedback through the Gradient on a child. On press the child Text takes
 * newColor, its Outline turns off and pressed is set, so Gradient stops tinting the vertices.
 * Release or pointer exit restores startColor, the outline and the tint.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ColorChange : MonoBehaviour,IPointerDownHandler,IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{
	private Gradient gradient;

	void Start(){
		// Takes the first Gradient among this object and its children. Gradient.Start adds this
		// component to the parent of gradient texts inside buttons.
		gradient = GetComponentInChildren<Gradient> ();
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		if (gradient.GetComponent<Text> ()) {
			// Setting Graphic.color marks the vertices dirty, so the mesh is rebuilt on the next
			// canvas update. By then pressed is true and ModifyMesh leaves the flat colour.
			gradient.GetComponent<Text> ().color = gradient.newColor;
		}
		if (gradient.GetComponent<Outline> ()) {
			gradient.GetComponent<Outline> ().enabled = false;
		}
		gradient.pressed = true;
	}
	public void OnPointerEnter(PointerEventData eventData)
	{

	}
	public void OnPointerExit(PointerEventData eventData)
	{
		if (gradient.GetComponent<Text> ()) {
			gradient.GetComponent<Text> ().color = gradient.startColor;
		}
		if (gradient.GetComponent<Outline> ()) {
			gradient.GetComponent<Outline> ().enabled = true;
		}
		gradient.pressed = false;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		if (gradient.GetComponent<Text> ()) {
			gradient.GetComponent<Text> ().color = gradient.startColor;
		}
		if (gradient.GetComponent<Outline> ()) {
			gradient.GetComponent<Outline> ().enabled = true;
		}
		gradient.pressed = false;
	}
}
