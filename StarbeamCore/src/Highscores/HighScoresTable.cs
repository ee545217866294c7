/*
 * Keeps a ten-entry high score list as JSON in platform secure storage under the "Scoreboard" key.
 * The constructor loads the list, or seeds ten zero entries when nothing is stored.
 * UpdateScoreTable inserts a qualifying score in descending order, trims the list to ten and
 * writes it back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Xamarin.Essentials;

namespace StarbeamCore.Highscores;

public class HighScoresTable
{

    public HighScoreEntry[] Scores { get; set; }

    public HighScoresTable()
    {
        // Waits for the async read to finish before going on.
        var tablejson = SecureStorage.GetAsync("Scoreboard").Result;
        if (string.IsNullOrEmpty(tablejson))
        {
            this.Scores = new HighScoreEntry[10];
            for (int index = 0; index < 10; index++)
            {
                this.Scores[index] = new HighScoreEntry();
            }

            tablejson = JsonConvert.SerializeObject(this.Scores);
            SecureStorage.SetAsync("Scoreboard", tablejson);
            return;
        }

        this.Scores = JsonConvert.DeserializeObject<HighScoreEntry[]>(tablejson);
    }

    public int UpdateScoreTable(int score)
    {
        if (score <= 0)
        {
            return -1;
        }

        int insertionpoint = -1;
        var tempscores = new List<HighScoreEntry>(this.Scores);
        // Needs at least ten entries in Scores. Scanning from the top, the score goes before the
        // first entry it equals or beats, so a tie ranks above the older score. Example: 500, 300,
        // 200 with 300 inserts at index 1, giving 500, 300 (new), 300, 200.
        for (int index = 0; index < 10; index++)
        {
            if (this.Scores[index].Score <= score)
            {
                tempscores.Insert(index, new HighScoreEntry(score));
                insertionpoint = index;
                break;
            }
        }

        if (insertionpoint != -1)
        {
            this.Scores = tempscores.Take(10).ToArray();
            Save();
        }

        return insertionpoint;
    }

    private async void Save()
    {
        var tablejson = JsonConvert.SerializeObject(this.Scores);
        await SecureStorage.SetAsync("Scoreboard", tablejson);
    }

    public class HighScoreEntry
    {
        public HighScoreEntry()
        {
            this.Score = 0;
            this.AchievementDate = DateTime.MinValue;
        }

        public HighScoreEntry(int score)
        {
            this.Score = score;
            this.AchievementDate = DateTime.UtcNow;
        }

        /// <summary>
        /// The zero-score placeholders from the empty-table path report false.
        /// </summary>
        public bool IsValid => this.Score > 0;

        public int Score { get; set; }

        public DateTime AchievementDate { get; set; }
    }
}
