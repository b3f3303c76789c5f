// Stand-in for the SpriteText text renderer, which comes from outside the project: it holds the
// text, scale and position that the scripts set, and draws nothing.
using UnityEngine;

public class SpriteText : MonoBehaviour {
	public string text;
	public float customScale = 1;
	public Vector3 position;
}
