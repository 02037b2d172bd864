/*
 * Holds the ordered list of level configs and the player's progress. Progress is stored in
 * PlayerPrefs as a finished-level count, per-level stars, a daily skip counter and a failure
 * counter for the current level. Init must run first: it builds forty configs whose levelIndex and
 * levelIndexToLoad equal their position, then loads the saved count. A level's state comes only
 * from comparing its levelNo with that count. Finishing or skipping the chosen level goes through
 * FinishIfLast, which advances and saves the count only when that level is the available one.
 */
using UnityEngine;
using System.Collections.Generic;
using Common.Managers;
using Gameplay;

namespace Maps {
public class LevelsManager : Manager
{
	const string levelsFinishedKey = "levelsFinished";
	const int LEVELS_COUNT = 40;
	const string failuresKey = "failures-for-current-level";

	public List<LevelConfig> levels { get; private set; }

	private int currentLevelsFinished;

	public int levelsFinished
	{
		get
		{
			// Developer mode reports 999 so every level reads as finished; currentLevelsFinished
			// itself is untouched and still saved.
			if (MonoBehaviourSingleton<Common.Behaviours.DeveloperModeBehaviour>.get.isDeveloper)
				return 999;
			return currentLevelsFinished;
		}
	}

	public int currentChoosedLevelNo = 0;
	public int lastPlayedLevelNo = 0;

	public LevelConfig currentChoosedLevel { get { return GetConfigWithNo(currentChoosedLevelNo); } }

	/*------------ Manager ------------*/	
	public override void Init()
	{
		{
			levels = new List<LevelConfig>( );
			for (int i = 0; i < LEVELS_COUNT; i++) {
				var config = new LevelConfig();
				config.levelIndex = i;
				config.levelIndexToLoad = i;
				levels.Add( config );
			}
		}

		currentLevelsFinished = PlayerPrefs.GetInt( levelsFinishedKey, 0 );
	}

	/// <summary>
	/// adLevelsNumbers are 1-based positions in the resulting list and must be ascending; the list
	/// is consumed from its head. For [3], the ad entry goes in at index 2 with levelIndex 2. Each
	/// later entry's levelIndex rises by one, so levelIndex follows the new position while
	/// levelIndexToLoad keeps the old one.
	/// </summary>
	public void InjectAdLevels(List<int> adLevelsNumbers)
	{
		var insertedAdLevelsCount = 0;
		for (int i = 0; i < levels.Count; i++) {
			if (adLevelsNumbers.Count > 0) {
				var adLevelNo = adLevelsNumbers[0] - 1; // index
				if (i == adLevelNo) {
					levels.Insert( i, new LevelConfig {
						levelIndex = i, showAdLevel = true
					});
					insertedAdLevelsCount++;
					adLevelsNumbers.RemoveAt( 0 );
					continue;
				}
			}

			levels[i].levelIndex += insertedAdLevelsCount;
		}
	}
	
	public LevelConfig GetConfigWithNo( int levelNo )
	{
		int levelIndex = levelNo - 1;
		if (levelIndex < levels.Count && levelIndex >= 0)
			return levels[ levelIndex ];
		else
			return null;
	}

	public enum LevelState { BLOCKED, AVAIBLE, FINISHED }

	public LevelState GetStateFor( LevelConfig config )
	{
		// With levelsFinished 3, levels 1 to 3 are FINISHED, 4 is AVAIBLE and 5 onward BLOCKED.
		if (config.levelNo < levelsFinished + 1) {
			return LevelState.FINISHED;
		} else if (config.levelNo == levelsFinished + 1) {
			return LevelState.AVAIBLE;
		} else {
			return LevelState.BLOCKED;
		}
	}

	public LevelState GetStateFor( int levelNo )
	{
		// levelNo must lie in 1..levels.Count; outside that GetConfigWithNo yields null, which the
		// overload above dereferences.
		return GetStateFor( GetConfigWithNo( levelNo ) );
	}

	public void StartedChoosenLevel()
	{
		Manager.Get<StatsManager>().QuestStarted(currentChoosedLevelNo);
	}

	public void FinishedChoosenLevel( Rules rules )
	{
		FinishIfLast( currentChoosedLevelNo, true );

		if (RankingsIdentifiers.RankingsEnabledForLevelNo( currentChoosedLevelNo ))
		{
			var social = Manager.Get<SocialPlatformManager>();
			var leaderboardId = RankingsIdentifiers.RankingIdForLevelNo( currentChoosedLevelNo );
			// The leaderboard gets the seconds left converted by RankingsHelper; the raw seconds
			// are also stored locally under the leaderboard id.
			long time = RankingsHelper.TimeToScore( rules.secondsLeftForSuccessStateAndRankings );
			social.social.SaveScore( leaderboardId, time );
			PlayerPrefs.SetFloat( leaderboardId, rules.secondsLeftForSuccessStateAndRankings );
		}
	}

	public void SkipChoosenLevel()
	{
		FinishIfLast( currentChoosedLevelNo, false );

		var today = GetToday();
		// Skips are counted under a key built from today's day number, so each day has its own
		// counter; skips send no stats events.
		PlayerPrefs.SetInt(GetSkipsKeyForDay(today), PlayerPrefs.GetInt(GetSkipsKeyForDay(today)) + 1);
	}

	public void FailedLevel(LevelConfig levelConfig)
	{
		if (IsLevelUnfinished(levelConfig.levelNo))
		{
			PlayerPrefs.SetInt(failuresKey, PlayerPrefs.GetInt(failuresKey) + 1);
		}
	}

	private void FinishIfLast( int levelNo, bool track )
	{
		// Stars are read before progress changes. The unique-stars event fires only on the first
		// completion, the plain stars event on every tracked one.
		int stars = GetStarsForLevel( levelNo );
		if (IsLevelUnfinished(levelNo))
		{
			var adLevelBlocks = Manager.Get<ModelManager>().DoesAdLevelsBlocksProgress();
			Debug.Log("Ad level blocks progress: " + adLevelBlocks);
			var choosedLevelIsntLast = currentChoosedLevelNo < levels.Count;
			if ( ! adLevelBlocks)
			{
				if (choosedLevelIsntLast)
				{
					// If ad levels don't block progress and the next entry is an ad level, the
					// count moves one extra step past it. Example: with count 2, finishing level 3
					// when an ad entry is at 4 takes the count to 4, so level 5 becomes available.
					var shouldIncrementProgress =
						GetConfigWithNo(currentChoosedLevelNo + 1).showAdLevel;

					if (shouldIncrementProgress)
						currentLevelsFinished++;
				}
			}
			currentLevelsFinished++;
			PlayerPrefs.SetInt(levelsFinishedKey, currentLevelsFinished);

			// reset failures counter after finishing this level
			PlayerPrefs.SetInt(failuresKey, 0);

			if (track)
			{
				Manager.Get<StatsManager>().QuestCompleted(levelNo);
				Manager.Get<StatsManager>().QuestCompletedWithStarsUnique(levelNo, stars);
			}
		}

		if (track)
		{
			Manager.Get<StatsManager>().QuestCompletedWithStars(levelNo, stars);
		}
	}

	public void FakeSkipCurrentLevel()
	{
		var choosedLevelIsntLast = currentChoosedLevelNo < levels.Count;
		if (choosedLevelIsntLast)
		{
			// Raises only the in-memory count, with no state check and no save; a later save in
			// FinishIfLast writes it out.
			currentLevelsFinished++;
		}
	}

	public bool IsChoosenLevelSkippable()
	{
		return IsLevelUnfinished(currentChoosedLevelNo);
	}

	string GetStarsKeyForLevel( int levelNo )
	{
		return "stars-for-level-" + levelNo;
	}

	public int GetStarsForLevel( int levelNo )
	{
		return PlayerPrefs.GetInt( GetStarsKeyForLevel( levelNo ), 0 );
	}

	public int GetStarsForChoosenLevel()
	{
		return GetStarsForLevel( currentChoosedLevelNo );
	}

	public void SetNewStarsForChoosenLevel( int stars )
	{
		if (stars > GetStarsForChoosenLevel())
		{
			PlayerPrefs.SetInt( GetStarsKeyForLevel( currentChoosedLevelNo ), stars );
		}
	}

	private bool IsLevelUnfinished( int levelNo )
	{
		return GetStateFor(levelNo) == LevelState.AVAIBLE;
	}

	string GetSkipsKeyForDay( int day )
	{
		return "skips-used-in-day- " + day;
	}

	int SkipsUsedToday()
	{
		var skipsKey = GetSkipsKeyForDay(GetToday());
		return PlayerPrefs.GetInt(skipsKey);
	}

	int GetToday()
	{
		var since = new System.DateTime( 2015, 1, 1 );
		return since.GetDaysSince();
	}
}
}
