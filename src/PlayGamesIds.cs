/*
 * Groups achievement and leaderboard identifier strings as compile-time constants in one static
 * class, so callers refer to a named constant rather than repeating the literal.
 */
using UnityEngine;

public static class PlayGamesIds
{
    public const string achievement_get_100_points = "ACHIEVEMENT_GET_100_POINTS_ID";
    public const string achievement_teleport_into_10_blocks = "ACHIEVEMENT_TELEPORT_INTO_10_BLOCKS_ID";
    /// <summary>
    /// The only leaderboard entry; the rest are achievements.
    /// </summary>
    public const string leaderboard_top_scores = "LEADERBOARD_TOP_SCORES_ID";
    public const string achievement_jump_into_10_blocks = "ACHIEVEMENT_JUMP_INTO_10_BLOCKS_ID";
    public const string achievement_get_500_points = "ACHIEVEMENT_GET_500_POINTS_ID";
    public const string achievement_get_1000_points = "ACHIEVEMENT_GET_1000_POINTS_ID";
}
