using System.Globalization;

/// <summary>
/// Player and ball-type ids shared by the scripts, and number formatting for prices and labels.
/// Balls 1-7 are full, 9-15 striped, 8 the black and 0 the cue ball. BLACK_BALL is also the group
/// of a player who has potted all seven of his, NEUTRAL the group before groups are set.
/// </summary>
public static class Utils
{
    public const int PLAYER_HUMAN = 0;
    public const int PLAYER_AI = 1;
    public const int PLAYER_NOBODY = 2;

    public const int CUE_BALL = 0;
    public const int FULL_BALL = 1;
    public const int STRIPED_BALL = 2;
    public const int BLACK_BALL = 3;
    public const int NEUTRAL = 4;

    /// <summary>
    /// Groups the digits by thousands with commas, so 25000 gives "25,000".
    /// </summary>
    public static string FormatNumber(int number)
    {
        return number.ToString("N0", CultureInfo.InvariantCulture);
    }
}
