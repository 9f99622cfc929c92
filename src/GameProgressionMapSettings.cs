/// <summary>
/// The course progression config: finds courses and holes by index, level number or scene, and
/// names the bundles a hole's lighting comes in.
/// </summary>
public class GameProgressionMapSettings : ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>
{
	#region Courses
	/// <summary>
	/// The courses, in campaign order, or null when no config is loaded.
	/// </summary>
	public CourseInfo[] Courses
	{
		get { return _config != null ? _config.Courses : null; }
	}

	/// <summary>
	/// Number of courses.
	/// </summary>
	public int GetCourseCount()
	{
		return Courses.Length;
	}

	/// <summary>
	/// The course at this 0-based index.
	/// </summary>
	public CourseInfo GetCourseInfoByCourseIndex(int courseIndex)
	{
		return Courses[courseIndex];
	}
	#endregion

	#region Holes
	/// <summary>
	/// The hole with this level number, or null.
	/// </summary>
	public LevelInfo GetLevelInfoByLevelNumber(int levelNumber)
	{
		int courseIndex = GetCourseIndexByLevelNumber(levelNumber);
		if (courseIndex < 0)
		{
			return null;
		}
		return Courses[courseIndex].Levels.Find(x => x.LevelNumber == levelNumber);
	}

	/// <summary>
	/// 0-based index of the course holding this level number, or -1.
	/// </summary>
	public int GetCourseIndexByLevelNumber(int levelNumber)
	{
		for (int i = 0; i < Courses.Length; ++i)
		{
			if (Courses[i].Levels.Exists(x => x.LevelNumber == levelNumber))
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// The course holding this level number, or null.
	/// </summary>
	public CourseInfo GetCourseInfoByLevelNumber(int levelNumber)
	{
		int courseIndex = GetCourseIndexByLevelNumber(levelNumber);
		return courseIndex < 0 ? null : Courses[courseIndex];
	}

	/// <summary>
	/// 1-based number of the course holding this level number, or 0.
	/// </summary>
	public int GetCourseNumber(int levelNumber)
	{
		CourseInfo courseInfo = GetCourseInfoByLevelNumber(levelNumber);
		return courseInfo != null ? courseInfo.CourseNumber : 0;
	}

	/// <summary>
	/// The hole played in this scene and its course; both null when no hole uses the scene.
	/// </summary>
	public void GetCourseAndLevelInfoByLevelName(string levelName, out CourseInfo courseInfo, out LevelInfo levelInfo)
	{
		foreach (CourseInfo course in Courses)
		{
			LevelInfo level = course.Levels.Find(x => x.LevelScene == levelName);
			if (level != null)
			{
				courseInfo = course;
				levelInfo = level;
				return;
			}
		}
		courseInfo = null;
		levelInfo = null;
	}

	/// <summary>
	/// The tutorial hole.
	/// </summary>
	public LevelInfo GetFtueLevelInfo()
	{
		return GetLevelInfoByLevelNumber(_config.FtueLevelNumber);
	}
	#endregion

	#region Bundle ids
	/// <summary>
	/// Id of the hole's lightmap bundles; "Far-i" is appended for lightmap i.
	/// </summary>
	public string GenerateLevelLightmapBundleId(LevelInfo levelInfo)
	{
		return GameConst.kLightmapBundleLevelNamePrefix + levelInfo.LevelScene + levelInfo.LevelTimeOfDay;
	}

	/// <summary>
	/// Id of the course's tree lightmap bundles; "Far-0" is appended.
	/// </summary>
	public string GenerateTreeLightmapBundleId(LevelInfo levelInfo)
	{
		return GameConst.kLightmapBundleTreeNamePrefix + "Course" + GetCourseNumber(levelInfo.LevelNumber) + levelInfo.LevelTimeOfDay;
	}

	/// <summary>
	/// Id of the course's render settings bundle.
	/// </summary>
	public string GenerateRenderSettingsBundleId(LevelInfo levelInfo)
	{
		return GameConst.kRenderSettingsNamePrefix + GetCourseInfoByLevelNumber(levelInfo.LevelNumber).CourseThemeName;
	}
	#endregion
}
