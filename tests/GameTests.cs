using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests {
	[Fact]
	public void LetterBoxesBarATallScreenTopAndBottomOnly() {
		GameObject bars = new GameObject("Bars", typeof(AspectRatioLetterBoxes));
		try {
			Screen.width = 1080;
			Screen.height = 1920;
			GUI.drawnRects.Clear();
			bars.SendMessage("OnGUI");
			Assert.Equal(new[] { new Rect(0, 0, 1080, 623), new Rect(0, 1297, 1080, 623) }, GUI.drawnRects);

			Screen.width = 2560;
			Screen.height = 1600;
			GUI.drawnRects.Clear();
			bars.SendMessage("OnGUI");
			Assert.Equal(new float[] { 0, 0 }, GUI.drawnRects.Select(r => r.width * r.height));
		} finally {
			GameObject.sceneRoots.Remove(bars);
		}
	}
}
