/*
 * Holds a serializable float range with min and max bounds.
 */
namespace Assets.Scripts.Utils
{
	[System.Serializable]
	public class MinMax
	{
		public float min;
		public float max;
	}
}
