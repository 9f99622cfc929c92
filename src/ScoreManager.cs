/*
 * Tracks strokes, yards, par, points and a final Score for golf holes. There are two stores: one
 * LevelScore used while the game mode is Daily, and an array with one LevelScore per hole, indexed
 * by CurrentLevel, used in every other mode. The per-hole properties check TransientDataManager's
 * CurrentGameMode to pick the store. A hole is played by calling AddShot per stroke, then
 * SetFinalScore, after which the Is... checks and GetFinalScoreDescription read the result.
 * NextLevel then moves along the array.
 */
using System.Collections.Generic;
using UnityEngine;
using WWWPlayer;

public class ScoreManager : UnityService<ScoreManager>
{
		/// <summary>
		/// Plus and Minus cover results beyond three over and three under par. HoleOut is what
		/// SetFinalScore assigns while the tutorial is unfinished, and none is the value a
		/// LevelScore starts with and returns to on Reset.
		/// </summary>
		public enum Score
		{
				none = -1,
				HoleInOne,
				Albatross,
				Eagle,
				Birdie,
				Par,
				Bogey,
				DoubleBogey,
				TripleBogey,
				Plus,
				Minus,
				HoleOut
		}

		public enum ScoreCategorie
		{
				LandingBonus,
				GreenBonus,
				Stroke,
				Penalties
		}

		/// <summary>
		/// New instances and Reset give Par 4, so a Daily hole reads par 4 unless a caller writes
		/// Par on CurrentLevelScores.
		/// </summary>
		public class LevelScore
		{
				public int Shots = 0;
				public float Yards = 0;
				public int Par = 4;
				public Score FinalScore = Score.none;
				public int FromPar = 0;
				public int Points = 0;
		
				public void Reset ()
				{
						Shots = 0;
						Yards = 0;
						Par = 4;
						FinalScore = Score.none;
						FromPar = 0;
						Points = 0;
				}
		}
		
		public int LastNegativeScore = 0;
		private int _currentLevel = 0;
		private CourseInfo _currentCourseInfo;

		/// <summary>
		/// This is the store for Daily mode; ResetCurrentLevelScore clears it whatever the mode.
		/// </summary>
		private LevelScore _currentLevelScore = new LevelScore ();
		private LevelScore[] _courseScores = new LevelScore[18];

		public ScoreManager ()
		{
				CurrentPointActions = new List<TurnBasedMatchScoreInformation> ();

				// Each course writes its level pars into the same slots by level index, so a slot
				// ends with the par from the last course that reaches it, and slots no course
				// reaches stay 0. No course may have more than 18 levels.
				int[] coursePars = new int[18];
				for (int courseIndex = 0; courseIndex < ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.Courses.Length; courseIndex++) {
						CourseInfo courseInfo = ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.Courses [courseIndex];
						for (int nLevel = 0; nLevel < courseInfo.Levels.Count; nLevel++) {
								coursePars [nLevel] = courseInfo.Levels [nLevel].Par;
						}
				}
				NewCourse (coursePars);
		}
		
		/// <summary>
		/// The setter doesn't check range, and every non-Daily per-hole property indexes Scores
		/// with it, so it must stay between 0 and Scores.Length - 1.
		/// </summary>
		public int CurrentLevel {
				get { return _currentLevel; }
				set { _currentLevel = value; }
		}

		public int LastShotsForLevel {
				get;
				private set;
		}

		public List<TurnBasedMatchScoreInformation> CurrentPointActions {
				get;
				set;
		}

		/// <summary>
		/// This is a new list holding the same entries as CurrentPointActions when AddShot began.
		/// Clearing CurrentPointActions leaves it intact, but edits to a shared entry show in both.
		/// </summary>
		public List<TurnBasedMatchScoreInformation> LastPointActions {
				get;
				private set;
		}

		/// <summary>
		/// In Daily mode this reads and writes the single Daily store, otherwise the course slot at
		/// CurrentLevel; the per-hole properties below follow the same pattern.
		/// </summary>
		public int ShotsForLevel {
				get {
						if (UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Daily) {
								return _currentLevelScore.Shots;
						} else 
								return _courseScores [_currentLevel].Shots;
				}
				set {
						if (UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Daily) {
								_currentLevelScore.Shots = value;
						} else {
								_courseScores [_currentLevel].Shots = value;
						}
				}
		}

		public float YardsForLevel {
				get {
						if (UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Daily) {
								return _currentLevelScore.Yards;
						} else 
								return _courseScores [_currentLevel].Yards;
				}
				set {
						if (UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Daily) {
								_currentLevelScore.Yards = value;
						} else {
								_courseScores [_currentLevel].Yards = value;
						}
				}
		}

		/// <summary>
		/// DistanceToHole from SimulationStats minus the yards summed by AddShot, for example 400 -
		/// 250 = 150.
		/// </summary>
		public float YardsToHoleForLevel {
				get { return ManagerSingleton<SimulationStats>.Instance.DistanceToHole - YardsForLevel; }
		}

		/// <summary>
		/// Read-only. In non-Daily mode the value comes from the par table given to NewCourse, not
		/// from CurrentLevelInfo, which CurrentFromPar uses instead.
		/// </summary>
		public int ParForLevel {
				get {
						if (UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Daily) {
								return _currentLevelScore.Par;
						} else 
								return _courseScores [_currentLevel].Par;
				}
		}

		public int FromParForLevel {
				get {
						if (UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Daily) {
								return _currentLevelScore.FromPar;
						} else 
								return _courseScores [_currentLevel].FromPar;
				}
				set {
						if (UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Daily) {
								_currentLevelScore.FromPar = value;	
						} else {
								_courseScores [_currentLevel].FromPar = value;	
						}
				}
		}

		public Score FinalScoreForLevel {
				get {
						if (UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Daily) {
								return _currentLevelScore.FinalScore;
						} else 
								return _courseScores [_currentLevel].FinalScore;
				}
				set {
						if (UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Daily) {
								_currentLevelScore.FinalScore = value;
						} else {
								_courseScores [_currentLevel].FinalScore = value;
						}
				}
		}

		/// <summary>
		/// Reads the final score straight from the current mode's store and maps it to localized
		/// text; Score.none matches no case and yields an empty string.
		/// </summary>
		public string GetFinalScoreDescription ()
		{
				string sFromPar = string.Empty;
				Score currentFinalScore = Score.none;
				if (UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Daily) {
						currentFinalScore = _currentLevelScore.FinalScore;
				} else {
						currentFinalScore = _courseScores [_currentLevel].FinalScore;
				}

				switch (currentFinalScore) {
				case Score.HoleInOne:
						sFromPar = Localization.instance.Get ("id_hudController_holeInOne");
						break;
				case Score.Albatross:
						sFromPar = Localization.instance.Get ("id_hudController_albatross");
						break;
				case Score.Eagle:
						sFromPar = Localization.instance.Get ("id_hudController_eagle");
						break;
				case Score.Birdie:
						sFromPar = Localization.instance.Get ("id_hudController_birdie");
						break;
				case Score.Par:
						sFromPar = Localization.instance.Get ("id_hudController_par");
						break;
				case Score.Bogey:
						sFromPar = Localization.instance.Get ("id_hudController_bogey");
						break;
				case Score.DoubleBogey:
						sFromPar = Localization.instance.Get ("id_hudController_doubleBogey");
						break;
				case Score.TripleBogey:
						sFromPar = Localization.instance.Get ("id_hudController_tripleBogey");
						break;
				// Exactly 8 over par gets the snowman text; other values print as, for example, "+
				// 5".
				case Score.Plus:
						// Snowman
						if (UnityService<ScoreManager>.Instance.FromParForLevel == 8) {
								sFromPar = Localization.instance.Get ("id_hudController_snowman");
						} else {
								sFromPar = "+ " + UnityService<ScoreManager>.Instance.FromParForLevel.ToString ();
						}

						break;
				// Shown as a minus sign plus the absolute value, so FromPar -4 gives "- 4".
				case Score.Minus:
						sFromPar = "- " + (Mathf.Abs (UnityService<ScoreManager>.Instance.FromParForLevel)).ToString ();
						break;
				case Score.HoleOut:
						sFromPar = Localization.instance.Get ("id_hudController_holeOut");
						break;
				}

				return sFromPar;
		}

		/// <summary>
		/// This is the live array, not a copy, so changing its entries changes the stored scores.
		/// </summary>
		public LevelScore[] Scores {
				get { return _courseScores; }
		}
		
		public LevelScore CurrentLevelScores {
				get { return _currentLevelScore; }
		}

		public int PointsForLevel {
				get {
						if (UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Daily) {
								return _currentLevelScore.Points;
						} else 
								return _courseScores [_currentLevel].Points;
				}
				set {
						if (UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Daily) {
								_currentLevelScore.Points = value;	
						} else {
								_courseScores [_currentLevel].Points = value;	
						}
				
				}
		}

		// Shots compared to par
		public int CurrentFromPar {
				get { 
						// Shots minus the par of CurrentLevelInfo: 6 shots on a par 4 gives 2.
						// With no level info it returns 0.
						if (UnityService<TransientDataManager>.Instance.CurrentLevelInfo != null)
								return (UnityService<ScoreManager>.Instance.ShotsForLevel - UnityService<TransientDataManager>.Instance.CurrentLevelInfo.Par);
						else
								return 0;
				}
		}

		public int LastPointsForLevel {
				get;
				set;
		}

		/// <summary>
		/// Creates one fresh LevelScore per entry of Par, holding that par and zero shots and
		/// yards, then returns to level 0. A null array throws before the old scores are replaced.
		/// </summary>
		public void NewCourse (int[] Par)
		{
				_courseScores = new LevelScore[Par.Length];
				for (int i = 0; i < Par.Length && i < _courseScores.Length; i++) {
						_courseScores [i] = new LevelScore ();
						_courseScores [i].Par = Par [i];
						_courseScores [i].Shots = 0;
						_courseScores [i].Yards = 0;
				}
		
				_currentLevel = 0;
		}
		
		/// <summary>
		/// Snapshots the stroke count and point list before counting this stroke. It then adds one
		/// stroke plus one penalty stroke when the ball lies in water, or out of bounds with no
		/// spawnable spot near a decoration, so 2 shots plus a water landing becomes 4.
		/// </summary>
		public void AddShot (float yards)
		{
				int iExtraShot = 0;

				LastShotsForLevel = ShotsForLevel;
				LastPointActions = new List<WWWPlayer.TurnBasedMatchScoreInformation> (CurrentPointActions);
				
				// Check if the Landed ball is within water hazard to penalize
				if (TerrainManager.Instance.CurrentGround.type == TerrainManager.GroundType.Water) {
						iExtraShot++;
				} else if (TerrainManager.Instance.CurrentGround.type == TerrainManager.GroundType.OutOfBound && !Ball.Instance.HasSpawnableLocationNearDecoration) {
						// Check if the Landed ball is within Out Of Bound to penalize (but not if white ball sets close to a decoration)
						iExtraShot++;
				}

				if (UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Daily) {
						_currentLevelScore.Shots++;
						_currentLevelScore.Shots += iExtraShot;
						_currentLevelScore.Yards += yards;
				} else {
						ShotsForLevel++;
						ShotsForLevel += iExtraShot;
						YardsForLevel += yards;
				}
		}

		/// <summary>
		/// Strokes minus the level's par, with a plus sign only above zero: on a par 4, 6 strokes
		/// give "+2", 3 give "-1" and 4 give "0".
		/// </summary>
		public string GetGolfScoreStr (int levelNum, int strokes)
		{
				int scoreVal = strokes - ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.GetLevelInfoByLevelNumber (levelNum).Par;
				return (scoreVal <= 0) ? scoreVal.ToString () : ("+" + scoreVal.ToString ());
		}

		public int GetGolfScore (int levelNum, int strokes)
		{
				return strokes - ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.GetLevelInfoByLevelNumber (levelNum).Par;
		}
		
		public void SetFinalScore ()
		{
				Score finalScore = Score.none;
				
				int fromPar = CurrentFromPar;
				
				//Check tutorial state first, because at tutorial level, shot is always 1, so it can be confiused as hole in one.
				if (!UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasCompletedFtue) {
						finalScore = Score.HoleOut;
				} else if (UnityService<ScoreManager>.Instance.ShotsForLevel == 1) {
						finalScore = Score.HoleInOne;
				} else if (fromPar == -3) {
						finalScore = Score.Albatross;
				} else if (fromPar == -2) {
						finalScore = Score.Eagle;
				} else if (fromPar == -1) {
						finalScore = Score.Birdie;
				} else if (fromPar == 0) {
						finalScore = Score.Par;
				} else if (fromPar == 1) {
						finalScore = Score.Bogey;
				} else if (fromPar == 2) {
						finalScore = Score.DoubleBogey;
				} else if (fromPar == 3) {
						finalScore = Score.TripleBogey;
				} else {
						// Differences beyond three: 4 or more over is Plus, 4 or more under is
						// Minus.
						if (fromPar > 0) {
								// > Tri Bogey
								finalScore = Score.Plus;
						} else {
								finalScore = Score.Minus;
						}
				}

				// Daily mode stores FromPar and FinalScore only when a level is set. Other modes
				// always store FinalScore but keep FromPar at 0 unless a level is set and the
				// tutorial is done, in which case fromPar also goes into the level's PlayerScore.
				if (UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Daily) {
						_currentLevelScore.FromPar = 0;
						if (UnityService<TransientDataManager>.Instance.CurrentLevelInfo != null) {
								_currentLevelScore.FromPar = fromPar;
								_currentLevelScore.FinalScore = finalScore;
						}
				} else {
						FromParForLevel = 0;
						if (UnityService<TransientDataManager>.Instance.CurrentLevelInfo != null &&
								UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasCompletedFtue) {
								FromParForLevel = fromPar;
								UnityService<TransientDataManager>.Instance.CurrentLevelInfo.PlayerScore = fromPar;
						}
						FinalScoreForLevel = finalScore;
				}
		}

		/// <summary>
		/// Covers par or better, Minus included; HoleOut and none fall in none of the three groups.
		/// </summary>
		public bool IsFinalScoreGood ()
		{
				switch (FinalScoreForLevel) {
				case Score.HoleInOne:
				case Score.Albatross:
				case Score.Eagle:
				case Score.Birdie:
				case Score.Par:
				case Score.Minus:
						return true;
				default:
						return false;
				}
		}

		/// <summary>
		/// Plus falls here, not in IsFinalScoreWorst, so four or more over par counts as bad rather
		/// than worst.
		/// </summary>
		public bool IsFinalScoreBad ()
		{
				switch (FinalScoreForLevel) {
				case Score.Bogey:
				case Score.Plus:
						return true;
				default:
						return false;
				}
		}

		public bool IsFinalScoreWorst ()
		{
				switch (FinalScoreForLevel) {
				case Score.DoubleBogey:
				case Score.TripleBogey:
						return true;
				default:
						return false;
				}
		}

		/// <summary>
		/// Pre-increments and then compares. With 18 holes, moving on from level 17 gives 18, which
		/// wraps to 0 and returns false to mark the end of the course.
		/// </summary>
		public bool NextLevel ()
		{	
				
				if ((++_currentLevel) == _courseScores.Length) {
						_currentLevel = 0;
						// End of course
						return false;
				}
				
				return true;
		}

		/// <summary>
		/// Clears shots, yards and points in the current mode's store, plus the point list; par,
		/// FromPar and FinalScore keep their values.
		/// </summary>
		public void ResetLevelScore ()
		{
				ShotsForLevel = 0;
				YardsForLevel = 0;
				PointsForLevel = 0;
				CurrentPointActions.Clear ();
		}

		public void ResetCurrentLevelScore ()
		{
				_currentLevelScore.Reset ();
		}

		/// <summary>
		/// Keeps one entry per category. A repeated Penalties entry adds its points to the first
		/// one, so 1 then 2 gives 3, while a repeat of any other category is ignored, along with
		/// its id, points and distance.
		/// </summary>
		public void AddPointAction (ScoreManager.ScoreCategorie categorie, int scoreInformationId = -1, int points = 0, float distance = 0)
		{	
				TurnBasedMatchScoreInformation scoreInfo = CurrentPointActions.Find (si => si.Categorie == categorie);
				if (scoreInfo != null) {
						if (categorie == ScoreManager.ScoreCategorie.Penalties)
								scoreInfo.Points += points;
				} else {
						scoreInfo = new TurnBasedMatchScoreInformation (categorie);
						scoreInfo.ScoreInformationId = scoreInformationId;
						scoreInfo.Points = points;
						scoreInfo.Distance = distance;

						CurrentPointActions.Add (scoreInfo);
				}
				
		}
}
