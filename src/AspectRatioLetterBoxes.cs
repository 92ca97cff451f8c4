using UnityEngine;

public class AspectRatioLetterBoxes : MonoBehaviour {

	private float native_width = 2560.0f; //native design resolution width
	private float native_height = 1600.0f; //native design resolution height
	public Texture2D letterBoxTexture;
	
	private float letterbox_height;
	private float letterbox_width;
	//adjusts the how far from the edge, I.E. when in landscape, to get rid of that white strip 
	private float letterbox_offset;
	
	private bool height_is_main;
	
	void Start () {
	}

	void Update () {
	}

	void OnGUI () {
		// Design aspect is height over width: 1600 / 2560 = 0.625.
		float native_aspect = native_height / native_width;
		//Calculate aspect ratio for the device's screen
		float screen_aspect = (float)Screen.height / Screen.width;
		
		//Find the height / width constraint, it is different depending on the scale
		float width_constraint = Screen.width / native_width;
		float height_constraint = Screen.height / native_height;
		
		//if the screen is constrained by the height ( devices that have a larger screen width )
		if(screen_aspect > native_aspect) {
			height_is_main = true;
			// A taller screen than the design is limited by width, so both axes use the width
			// scale; for 1080x1920 that is 1080 / 2560 = 0.421875.
			height_constraint = width_constraint;
		} else {
			height_is_main = false;
			// A wider screen is limited by height, so both axes use the height scale to keep the
			// design proportions.
			width_constraint = height_constraint;
		}
		
		//calculate the remainder space that the black bars will take up
		float height = native_height * width_constraint;
		// Only one of height and width differs from the screen; the other equals it, so its bar
		// comes out zero.
		float width = native_width * height_constraint;
		
		//store the top and bottom white space bars to be drawn later
		letterbox_height = Mathf.Ceil((Screen.height - height) / 2);
		// Ceil rounds each bar up to a whole pixel; for 1080x1920 the top and bottom bars are
		// ceil((1920 - 675) / 2) = 623.
		letterbox_width = Mathf.Ceil((Screen.width - width) / 2);
		
		//scale the screen horizontally/vertically
		GUI.matrix = Matrix4x4.TRS(new Vector3(0, 0, 0), Quaternion.identity, 
			new Vector3(width_constraint, height_constraint, 1));
		
		//reset the matrix to draw the white columns
		GUI.matrix = Matrix4x4.TRS(new Vector3(0, 0, 0), Quaternion.identity, 
			new Vector3(1, 1, 1));
		
		// Bars go on the axis with spare room: top and bottom when width limits, left and right
		// otherwise.
		if(height_is_main) {
			//draw the letterbox texture in the top
			GUI.DrawTexture(new Rect(0, -letterbox_offset, Screen.width, letterbox_height), letterBoxTexture);
			
			//draw the letterbox texture in the bottom
			GUI.DrawTexture(new Rect(0, Screen.height - letterbox_height + letterbox_offset, Screen.width, letterbox_height), letterBoxTexture);
		} 
		else {
			//draw the letterbox texture in the left
			GUI.DrawTexture(new Rect(-letterbox_offset, 0, letterbox_width, Screen.height), letterBoxTexture);
			
			//draw the letterbox texture in the right
			GUI.DrawTexture(new Rect(Screen.width - letterbox_width + letterbox_offset, 0, letterbox_width, Screen.height), letterBoxTexture);
		}
	}
}
