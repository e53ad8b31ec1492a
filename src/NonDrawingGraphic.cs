using UnityEngine;
using UnityEngine.UI;

// Dummy class that will never draw any UI
public class NonDrawingGraphic : Graphic {
	public override void SetMaterialDirty() { }
	public override void SetVerticesDirty() { }

	protected override void OnPopulateMesh(VertexHelper vh) { vh.Clear(); }
}
