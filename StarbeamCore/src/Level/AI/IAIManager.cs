/*
 * Declares an AI manager set up from five unit counts and updated by time, with a spawning switch
 * and a completion flag.
 */
namespace StarbeamCore.Level.AI
{
    public interface IAIManager
    {
        bool AllowSpawning { get; set; }
        void Initialise(int scouts, int fighters, int bombers, int mines, int cloakers);
        void Update(double timems);
        bool LevelCompleted { get; }
    }
}
