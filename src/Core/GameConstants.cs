/*
 * Shared gameplay constants, plus three layer-mask fields that start at zero and are plain static
 * ints any code can assign.
 */
namespace Core
{
	internal static class GameConstants
	{
		// Расстояние между точками в паттерне
		public const float patternDistance = 15.0f;
		public static int maskEnemy = 0;
		public static int maskBullet = 0;
		public static int maskPlayer = 0;

		public const int maxWeaponSlots = 2;
		public const int maxBuildingSlots = 3;
		public const int maxBullets = 60;
		public const int rateShowPeriod = 9;
	}
}
