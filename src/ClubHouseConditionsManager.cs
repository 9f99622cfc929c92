using System.Collections.Generic;

/// <summary>
/// Gives the club-house unlock conditions of a course, read from the course progression asset.
/// </summary>
public class ClubHouseConditionsManager
{
	#region Members
	private static ClubHouseConditionsManager _instance;
	#endregion

	#region Properties
	/// <summary>
	/// The manager singleton.
	/// </summary>
	public static ClubHouseConditionsManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new ClubHouseConditionsManager();
			}
			return _instance;
		}
	}
	#endregion

	#region Queries
	/// <summary>
	/// The unlock conditions of the course at this 0-based index.
	/// </summary>
	public List<ClubHouseConditions.Condition> RetrieveCourseConditions(int courseIndex)
	{
		return ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.GetCourseInfoByCourseIndex(courseIndex).ClubHouseConditions.Conditions;
	}
	#endregion
}
