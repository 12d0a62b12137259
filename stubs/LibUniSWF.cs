// Stand-in for the LibUniSWF Flash-export runtime: the sprite-sheet animation player.
using UnityEngine;

namespace LibUniSWF
{
	/// <summary>A sheet of clips (names and lengths in seconds, in sheet order); playAnim shows clip number index.</summary>
	public class SpriteSheet : MonoBehaviour
	{
		public string[] animations = new string[0];
		public float[] lengths = new float[0];
		internal int currentAnim = -1;

		public void playAnim(int index) => currentAnim = index;
	}
}
