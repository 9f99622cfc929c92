/*
 * Adds bonus and penalty points from the ScoreBonusData tables to ScoreManager's PointsForLevel.
 * Each method finds the matching table entry, adds its value and records a point action holding
 * the entry's index. Each returns the points as display text, empty when nothing matched or the
 * value is zero, except point-to-point, which returns "0" for a zero-valued match. The table is
 * read once in the constructor and also stored on TransientDataManager.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ScoreBonusManager : UnityService<ScoreBonusManager>
{
    public ScoreBonusData ScoreBonusData { get; private set; }

    public ScoreBonusManager()
    {
        ScoreBonusData = ScoreBonusDataSettings.Instance.ScoreBonus;
        UnityService<TransientDataManager>.Instance.CurrentScoreBonusData = ScoreBonusData;
    }

    public string SetPointsForPar(bool chipInBonus = false)
    {
        string score = string.Empty;
        ScoreBonusPar scorebonus = null;
        int id = -1;

        // Entries match when their ScoreName text equals the final score's text; in chip-in mode
        // entries with ChipInBonus 0 are skipped, so the first same-named entry with a positive
        // bonus wins.
        foreach (ScoreBonusPar parBonus in ScoreBonusData.ScoreBonus)
        {
            if (parBonus.ScoreName.ToString().Equals(ScoreManager.Instance.FinalScoreForLevel.ToString()))
            {
                if (parBonus.ChipInBonus > 0 || !chipInBonus)
                {
                    scorebonus = parBonus;
                    id = ScoreBonusData.ScoreBonus.IndexOf(parBonus);
                    break;
                }
            }
        }

        if (scorebonus != null)
        {
            if (chipInBonus)
            {
                ScoreManager.Instance.PointsForLevel += scorebonus.ChipInBonus;
                score = scorebonus.ChipInBonus != 0 ? scorebonus.ChipInBonus.ToString() : string.Empty;
            }
            else
            {
                ScoreManager.Instance.PointsForLevel += scorebonus.ScoreBonusForPar;
                score = scorebonus.ScoreBonusForPar != 0 ? scorebonus.ScoreBonusForPar.ToString() : string.Empty;
            }
            // The action is recorded under Stroke with the entry's index in both chip-in and par
            // mode.
            ScoreManager.Instance.AddPointAction(ScoreManager.ScoreCategorie.Stroke, id, 0, 0f);
        }
        return score;
    }

    public string SetLandOnGreenScore(float distance, TerrainManager.GroundType endGroundTypeThisShot, ScoreManager.Score scoreType)
    {
        float distanceInFeet = UnitConvertor.ToFeet(distance);
        string score = string.Empty;
        ScoreBonusLandGreen scoreBonus = null;
        int id = -1;

        // Only shots ending on green qualify, and only while no GreenBonus action is already
        // recorded, so the bonus is granted at most once per set of actions.
        if (!endGroundTypeThisShot.Equals(TerrainManager.GroundType.Green)
            || ScoreManager.Instance.CurrentPointActions.Find(si => si.Categorie == ScoreManager.ScoreCategorie.GreenBonus) != null)
            return score;
                
        // Score.none means no attempt category, so no bonus and an empty result.
        if (!scoreType.Equals(ScoreManager.Score.none))
        {
            List<ScoreBonusLandGreen> scoreLandOnGreens = ScoreBonusData.LandOnGreen.FindAll(c => c.AttemptToShot.Equals(scoreType));
            if (scoreLandOnGreens != null)
            {
                for (int i = 0; i < scoreLandOnGreens.Count; i++)
                {
                    // Distance bands are in the entry's Units, lower bound included and upper bound
                    // excluded, so 30 feet falls in a 30 to 60 feet band and not in 0 to 30.
                    float entryDistance = scoreLandOnGreens[i].Units == ScoreBonusLandGreen.DistanceUnits.Yards ? distance : distanceInFeet;
                    if ((entryDistance >= scoreLandOnGreens[i].MinDistance)
                        && (entryDistance < scoreLandOnGreens[i].MaxDistance))
                    {
                        scoreBonus = scoreLandOnGreens[i];
                        id = ScoreBonusData.LandOnGreen.IndexOf(scoreBonus);
                        break;
                    }
                }
            }
            else
            {
                Debug.LogError(" There is no score for this shot  ");
            }
        }


        if (scoreBonus != null)
        {
            ScoreManager.Instance.PointsForLevel += scoreBonus.ScoreValue;
            // The raw distance, not the feet value, is stored with the action.
            ScoreManager.Instance.AddPointAction(ScoreManager.ScoreCategorie.GreenBonus, id, 0, distance);
            score = scoreBonus.ScoreValue != 0 ? scoreBonus.ScoreValue.ToString() : string.Empty;
        }

        return score;
    }

    public string SetScoreLandOnAny(TerrainManager.GroundType groundType)
    {
        int score = 0;
        string scoreToShow = string.Empty;

        score = GetScoreForGround(groundType);

        ScoreManager.Instance.PointsForLevel += score;
        // Penalties use id -1 and carry the value itself; the action is added even when the value
        // is 0.
        ScoreManager.Instance.AddPointAction(ScoreManager.ScoreCategorie.Penalties, -1, score, 0f);
        scoreToShow = score != 0 ? score.ToString() : string.Empty;

        return scoreToShow;
    }

    /// <summary>
    /// The table must hold an entry for each of the three kinds, since the Find result is read
    /// directly; other ground types score 0.
    /// </summary>
    public int GetScoreForGround(TerrainManager.GroundType target)
    {
        int score = 0;

        switch (target)
        {
            case TerrainManager.GroundType.Bunker:
                ScoreLandingGround bunker = ScoreBonusData.LandOnAny.Find(c => c.LandingGround.Equals(ScoreLandingGround.LandingTypeGround.Bunker));
                score = bunker.ScoreValue;
                break;
            case TerrainManager.GroundType.Water:
                ScoreLandingGround water = ScoreBonusData.LandOnAny.Find(c => c.LandingGround.Equals(ScoreLandingGround.LandingTypeGround.Water));
                score = water.ScoreValue;
                break;
            case TerrainManager.GroundType.OutOfBound:
                ScoreLandingGround outOfBounds = ScoreBonusData.LandOnAny.Find(c => c.LandingGround.Equals(ScoreLandingGround.LandingTypeGround.OutOfBounds));
                score = outOfBounds.ScoreValue;
                break;
        }
        return score;
    }

    public string SetScorePointToPoint()
    {
        string score = string.Empty;
        // An entry matches on ending ground, and its starting ground must equal the shot's start
        // unless it is Unknown, which matches any start; list order decides, so a Bunker-to-Green
        // entry placed after an Unknown-to-Green one never wins.
        ScoreBonusPointToPoint scorePointToPoint =
            ScoreBonusData.ScorePointToPoint.Find(c => c.EndingGroundType.Equals(SimulationStats.Instance.EndGroundTypeThisShot) &&
                                                         (!c.StartingGroundType.Equals(TerrainManager.GroundType.Unknown) &&
                                                          c.StartingGroundType.Equals(SimulationStats.Instance.StartGroundTypeThisShot) || c.StartingGroundType.Equals(TerrainManager.GroundType.Unknown)));
        if (scorePointToPoint != null)
        {
            int id = ScoreBonusData.ScorePointToPoint.IndexOf(scorePointToPoint);

            ScoreManager.Instance.PointsForLevel += scorePointToPoint.ScoreGroundType;
            ScoreManager.Instance.AddPointAction(ScoreManager.ScoreCategorie.LandingBonus, id, 0, 0f);
            score = scorePointToPoint.ScoreGroundType.ToString();
        }
        return score;
    }
}
