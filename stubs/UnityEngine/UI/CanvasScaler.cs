// Stand-in for Unity UI (UnityEngine.UI): the canvas scaler keeps its settings; nothing is laid out.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class CanvasScaler : UIBehaviour
	{
		public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize }
		public enum ScreenMatchMode { MatchWidthOrHeight }

		public ScaleMode uiScaleMode { get; set; }
		public ScreenMatchMode screenMatchMode { get; set; }
		public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);
		public float matchWidthOrHeight { get; set; }
		public float referencePixelsPerUnit { get; set; } = 100f;
	}
}
