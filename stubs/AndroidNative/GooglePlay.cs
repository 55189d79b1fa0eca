// Stand-in for the Android native plug-in's Google Play games services: no Google service here.
// Sign-in connects at once, each leaderboard keeps the player's best score, unlocked achievements
// are kept by id, and the native screens are printed.
using System.Collections.Generic;
using UnityEngine;

public enum GPConnectionState
{
    STATE_DISCONNECTED,
    STATE_CONNECTED
}

public enum GPBoardTimeSpan
{
    ALL_TIME,
    WEEK,
    TODAY
}

public enum GPCollectionType
{
    GLOBAL,
    FRIENDS
}

public class GooglePlayConnection : SA_Singleton<GooglePlayConnection>
{
    public static GPConnectionState state;

    public void connect()
    {
        state = GPConnectionState.STATE_CONNECTED;
        dispatch("player_connected");
    }
}

public class GooglePlayResult
{
    public bool isSuccess;
    public string leaderboardId;
}

public class GPScore
{
    public long score;
}

public class GPLeaderBoard
{
    internal GPScore playerScore;

    public GPScore GetCurrentPlayerScore(GPBoardTimeSpan timeSpan, GPCollectionType collection)
    {
        return playerScore;
    }
}

public class GooglePlayManager : SA_Singleton<GooglePlayManager>
{
    Dictionary<string, GPLeaderBoard> leaderBoards = new Dictionary<string, GPLeaderBoard>();
    public List<string> unlockedAchievements = new List<string>();

    public void SubmitScoreById(string leaderboardId, long score)
    {
        GPLeaderBoard board = GetLeaderBoard(leaderboardId);
        if (board == null)
        {
            leaderBoards[leaderboardId] = board = new GPLeaderBoard();
        }
        if (board.playerScore == null || board.playerScore.score < score)
        {
            board.playerScore = new GPScore { score = score };
        }
    }

    public void LoadPlayerCenteredScores(string leaderboardId, GPBoardTimeSpan timeSpan, GPCollectionType collection, int maxResults)
    {
        // Succeeds only for a board that got a score in this run; the plug-in asks Google Play
        // instead.
        dispatch("score_request_received", new GooglePlayResult { isSuccess = GetLeaderBoard(leaderboardId) != null, leaderboardId = leaderboardId });
    }

    public GPLeaderBoard GetLeaderBoard(string leaderboardId)
    {
        GPLeaderBoard board;
        leaderBoards.TryGetValue(leaderboardId, out board);
        return board;
    }

    public void UnlockAchievement(string achievementId) { unlockedAchievements.Add(achievementId); }

    public void ShowLeaderBoardsUI() { Debug.Log("Google Play: leaderboards shown"); }

    public void ShowLeaderBoardById(string leaderboardId) { Debug.Log("Google Play: leaderboard " + leaderboardId + " shown"); }
}
