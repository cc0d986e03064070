// Stand-in for the Color3 Grading camera image effect (colour grading through a lookup texture): nothing is drawn;
// the component holds its lookup texture and is turned on and off like any behaviour.
using UnityEngine;

public class Color3Grading : MonoBehaviour
{
	public Texture LutTexture;
}
