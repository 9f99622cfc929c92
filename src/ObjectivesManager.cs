/*
 * Builds the per-level objective table from a tab-separated text asset. LoadObjectivesFile first
 * creates one empty list per level across all courses. It then reads lines until the first empty
 * one, parsing only rows whose first column starts with "id_obj_". Each row is read column by
 * column through the shared _tabCounter, filling an ObjectiveData and adding an action type for
 * each condition that is present. The finished object goes into the list at index ParentLevel - 1,
 * a row that fails to parse is dropped, and OnLoadScceeded fires once after the whole asset is
 * read.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ObjectivesManager : UnityService<ObjectivesManager>
{
  public const string kObjectiveFilePath = "Resources/Objectives/"; 
  public const string kObjectiveFilePath2 = "Objectives/";
  public const string kFileName = "RFG_Objectives";

  [HideInInspector]
  public int TotalStarsForPlayer;
 
  /// <summary>
  /// Indexed by level number minus one; each inner list holds that level's objectives in file
  /// order.
  /// </summary>
  public List<List<ObjectiveData>> ObjectivesForHole = new List<List<ObjectiveData>>();
  public event Action OnLoadScceeded;

  /// <summary>
  /// Column cursor shared by all rows; it must return to 0 after each row, on success or failure,
  /// or the next row reads from the wrong columns.
  /// </summary>
  private int _tabCounter = 0;

  public void OnDestroy()
  {
    if(ObjectivesForHole != null)
    {
      ObjectivesForHole.Clear();
      ObjectivesForHole = null;
    }
  }
  
  public void LoadObjectivesFile()
   {
     if(ObjectivesForHole != null)
       ObjectivesForHole.Clear();
     
     // One list per level; e.g. 3 courses of 10 levels each would give 30 lists, indices 0 to 29.
     for(int i = 0; i < ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.Courses.Length * GameConst.kLevelsInCourse; ++i)
       ObjectivesForHole.Add( new List<ObjectiveData>() );

     TextAsset objectiveAsset = UnityService<AssetDownloader>.Instance.GetTextAsset(TextAssetLoader.Category.Objective);
     TextReader tr = new StringReader(objectiveAsset.text);
     string line;

     int i1 = 0; 
     do
     {
       // Read a line from the file
       line = tr.ReadLine();
       
       // If the line is about an Database Entity
       if(string.IsNullOrEmpty(line))
         break;
       // Reading ends at the first blank line, so rows after it are ignored; lines not starting
       // with "id_obj_", such as headers, are skipped.
       if(line != null && line.StartsWith("id_obj_")) //time to get this line's entities
       {           
         ObjectiveData objectiveData = new ObjectiveData();
         string[] entries = line.Split('\t');        
         // Holds up to three distances in the order found (shot, start, end), packed from slot 0,
         // with cptDistance as the next free slot; e.g. a row with no shot distance but a start
         // distance puts the converted start distance in slot 0.
         float[] executionList = new float[3];

         int cptDistance = 0;

         try
         {
           if (entries.Length > 0)
           {
             // Fixed columns: 0 id, 1 parent level, 2 display order, 3 skipped, 4 reward type, 5
             // amount, 6 duration, 7 required sink, 8 score.
             objectiveData.ObjectiveID = entries[_tabCounter]; ++_tabCounter;
             objectiveData.ParentLevel = int.Parse(entries[_tabCounter]); ++_tabCounter;
             objectiveData.DisplayOrder = int.Parse(entries[_tabCounter]); ++_tabCounter;

             ++_tabCounter;

             objectiveData.CurrencyRewardType = (ObjectiveData.RewardTypeEnum)Enum.Parse(typeof(ObjectiveData.RewardTypeEnum), entries[_tabCounter]); ++_tabCounter;
             objectiveData.CurrencyAmount = int.Parse(entries[_tabCounter]); ++_tabCounter;

             objectiveData.DurationShots = (ObjectiveData.DurationShotsEnum)Enum.Parse(typeof(ObjectiveData.DurationShotsEnum), entries[_tabCounter]); ++_tabCounter;
             objectiveData.RequiredSink  = Boolean.Parse(entries[_tabCounter]); ++_tabCounter;
             
             if(objectiveData.RequiredSink)
             {
               if(objectiveData.DurationShots.Equals(ObjectiveData.DurationShotsEnum.entireHole))
                 objectiveData.ObjectivesTypes.Add(ObjectiveData.ObjectiveActionType.sink);
               else if(objectiveData.DurationShots.Equals(ObjectiveData.DurationShotsEnum.oneShot))
                 objectiveData.ObjectivesTypes.Add(ObjectiveData.ObjectiveActionType.oneShot);
               else
                 objectiveData.ObjectivesTypes.Add(ObjectiveData.ObjectiveActionType.par);
             }

             objectiveData.Score = int.Parse(entries[_tabCounter]); ++_tabCounter;


             // Column 9 is the shot type; when present, columns 10 to 12 give condition, distance
             // and unit and the shot action type is added, and when empty those three columns are
             // stepped over so snap data still starts at column 13.
             string shotTypeValue = entries[_tabCounter];

             ++_tabCounter;
             if(!string.IsNullOrEmpty(shotTypeValue))
             {
               objectiveData.ObjectivesTypes.Add(ObjectiveData.ObjectiveActionType.shot);

               objectiveData.ShotType = (ObjectiveData.ShotTypeEnum)Enum.Parse(typeof(ObjectiveData.ShotTypeEnum), shotTypeValue);
               objectiveData.ShotCondition = (ObjectiveData.ShotConditionEnum)Enum.Parse(typeof(ObjectiveData.ShotConditionEnum), entries[_tabCounter]); ++_tabCounter;
               objectiveData.ShotDistance = float.Parse(entries[_tabCounter]); ++_tabCounter;
               objectiveData.Unit = entries[_tabCounter]; ++_tabCounter;

               // Only the exact unit "feet" is converted; any other unit string leaves the
               // distance as written.
               if(objectiveData.Unit == "feet")
               {
                 objectiveData.ShotDistance = UnitConvertor.FeetToYards(objectiveData.ShotDistance);
                 executionList[cptDistance] = objectiveData.ShotDistance;
               }
               else
               {
                 executionList[cptDistance] = objectiveData.ShotDistance;
               }

               cptDistance++;
             }
             else
             {
               objectiveData.ShotType = ObjectiveData.ShotTypeEnum.none;
               objectiveData.ShotCondition = ObjectiveData.ShotConditionEnum.none;

               ++_tabCounter;
               objectiveData.ShotDistance = 0.0f;

               ++_tabCounter;
               objectiveData.Unit = string.Empty;

               ++_tabCounter;
             }

             int snapTimes = 0;
             // A number in column 13 marks a snap condition, with type and quality in columns 14
             // and 15; anything else, including an empty cell, skips all three columns.
             if(Int32.TryParse(entries[_tabCounter], out snapTimes))
             {
               ++_tabCounter;
               objectiveData.ObjectivesTypes.Add(ObjectiveData.ObjectiveActionType.snap);

               objectiveData.SnapTimes = snapTimes;

               objectiveData.SnapType = (ObjectiveData.SnapTypeEnum)Enum.Parse(typeof(ObjectiveData.SnapTypeEnum), entries[_tabCounter]); ++_tabCounter;
               objectiveData.SnapQuality = (ObjectiveData.SnapQualityEnum)Enum.Parse(typeof(ObjectiveData.SnapQualityEnum), entries[_tabCounter]); ++_tabCounter;
             }   
             else
             {
               ++_tabCounter;
               objectiveData.SnapTimes = 0;

               objectiveData.SnapType = ObjectiveData.SnapTypeEnum.none; ++_tabCounter;
               objectiveData.SnapQuality = ObjectiveData.SnapQualityEnum.none; ++_tabCounter;
             }

             int powerUpsUsed = 0;
             // Same pattern for power-ups: the count is in column 16 and the type in column 17.
             if(Int32.TryParse(entries[_tabCounter], out powerUpsUsed))
             {
               ++_tabCounter;
               objectiveData.ObjectivesTypes.Add(ObjectiveData.ObjectiveActionType.powerUp);

               objectiveData.PowerUpsUsed = powerUpsUsed;
               PowerUpType pUp = (PowerUpType)Enum.Parse(typeof(PowerUpType), entries[_tabCounter]); ++_tabCounter;
               objectiveData.TypeOfPowerUp = pUp;
              
             }
             else
             {
               ++_tabCounter;
               objectiveData.PowerUpsUsed = 0;
               objectiveData.TypeOfPowerUp = PowerUpType.None; ++_tabCounter; 
             }

             // Column 18 names a ball or a club; its first four characters pick the enum to parse,
             // and shorter or other values add no gear condition.
             string requiredGear = entries[_tabCounter];

             if(requiredGear.Length >= 4)
             {
               if(requiredGear.Substring(0, 4) == "ball")
               {
                 objectiveData.RequiredGearBall = (BallType)Enum.Parse(typeof(BallType), requiredGear);
                 objectiveData.ObjectivesTypes.Add(ObjectiveData.ObjectiveActionType.gear);
               }
               else if(requiredGear.Substring(0, 4) == "club")
               {
                 objectiveData.RequiredGearClub = (ClubType)Enum.Parse(typeof(ClubType), requiredGear);
                 objectiveData.ObjectivesTypes.Add(ObjectiveData.ObjectiveActionType.gear);
               }
             }

             ++_tabCounter;   

             // An empty gear-level cell in column 19 leaves RequiredGearLevel unchanged.
             if(entries[_tabCounter].Length > 0)
               objectiveData.RequiredGearLevel = int.Parse(entries[_tabCounter]);

             ++_tabCounter;

             // Column 20 decides whether the point-to-point columns 21 to 28 are read at all; when
             // it is false the row ends here.
             objectiveData.PointToPointCondition = Boolean.Parse(entries[_tabCounter]); ++_tabCounter;
             if(objectiveData.PointToPointCondition)
             {
               objectiveData.ObjectivesTypes.Add(ObjectiveData.ObjectiveActionType.shot);

               objectiveData.StartPosition = (ObjectiveData.StartPositionEnum)Enum.Parse(typeof(ObjectiveData.StartPositionEnum), entries[_tabCounter]); ++_tabCounter;
               objectiveData.Target = (ObjectiveData.TargetEnum)Enum.Parse(typeof(ObjectiveData.TargetEnum), entries[_tabCounter]); ++_tabCounter;

               // The start condition block is in columns 23 to 25 and the end condition in 26 to
               // 28; each empty condition skips its distance and unit columns.
               string startConditionValue = entries[_tabCounter]; ++_tabCounter;

               if(!string.IsNullOrEmpty(startConditionValue))
               {
                 objectiveData.StartCondition = (ObjectiveData.StartConditionEnum)Enum.Parse(typeof(ObjectiveData.StartConditionEnum), startConditionValue);
                 objectiveData.StartDistance = float.Parse(entries[_tabCounter]); ++_tabCounter;
                 objectiveData.StartDistanceUnit = entries[_tabCounter]; ++_tabCounter;

                 if(objectiveData.StartDistanceUnit == "feet")
                 {
                   objectiveData.StartDistance = UnitConvertor.FeetToYards(objectiveData.StartDistance);
                   executionList[cptDistance] = objectiveData.StartDistance;
                 }
                 else
                 {
                   executionList[cptDistance] = objectiveData.StartDistance;
                 }

                 cptDistance++;
               }
               else
               {
                 objectiveData.StartCondition = ObjectiveData.StartConditionEnum.none;
                 objectiveData.StartDistance = 0.0f;

                 ++_tabCounter;
                 objectiveData.StartDistanceUnit = string.Empty;

                 ++_tabCounter;
               }


               string endConditionValue = entries[_tabCounter]; ++_tabCounter;

               if(!string.IsNullOrEmpty(endConditionValue))
               {
                 objectiveData.EndCondition = (ObjectiveData.EndConditionEnum)Enum.Parse(typeof(ObjectiveData.EndConditionEnum), endConditionValue);
                 objectiveData.EndDistance = float.Parse(entries[_tabCounter]); ++_tabCounter;
                 objectiveData.EndDistanceUnit = entries[_tabCounter]; ++_tabCounter;

                 if(objectiveData.EndDistanceUnit == "feet")
                 {
                   objectiveData.EndDistance = UnitConvertor.FeetToYards(objectiveData.EndDistance);
                   executionList[cptDistance] = objectiveData.EndDistance;
                 }
                 else
                 {
                   executionList[cptDistance] = objectiveData.EndDistance;
                 }
                 cptDistance++;

               }
               else
               {
                 objectiveData.EndCondition = ObjectiveData.EndConditionEnum.none;
                 objectiveData.EndDistance = 0.0f;

                 ++_tabCounter;
                 objectiveData.EndDistanceUnit = string.Empty;

                 ++_tabCounter;
               }
             } 
           }

          _tabCounter = 0;

           // The list keeps all three slots, so unused trailing ones hold 0; a row with no
           // distance leaves distanceValueArgs unset here.
           if(cptDistance > 0)
           {
             objectiveData.distanceValueArgs = executionList.ToList();
           }

           // ParentLevel is 1-based: with 30 lists, level 30 goes to index 29 and level 31 is left
           // out, while a level of 0 or less indexes below zero, which throws and is dropped by
           // the catch.
           if(objectiveData.ParentLevel <= ObjectivesForHole.Count){                 
           ObjectivesForHole[objectiveData.ParentLevel - 1].Add(objectiveData);
           }
           // Counts rows that parsed, including those whose level was out of range.
           i1++;
          }
          catch(Exception)
         {
           // Any parse or index error, such as a missing column or an unknown enum name, drops the
           // whole row.
           _tabCounter = 0;
         }
       }
    }while(line != null);
    
   tr.Close();
    
   // Raised even when some rows were dropped.
   if(OnLoadScceeded != null)
      OnLoadScceeded();
   }

  protected virtual void OnLoadObjectiveFileFailed(BundleInfo bundleInfo, BundleInfo.ErrorCode errorCode, string errorMsg, object customData)
   {
   }
 }
