/// <summary>
/// Read access to the course progression for code that only looks holes and courses up.
/// </summary>
public class GameProgressionConfigReader
{
	#region Members
	private static GameProgressionConfigReader _instance;
	#endregion

	#region Properties
	/// <summary>
	/// The reader singleton.
	/// </summary>
	public static GameProgressionConfigReader Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new GameProgressionConfigReader();
			}
			return _instance;
		}
	}
	#endregion

	#region Queries
	/// <summary>
	/// The hole with this level number, or null.
	/// </summary>
	public LevelInfo GetLevelInfoByLevelNumber(int levelNumber)
	{
		return ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.GetLevelInfoByLevelNumber(levelNumber);
	}

	/// <summary>
	/// Number of courses.
	/// </summary>
	public int GetCourseCount()
	{
		return ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.GetCourseCount();
	}

	/// <summary>
	/// The course at this 0-based index.
	/// </summary>
	public CourseInfo GetCourseInfoByCourseIndex(int courseIndex)
	{
		return ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.GetCourseInfoByCourseIndex(courseIndex);
	}
	#endregion
}
