// Stand-in for the LibUniSWF Flash-export runtime: the sprite-sheet animation player.
using UnityEngine;

namespace LibUniSWF
{
	public class SpriteSheet : MonoBehaviour
	{
		internal int currentAnim = -1;

		public void playAnim(int index) => currentAnim = index;
	}
}
