/*
 * Keeps one earned/not-earned flag per level objective, packed into a growable list of 32-bit
 * chunks. Objective `objectiveIndex` of 1-based level `levelNum` maps to bit
 * `(levelNum-1)*kObjectivesPerLevel+objectiveIndex`. `GetChunkAndBitIndices` computes that
 * position for both `IsObjectiveEarned` and `SetObjectiveEarned`, and returns false when the chunk
 * is beyond the list. Calling `VerifyBitfield` first sizes the list so that every configured level
 * can be addressed.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectivesEarnedBitfield
{
	private const int _chunkSize = 32; // Each chunk is an unsigned int, which is 32 bits long

	public List<uint> ObjectivesBitField = new List<uint>();

	public ObjectivesEarnedBitfield()
	{
	}

	public bool VerifyBitfield()
	{
		// Total flags needed across all courses, levels and objectives.
		int numBits = (ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.Courses.Length * GameConst.kLevelsInCourse) * GameConst.kObjectivesPerLevel; // xNumBits = xCourses * xLevels * xObjectives
		bool bRes = true;
		// Pads with zero (unearned) chunks until the bits cover `numBits`, and returns false if
		// any padding was needed.
		while (ObjectivesBitField.Count * _chunkSize < numBits)
		{
			ObjectivesBitField.Add(0);
			bRes = false;
		}
		return bRes;
	}

	public bool IsObjectiveEarned(int levelNum, int objectiveIndex)
	{
		if (levelNum < 1 || objectiveIndex > 2)
		{
			return false;
		}
		
		int objectiveChunkIndex;
		int objectiveChunkBitIndex;
		bool bSituationFine = false;
		if (GetChunkAndBitIndices(levelNum, objectiveIndex, out objectiveChunkIndex, out objectiveChunkBitIndex))
		{
			bSituationFine = (ObjectivesBitField[objectiveChunkIndex] & (1 << objectiveChunkBitIndex)) != 0;
		}
		return bSituationFine;
	}

	public bool SetObjectiveEarned(int levelNum, int objectiveIndex)
	{
		if (levelNum < 1 || objectiveIndex > 2)
		{
			return false;
		}
		
		int objectiveChunkIndex;
		int objectiveChunkBitIndex;
		if (GetChunkAndBitIndices(levelNum, objectiveIndex, out objectiveChunkIndex, out objectiveChunkBitIndex))
		{
			// ORs in just this bit, leaving other objectives untouched.
			ObjectivesBitField[objectiveChunkIndex] |= (uint)(1 << objectiveChunkBitIndex);
			return true;
		}
		return false;
	}

	private bool GetChunkAndBitIndices(int levelNum, int objectiveIndex, out int objectiveChunkIndex, out int objectiveChunkBitIndex)
	{
		objectiveChunkIndex = 0;
		objectiveChunkBitIndex = 0;
		if (levelNum < 1 || objectiveIndex > 2)
		{
			return false;
		}

		int levelNumZeroBased = levelNum - 1;
		int bitIndex = levelNumZeroBased * GameConst.kObjectivesPerLevel + objectiveIndex;
		// For example, `bitIndex` 35 gives chunk 1 and bit 35-32=3.
		objectiveChunkIndex = Mathf.FloorToInt((float)bitIndex / (float)_chunkSize);
		objectiveChunkBitIndex = bitIndex - objectiveChunkIndex * _chunkSize;

		// A position past the stored chunks is rejected rather than read or grown.
		if (objectiveChunkIndex >= ObjectivesBitField.Count)
		{
			return false;
		}

		return true;
	}
}
