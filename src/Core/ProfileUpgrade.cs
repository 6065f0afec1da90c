namespace Core
{
	/// <summary>
	/// An upgrade the profile owns and the level it reached.
	/// </summary>
	public class ProfileUpgrade
	{
		public string name;
		public int level;
	}
}
