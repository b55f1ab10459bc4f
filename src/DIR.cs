/*
 * Direction bit flags, where each diagonal is the OR of two single directions.
 */
using UnityEngine;

/// <summary>
/// x-----------x
/// |4	 |
/// |	 |
/// |1	2|
/// |	 |
/// |  8|
/// x-----------x
/// </summary>
public class DIR
{
		public const int NONE = 0;
		public const int LEFT = 1;
		public const int RIGHT = 2;
		public const int UP = 4;
		public const int DOWN = 8;
		/// <summary>
		/// LEFT 1 plus UP 4 gives 5.
		/// </summary>
		public const int LEFT_UP = 5;
		public const int LEFT_DOWN = 9;
		public const int RIGHT_UP = 6;
		public const int RIGHT_DOWN = 10;
}
