/*
 * Vertical two-colour gradient for a UI graphic whose colours drift over time. Start sets each end
 * colour to its start colour plus correctColor. Update moves both colours from start toward end in
 * a repeating cycle, and ModifyMesh colours each vertex between the bottom and top colours
 * according to its height.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("UI/Effects/FloatingGradient")]
public class FloatingGradient : BaseMeshEffect
{
	private void Start()
	{
		this.startTopColor = this.topColor;
		// Channel sums are cast to byte, so a sum over 255 wraps: 200 + 100 gives 44.
		this.endTopColor = new Color32((byte)(this.startTopColor.r + this.correctColor.r), (byte)(this.startTopColor.g + this.correctColor.g), (byte)(this.startTopColor.b + this.correctColor.b), (byte)(this.startTopColor.a + this.correctColor.a));
		this.startBottomColor = this.bottomColor;
		this.endBottomColor = new Color32((byte)(this.startBottomColor.r + this.correctColor.r), (byte)(this.startBottomColor.g + this.correctColor.g), (byte)(this.startBottomColor.b + this.correctColor.b), (byte)(this.startBottomColor.a + this.correctColor.a));
		this.curTime = 0f;
		this.image = base.GetComponent<Image>();
	}

	private void Update()
	{
		this.curTime += Time.deltaTime;
		// The factor is a sawtooth over needTime seconds: with needTime 10 and curTime 13 it is
		// 0.3, and it drops back to 0 at 20.
		this.topColor = Color32.Lerp(this.startTopColor, this.endTopColor, this.curTime % this.needTime / this.needTime);
		this.bottomColor = Color32.Lerp(this.startBottomColor, this.endBottomColor, this.curTime % this.needTime / this.needTime);
		// Needs an Image on the same object, found in Start.
		this.image.color = this.topColor;
	}

	public override void ModifyMesh(VertexHelper helper)
	{
		if (!base.IsActive() || helper.currentVertCount == 0)
		{
			return;
		}
		List<UIVertex> vertexList = new List<UIVertex>();
		helper.GetUIVertexStream(vertexList);
		float bottomY = vertexList[0].position.y;
		float topY = vertexList[0].position.y;
		for (int i = 1; i < vertexList.Count; i++)
		{
			float y = vertexList[i].position.y;
			if (y > topY)
			{
				topY = y;
			}
			else if (y < bottomY)
			{
				bottomY = y;
			}
		}
		float uiElementHeight = topY - bottomY;
		UIVertex vertex = default(UIVertex);
		for (int j = 0; j < helper.currentVertCount; j++)
		{
			helper.PopulateUIVertex(ref vertex, j);
			// The lowest vertex gets bottomColor, the highest gets topColor, and those between get
			// a proportional mix.
			vertex.color = Color32.Lerp(this.bottomColor, this.topColor, (vertex.position.y - bottomY) / uiElementHeight);
			helper.SetUIVertex(vertex, j);
		}
	}

	private float curTime;

	private Image image;

	private Color32 startTopColor;

	[SerializeField]
	private Color32 endTopColor;

	private Color32 startBottomColor;

	[SerializeField]
	private Color32 endBottomColor;

	public float needTime = 10f;

	public Color32 correctColor = Color.white;

	public Color32 topColor = Color.white;

	public Color32 bottomColor = Color.black;
}
