/*
 * Holds one leaderboard identifier as a shared string constant.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;
public static class LeaderBoardManager {
 /// <summary>
 /// Being const, this value is compiled into each caller.
 /// </summary>
 public const string leaderboard_magnetic_brain = "YOUR_LEADERBOARD_ID";
}
