/*
 * Keeps a player's results for each level, one LevelResults slot per difficulty. Both classes save
 * and load with a binary reader and writer, and fields must be read in the same order they are
 * written: finished, score, then stars. LevelData writes the slot count first. LevelData finds a
 * slot by casting Difficulty to int, so each difficulty value must be a valid array index.
 */
using UnityEngine;

public class LevelResults
{
	public bool finished;
	public int score;
	public int starsCount;
	
	public LevelResults()
	{
		finished = false;
		score = 0;
		starsCount = 0;
	}
	
	public LevelResults(bool finished, int score, int starCount)
	{
		this.finished = finished;
		this.score = score;
		this.starsCount = starCount;
	}
	
	public LevelResults(GameBinaryReader reader)
	{
		finished = reader.ReadBoolean();
		score = reader.ReadInt32 ();
		starsCount = reader.ReadInt32();
	}
	
	public virtual void Write(GameBinaryWriter writer)
	{
		writer.Write(finished);
		writer.Write (score);
		writer.Write (starsCount);
	}
}

public class LevelData
{
	public LevelResults[] results;
	
	public LevelData()
	{
		// Four default slots, one for each difficulty index, all unfinished with zero score.
		results = new LevelResults[4];
		for(int i = 0; i < results.Length; i++)
		{
			results[i] = new LevelResults();
		}
	}
	
	public LevelData(GameBinaryReader reader)
	{
		// The count comes first, as Write emits results.Length before the entries, so any saved
		// length is rebuilt.
		int count = reader.ReadInt32 ();
		results = new LevelResults[count];
		for(int i = 0; i < results.Length; i++)
		{
			results[i] = new LevelResults(reader);
		}
	}

	public virtual void Write(GameBinaryWriter writer)
	{
		writer.Write(results.Length);
		for(int i = 0; i < results.Length; i++)
		{
			results[i].Write(writer);
		}
	}
	
	public bool IsCompleted(Difficulty difficulty)
	{
		return results[(int)difficulty].finished;
	}
	
	public bool IsAnyCompleted()
	{
		for(int i = 0; i < results.Length; i++)
		{
			if(results[i].finished) return true;
		}
		return false;
	}
	
	public LevelResults GetBestResult()
	{
		int id = 0;
		// Uses >= so a tie goes to the later slot: with scores 5,5,3,0 the result is slot 1.
		for(int i = 1; i < results.Length; i++)
		{
			if(results[i].score >= results[id].score)
			{
				id = i;
			}
		}
		return results[id];
	}
	
	public bool SetScore(Difficulty difficulty, bool finished, int score, int starsCount)
	{
		// Reports a change when the score beats the stored one or the level is finished for the
		// first time. finished is only OR'd, so a stored finish is never cleared. Stars change
		// only together with a higher score.
		bool result = results[(int)difficulty].score < score || finished && !results[(int)difficulty].finished;
		results[(int)difficulty].finished |= finished; 
		if(results[(int)difficulty].score < score)
		{
			results[(int)difficulty].score = score;
			results[(int)difficulty].starsCount = starsCount;
			return true;
		}
		return result;
	}
	
	public bool IsCompletedThisOrBetter(Difficulty difficulty)
	{
		// Counts a finish at this index or any higher index.
		for(int i = (int)difficulty; i < results.Length; i++)
		{
			if(results[i].finished) return true;
		}
		return false;
	}
}
