/*
 * Holds the game's fixed tables, indexed by cue, AI level, tournament or room, beside the player's
 * progress in static fields. LoadGameData must run before any progress method, since it fills the
 * progress arrays from PlayerPrefs and uses the starting values for keys not yet saved. Each
 * progress method changes one field, then calls SaveGameData, which rewrites every progress key
 * and flushes. Language, avatar name and sprite, and notification ids are written only by their
 * own save methods, never by SaveGameData.
 */
using System;
using UnityEngine;

/// <summary>
/// The game's data (cues, AI levels, tournaments, one-on-one rooms, avatars) and the player's
/// progress, kept in PlayerPrefs. Arrays are saved as one comma-separated string per key.
/// </summary>
public static class GameProperties
{
    public static string[] languages = { "English", "Italian", "German", "French", "Spanish", "Portuguese" };
    /// <summary>
    /// Index into languages; LoadLanguage reads it, and SaveLanguageIdx alone writes it back.
    /// </summary>
    public static int languageIdx;

    // Cues: {force, aim, time, bonus} as fractions. Cue 0 is free and never runs out (-1).
    public static string[] cueNames = { "ROOKIE", "OAK", "FALCON", "THUNDER", "DRAGON", "LEGEND" };
    /// <summary>
    /// One row per cue, in the same order as cueNames, cuePrices, rechargePrice and
    /// maxRechargeEnergy; LoadGameData sizes boughtCues by cueNames.Length, so these arrays must
    /// keep the same length.
    /// </summary>
    public static float[][] cueProperties =
    {
        new float[] { 0.2f, 0.2f, 0.2f, 0f },
        new float[] { 0.35f, 0.3f, 0.3f, 0.05f },
        new float[] { 0.5f, 0.45f, 0.4f, 0.1f },
        new float[] { 0.65f, 0.6f, 0.55f, 0.2f },
        new float[] { 0.8f, 0.75f, 0.7f, 0.25f },
        new float[] { 1f, 0.9f, 0.85f, 0.4f }
    };
    public static int[] cuePrices = { 0, 1500, 3000, 6000, 12000, 25000 };
    public static int[] rechargePrice = { 0, 150, 300, 600, 1200, 2500 };
    /// <summary>
    /// LoadGameData copies these as each cue's starting energy; -1 is left alone by UseChargeEnergy
    /// and SetChargeEnergy.
    /// </summary>
    public static int[] maxRechargeEnergy = { -1, 20, 25, 30, 35, 40 };

    // AI levels 0 (weakest) to 5; AI_level also picks the AI's cue sprite and force.
    public static bool[] AI_canPotWith2Balls = { false, false, false, true, true, true };
    public static bool[] AI_canPlayFromCushion = { false, false, true, true, true, true };
    /// <summary>
    /// Indexed by AI level like the arrays around it; the value falls as the level rises.
    /// </summary>
    public static int[] AI_errorOccurence = { 60, 50, 40, 30, 20, 10 };
    /// <summary>
    /// Two values per AI level, both shrinking as the level rises.
    /// </summary>
    public static float[][] AI_aimOffset =
    {
        new float[] { 4f, 8f }, new float[] { 3f, 7f }, new float[] { 3f, 6f },
        new float[] { 2f, 5f }, new float[] { 1f, 4f }, new float[] { 1f, 3f }
    };
    public static float[][] AI_forceOffset =
    {
        new float[] { 10f, 30f }, new float[] { 10f, 25f }, new float[] { 5f, 20f },
        new float[] { 5f, 15f }, new float[] { 5f, 10f }, new float[] { 0f, 10f }
    };

    // Tournaments, one per map marker. Bot k stands at row k of the standings (0 is the top), so
    // tournamentAvatarIdxs[t][k] == k; the last prize entry is the row of a player with no wins.
    public static string[] tournamentCityNames = { "LISBON", "PRAGUE", "VIENNA", "MONACO", "LAS VEGAS" };
    public static int[] tournamentFee = { 500, 1000, 2000, 4000, 8000 };
    /// <summary>
    /// Equals the first entry of that tournament's row in tournamentPrizesByAvatars, e.g. 2000 for
    /// tournament 0.
    /// </summary>
    public static int[] tournamentPrize = { 2000, 4000, 8000, 16000, 32000 };
    public static int[] tournamentGamesToWin = { 3, 3, 4, 4, 5 };
    /// <summary>
    /// Rows hold 3, 3, 4, 4 and 5 bots; each aiDifficultyTournament row has the same length, and
    /// each prize row is one entry longer, e.g. tournament 2 has four bots and five prizes ending
    /// in 0.
    /// </summary>
    public static int[][] tournamentAvatarIdxs =
    {
        new[] { 0, 1, 2 }, new[] { 0, 1, 2 }, new[] { 0, 1, 2, 3 }, new[] { 0, 1, 2, 3 }, new[] { 0, 1, 2, 3, 4 }
    };
    public static int[][] tournamentPrizesByAvatars =
    {
        new[] { 2000, 1000, 500, 0 },
        new[] { 4000, 2000, 1000, 0 },
        new[] { 8000, 4000, 2000, 1000, 0 },
        new[] { 16000, 8000, 4000, 2000, 0 },
        new[] { 32000, 16000, 8000, 4000, 2000, 0 }
    };
    public static int[][] aiDifficultyTournament =
    {
        new[] { 2, 1, 0 }, new[] { 3, 2, 1 }, new[] { 4, 3, 2, 1 }, new[] { 5, 4, 3, 2 }, new[] { 5, 5, 4, 3, 2 }
    };

    // One-on-one rooms: aiDifficulty1vs1 is the {min, max} AI level of the room.
    public static int[] fee1vs1 = { 100, 500, 1000, 5000 };
    public static int[] prize1vs1 = { 200, 1000, 2000, 10000 };
    /// <summary>
    /// Example: room 2 draws AI levels 2 through 4.
    /// </summary>
    public static int[][] aiDifficulty1vs1 = { new[] { 0, 1 }, new[] { 1, 2 }, new[] { 2, 4 }, new[] { 4, 5 } };
    /// <summary>
    /// OneOnOneGameWon stops counting at this value, e.g. 5 wins in room 0.
    /// </summary>
    public static int[] winsToTrophy1vs1 = { 5, 10, 15, 20 };
    public static string[] ringNames = { "BRONZE RING", "SILVER RING", "GOLD RING", "DIAMOND RING" };

    // The odd avatars are men; the bots' names are read from indices 10 - bots to 9.
    public static string[] avatarNames = { "EMMA", "JACK", "MIA", "LEO", "ZOE", "MAX", "LUNA", "SAM", "NINA", "TOM", "ALEX" };
    public static string manName = "ALEX";
    public static int rewardValue = 500;

    // Progress
    public static int money;
    /// <summary>
    /// 1 marks an owned cue, indexed like cueNames; a new player owns only cue 0.
    /// </summary>
    public static int[] boughtCues;
    public static int cueInUseIdx;
    /// <summary>
    /// Energy left per cue; -1 means unlimited.
    /// </summary>
    public static int[] actualRechargeEnergy;
    public static int[] tournamentWonGames;
    public static int[] tournamentLostGames;
    /// <summary>
    /// tournamentEntered, tournamentUnlocked and tournamentWon hold a 0 or 1 flag per tournament.
    /// </summary>
    public static int[] tournamentEntered;
    public static int[] tournamentUnlocked;
    public static int[] tournamentWon;
    public static int[] wins1vs1;
    /// <summary>
    /// {games won, games played, win streak, total winnings, balls potted}
    /// </summary>
    public static int[] statistics;
    public static bool isMusicEnabled;
    public static bool isSoundEnabled;
    public static string avatarName;
    public static int avatarSpriteIdx;
    /// <summary>
    /// This and wheelNotificationIDs are saved by their own methods, not by SaveGameData.
    /// </summary>
    public static int rewardNotificationID;
    public static int[] wheelNotificationIDs;

    public static void LoadLanguage()
    {
        // A fresh install gets index 0, English.
        languageIdx = PlayerPrefs.GetInt("languageIdx", 0);
    }

    /// <summary>
    /// Loads everything but the language; a new player gets the starting values.
    /// </summary>
    public static void LoadGameData()
    {
        // The defaults are sized from the tables, so a new player's arrays match them.
        int cities = tournamentCityNames.Length;
        int[] firstOnly = new int[cueNames.Length];
        firstOnly[0] = 1;
        money = PlayerPrefs.GetInt("money", 1000);
        boughtCues = LoadArray("boughtCues", firstOnly);
        cueInUseIdx = PlayerPrefs.GetInt("cueInUseIdx", 0);
        // Cloned so that spending energy never changes the maximums in maxRechargeEnergy.
        actualRechargeEnergy = LoadArray("actualRechargeEnergy", (int[])maxRechargeEnergy.Clone());
        tournamentWonGames = LoadArray("tournamentWonGames", new int[cities]);
        tournamentLostGames = LoadArray("tournamentLostGames", new int[cities]);
        tournamentEntered = LoadArray("tournamentEntered", new int[cities]);
        tournamentUnlocked = LoadArray("tournamentUnlocked", new int[cities]);
        // Set on every load, so the first tournament is open even if a stored 0 says otherwise.
        tournamentUnlocked[0] = 1;
        tournamentWon = LoadArray("tournamentWon", new int[cities]);
        wins1vs1 = LoadArray("wins1vs1", new int[fee1vs1.Length]);
        statistics = LoadArray("statistics", new int[5]);
        isMusicEnabled = PlayerPrefs.GetInt("isMusicEnabled", 1) == 1;
        isSoundEnabled = PlayerPrefs.GetInt("isSoundEnabled", 1) == 1;
        avatarName = PlayerPrefs.GetString("avatarName", "");
        avatarSpriteIdx = PlayerPrefs.GetInt("avatarSpriteIdx", 0);
        rewardNotificationID = PlayerPrefs.GetInt("rewardNotificationID", 0);
        wheelNotificationIDs = LoadArray("wheelNotificationIDs", new int[4]);
    }

    private static int[] LoadArray(string key, int[] defaults)
    {
        // A missing key returns the defaults array itself; a stored value is parsed without
        // checking its length, e.g. "1,1,0,0,0,0" gives {1,1,0,0,0,0}.
        if (!PlayerPrefs.HasKey(key))
        {
            return defaults;
        }
        return Array.ConvertAll(PlayerPrefs.GetString(key).Split(','), int.Parse);
    }

    private static void SaveArray(string key, int[] values)
    {
        // Example: {3,0,1} is stored as "3,0,1", the form LoadArray splits back.
        PlayerPrefs.SetString(key, string.Join(",", values));
    }

    /// <summary>
    /// Saves money, cues, tournaments, rings, stats, music and sound.
    /// </summary>
    private static void SaveGameData()
    {
        // Every progress field is rewritten on each call, so any one change also stores all the
        // others as they are now.
        PlayerPrefs.SetInt("money", money);
        SaveArray("boughtCues", boughtCues);
        PlayerPrefs.SetInt("cueInUseIdx", cueInUseIdx);
        SaveArray("actualRechargeEnergy", actualRechargeEnergy);
        SaveArray("tournamentWonGames", tournamentWonGames);
        SaveArray("tournamentLostGames", tournamentLostGames);
        SaveArray("tournamentEntered", tournamentEntered);
        SaveArray("tournamentUnlocked", tournamentUnlocked);
        SaveArray("tournamentWon", tournamentWon);
        SaveArray("wins1vs1", wins1vs1);
        SaveArray("statistics", statistics);
        PlayerPrefs.SetInt("isMusicEnabled", isMusicEnabled ? 1 : 0);
        PlayerPrefs.SetInt("isSoundEnabled", isSoundEnabled ? 1 : 0);
        // PlayerPrefs.Save writes to disk at once rather than waiting for the application to quit.
        PlayerPrefs.Save();
    }

    public static bool IsEnoughMoney(int price)
    {
        return money >= price;
    }

    public static void BuySomething(int price)
    {
        // Does not check the balance; callers use IsEnoughMoney first, or money drops below zero.
        money -= price;
        SaveGameData();
    }

    public static void AddMoney(int amount)
    {
        money += amount;
        SaveGameData();
    }

    public static bool IsEnoughEnergy(int cue)
    {
        return actualRechargeEnergy[cue] > 0;
    }

    public static void UseChargeEnergy(int cue)
    {
        // Leaves 0 and -1 unchanged and skips the save when nothing changed.
        if (actualRechargeEnergy[cue] > 0)
        {
            actualRechargeEnergy[cue]--;
            SaveGameData();
        }
    }

    /// <summary>
    /// An unlimited cue (-1) stays unlimited.
    /// </summary>
    public static void SetChargeEnergy(int cue, int energy)
    {
        // Keeps cue 0's -1 from being overwritten by a recharge.
        if (actualRechargeEnergy[cue] != -1)
        {
            actualRechargeEnergy[cue] = energy;
            SaveGameData();
        }
    }

    public static void SetCueIndex(int cue)
    {
        cueInUseIdx = cue;
        SaveGameData();
    }

    public static void TournamentEntered(bool entered, int idx)
    {
        tournamentEntered[idx] = entered ? 1 : 0;
        SaveGameData();
    }

    public static void TournamentGameWon(int idx)
    {
        tournamentWonGames[idx]++;
        SaveGameData();
    }

    public static void TournamentGameLost(int idx)
    {
        tournamentLostGames[idx]++;
        SaveGameData();
    }

    public static void TournamentWon(int idx)
    {
        tournamentWon[idx] = 1;
        SaveGameData();
    }

    public static void UnlockNextTournament(int idx)
    {
        // The last tournament has no next one, e.g. idx 4 of 5 does nothing.
        if (idx + 1 < tournamentUnlocked.Length)
        {
            tournamentUnlocked[idx + 1] = 1;
            SaveGameData();
        }
    }

    public static void ResetTournament(int idx)
    {
        // Only the game counters are cleared; the entered and won flags stay as they are.
        tournamentWonGames[idx] = 0;
        tournamentLostGames[idx] = 0;
        SaveGameData();
    }

    /// <summary>
    /// Counts a win toward the room's ring, up to the wins the ring needs.
    /// </summary>
    public static void OneOnOneGameWon(int room)
    {
        // Once a room reaches its count, further wins neither change nor save anything.
        if (wins1vs1[room] < winsToTrophy1vs1[room])
        {
            wins1vs1[room]++;
            SaveGameData();
        }
    }

    public static void AddWinToStats()
    {
        // statistics[0] counts games won, as listed in the field's summary.
        statistics[0]++;
        SaveGameData();
    }

    public static void AddGameToStats()
    {
        statistics[1]++;
        SaveGameData();
    }

    public static void AddWinStreak()
    {
        // statistics[2] grows on each call until ResetWinStreak sets it to 0.
        statistics[2]++;
        SaveGameData();
    }

    public static void ResetWinStreak()
    {
        statistics[2] = 0;
        SaveGameData();
    }

    public static void AddMoneyToTotalWins(int amount)
    {
        // statistics[3] sums the money won.
        statistics[3] += amount;
        SaveGameData();
    }

    public static void AddPottedBallToStats()
    {
        statistics[4]++;
        SaveGameData();
    }

    public static void SetMusic(bool enabled)
    {
        isMusicEnabled = enabled;
        SaveGameData();
    }

    public static void SetSound(bool enabled)
    {
        isSoundEnabled = enabled;
        SaveGameData();
    }

    public static void SaveLanguageIdx()
    {
        // Saved apart from SaveGameData, so a language change flushes only this key.
        PlayerPrefs.SetInt("languageIdx", languageIdx);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// The index of that language in languages; English's for one not there.
    /// </summary>
    public static int GetLanguageIndex(string language)
    {
        // Array.IndexOf gives -1 for a name not in the list, and Max lifts it to 0, e.g. "Dutch"
        // gives 0.
        return Math.Max(Array.IndexOf(languages, language), 0);
    }

    public static void SavePlayerAvatarName(string name)
    {
        avatarName = name;
        // Stored straight to PlayerPrefs; SaveGameData never writes the avatar name.
        PlayerPrefs.SetString("avatarName", name);
        PlayerPrefs.Save();
    }

    public static void SavePlayerAvatarSpriteIdx(int idx)
    {
        avatarSpriteIdx = idx;
        PlayerPrefs.SetInt("avatarSpriteIdx", idx);
        PlayerPrefs.Save();
    }

    public static void SaveRewardNotifID()
    {
        PlayerPrefs.SetInt("rewardNotificationID", rewardNotificationID);
        PlayerPrefs.Save();
    }

    public static void SaveWheelNotifIDs(int[] ids)
    {
        // Keeps a reference to the caller's array, so later changes to it show here but are saved
        // only by calling this again.
        wheelNotificationIDs = ids;
        SaveArray("wheelNotificationIDs", ids);
        PlayerPrefs.Save();
    }
}
