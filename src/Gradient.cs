/*
 * Paints a UI graphic's vertices with a vertical blend from bottomColor to topColor. The blend is
 * skipped while pressed is set, so ColorChange can show a flat pressed colour. On start it also
 * localizes the Text and hooks up ColorChange for button labels.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[AddComponentMenu("UI/Effects/Gradient")]
public class Gradient : BaseMeshEffect
{

	public Color startColor;

    public Color newColor = new Color32(11,11,11,255);

    public Color32 topColor = Color.white;

    public Color32 bottomColor = Color.black;

	public bool pressed;



	/// <summary>
	/// Runs only when GameControllers.Instance exists. It saves the text colour as startColor for
	/// ColorChange to restore, then swaps in the localized word keyed by the GameObject name when
	/// one exists.
	/// </summary>
	protected override void Start(){

		if (GameControllers.Instance) {
			startColor = GetComponent<Text> ().color;
			string str = LanguageManager.GetWordOfCurrentLanguage (name);
			if (str != string.Empty) {
				GetComponent<Text> ().text = str;
			}
			// The Button may be on this object or any ancestor, but ColorChange is always added to
			// the immediate parent.
			if (GetComponentInParent<Button> () && !transform.parent.gameObject.GetComponent<ColorChange> ()) {
					transform.parent.gameObject.AddComponent<ColorChange> ();
			}
		}

	}

    public override void ModifyMesh(VertexHelper helper)
    {
        // Returning while pressed keeps the plain Text colour set by ColorChange.
        if (!IsActive() || helper.currentVertCount == 0||pressed)
            return;

        List<UIVertex> vertexList = new List<UIVertex>();
        helper.GetUIVertexStream(vertexList);

        // Finds the lowest and highest vertex y so each vertex can be placed proportionally
        // between them.
        var bottomY = vertexList[0].position.y;
        var topY = vertexList[0].position.y;

        for (var i = 1; i < vertexList.Count; i++)
        {
            var y = vertexList[i].position.y;
            if (y > topY)
            {
                topY = y;
            }
            else if (y < bottomY)
            {
                bottomY = y;
            }
        }

        var uiElementHeight = topY - bottomY;

        var vertex = new UIVertex();
        for (var i = 0; i < helper.currentVertCount; i++)
        {
            helper.PopulateUIVertex(ref vertex, i);
            // The blend factor is the vertex's height fraction. With bottom 0, top 20 and a vertex
            // at y 5, it is 0.25 of the way from bottomColor to topColor.
            vertex.color = Color32.Lerp(bottomColor, topColor, (vertex.position.y - bottomY) / uiElementHeight);
            helper.SetUIVertex(vertex, i);
        }
    }
}
