/// <summary>
/// The keys of the text table (texts.tsv) that the scripts name; each value is its key.
/// </summary>
public static class LString
{
    /// <summary>
    /// Each value equals its constant's name and must match a KEY cell of texts.tsv exactly;
    /// GetText shows the key itself when the table lacks it.
    /// </summary>
    public const string ABOUT = "ABOUT";
    public const string AIM = "AIM";
    public const string AREYOUSURE = "AREYOUSURE";
    public const string AREYOUSURELOST = "AREYOUSURELOST";
    public const string BALLSPOTTED = "BALLSPOTTED";
    public const string BONUS = "BONUS";
    public const string CLAIM = "CLAIM";
    public const string CONTINUE = "CONTINUE";
    public const string CUES = "CUES";
    public const string DAILYBONUS = "DAILYBONUS";
    public const string DAILYBONUSNOTIFICATION = "DAILYBONUSNOTIFICATION";
    public const string DONTMISSTHECHANCE = "DONTMISSTHECHANCE";
    public const string ENTER = "ENTER";
    public const string ENTERNAME = "ENTERNAME";
    public const string FEE = "FEE";
    public const string FORCE = "FORCE";
    public const string FREESPIN = "FREESPIN";
    public const string GAMESWON = "GAMESWON";
    public const string GRANDPRIZE = "GRANDPRIZE";
    public const string INSTRUCTIONS = "INSTRUCTIONS";
    /// <summary>
    /// The string must stay spelled exactly as the table's key, or lookups fall back to showing the
    /// key.
    /// </summary>
    public const string INSTUCTIONTEXT = "INSTUCTIONTEXT";
    public const string LOSTGAME = "LOSTGAME";
    public const string LOSTGAMES = "LOSTGAMES";
    public const string LUCKYWHEEL = "LUCKYWHEEL";
    public const string LUCKYWHEELNOTIFICATION = "LUCKYWHEELNOTIFICATION";
    public const string MENU = "MENU";
    public const string NEWTOURNAMENT = "NEWTOURNAMENT";
    public const string NEXTROUND = "NEXTROUND";
    /// <summary>
    /// Like the others, changing this string without changing the table row leaves the raw key on
    /// screen.
    /// </summary>
    public const string OUTOFTIME = "OUTOFTIME";
    public const string PAUSE = "PAUSE";
    public const string PLAY = "PLAY";
    public const string PRIZE = "PRIZE";
    public const string QUIT = "QUIT";
    public const string RECHARGE = "RECHARGE";
    public const string RESULT = "RESULT";
    public const string SELECTAVATAR = "SELECTAVATAR";
    public const string SETTINGS = "SETTINGS";
    public const string SPINANDWIN = "SPINANDWIN";
    public const string TIME = "TIME";
    public const string TOTALWINNINGS = "TOTALWINNINGS";
    public const string TOURNAMENT = "TOURNAMENT";
    public const string TOURNAMENTLOST = "TOURNAMENTLOST";
    public const string TOURNAMENTWIN = "TOURNAMENTWIN";
    public const string TROPHIES = "TROPHIES";
    public const string USE = "USE";
    public const string USING = "USING";
    public const string WINPERCENTAGE = "WINPERCENTAGE";
    public const string WINS = "WINS";
    public const string WINSTREAK = "WINSTREAK";
    public const string YES = "YES";
    public const string YOUWIN = "YOUWIN";
    /// <summary>
    /// A C# name cannot begin with a digit, so the constant has a leading underscore; its value
    /// keeps the underscore too, so the table row must use "_1VS1".
    /// </summary>
    public const string _1VS1 = "_1VS1";
}
