/*
 * Holds static mode and background values, a score, a level text and a high-score key; Awake
 * publishes the instance as Info.
 */
using UnityEngine;

public class PLayerInfo : MonoBehaviour {

	public static PLayerInfo Info;
	public static byte MODE;
	public static int BACKGROUND;
    public int Score;
	public const string KEY_CLASSIC_HISCORE = "classichightscore";

	public TextMesh textlv;

	void Awake () {
		Info = this;

	}
	// Use this for initialization
	void Start () {
	
	}
}
