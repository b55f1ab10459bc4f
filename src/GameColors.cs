/*
 * Shared colour palette, with channels written as 0 to 255 values divided by 255 because Unity
 * Color takes values from 0 to 1; for example, 232f / 255 is about 0.91.
 */
using UnityEngine;

public class GameColors
{
		public static readonly Color hpRed = new Color (232f / 255, 58f / 255, 52f / 255);
		public static readonly Color hpGreen = new Color (143f / 255, 242f / 255, 53f / 255);
		public static readonly Color allyBlue = new Color (38f / 255, 141f / 255, 244f / 255);
		public static readonly Color friendlyYellow = new Color (1f, 182f / 255, 3f / 255);
		public static readonly Color golden = new Color (230f / 255, 97f / 255, 0f / 255);

		///ui
		public static readonly Color uiOrange = new Color (255f / 255, 0.65f, 0);
		/// <summary>
		/// 255f / 255 is 1, so this is full red plus full green.
		/// </summary>
		public static readonly Color uiYellow = new Color (255f / 255, 255f / 255, 0);
		public static readonly Color uiRed = UnityEngine.Color.red;
}
