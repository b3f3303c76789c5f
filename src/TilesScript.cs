using UnityEngine;

/// <summary>
/// Marks a tile object. GameGUI adds it to every tile before the level is cloned from them.
/// </summary>
public class TilesScript : MonoBehaviour {
}
