/*
 * Runs a finite wave: Initialise sets how many of each enemy type remain. Each Update may move one
 * enemy from that pool into the active list, chosen at random and weighted by the remaining
 * counts, then sets a delay of 3000 to 5999 ms. The round is complete once the pool and the active
 * list are both empty.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;
using StarbeamCore.Objects;

namespace StarbeamCore.Level.AI;

public class AIManager_Round : AIManagerBase, IAIManager
{
    /// <summary>
    /// ActiveEnemies counts everything in the shared active-objects list, so any object left in it
    /// keeps the round open.
    /// </summary>
    public override bool LevelCompleted => ActiveEnemies + RemainingEnemies == 0;

    private int RemainingEnemies => _remainingscouts + _remainingfighters + _remainingbombers + _remainingmines +
                                    _remainingcloakers;

    private int _remainingfighters;

    private int _remainingscouts;

    private int _remainingbombers;

    private int _remainingmines;

    private int _remainingcloakers;

    public AIManager_Round(ContentManager content, double mapwidth, double groundheight,
        List<ICollidable> activeobjectslist, List<Building> buildings, ProjectileManager projectilemanager,
        int randomseed, bool isusingvirtualcontroller) : base(content, mapwidth, groundheight, activeobjectslist,
        buildings, projectilemanager, randomseed, isusingvirtualcontroller)
    {
    }

    public override void Initialise(int scouts, int fighters, int bombers, int mines, int cloakers)
    {
        this._remainingscouts = scouts;
        this._remainingfighters = fighters;
        this._remainingbombers = bombers;
        this._remainingmines = mines;
        this._remainingcloakers = cloakers;
    }

    public override void Update(double timems)
    {
        base.Update(timems);
        int maxactive = 10;
        if (_usingvirtualcontroller)
        {
            maxactive = 6;
        }

        // The delay only holds spawning back while at least four objects are active; with fewer, a
        // new enemy may spawn at once.
        if (_nextspawn >= 1 && ActiveEnemies >= 4)
        {
            return;
        }

        if (RemainingEnemies > 0)
        {
            if (ActiveEnemies >= maxactive)
            {
                return;
            }

            // Each type owns a slice of 0 to RemainingEnemies - 1, in the order scouts, fighters,
            // bombers, mines, cloakers. Example: counts 2, 3, 1, 0, 4 give scouts 0-1, fighters
            // 2-4, bomber 5, no mines and cloakers 6-9.
            int pick = _randomiser.Next(RemainingEnemies);
            if (pick < _remainingscouts)
            {
                _remainingscouts--;
                CreateNewScout();
            }
            else if (pick < _remainingscouts + _remainingfighters)
            {
                _remainingfighters--;
                CreateNewFighter();
            }
            else if (pick < _remainingscouts + _remainingfighters + _remainingbombers)
            {
                _remainingbombers--;
                CreateNewBomber();
            }
            else if (pick < _remainingscouts + _remainingfighters + _remainingbombers + _remainingmines)
            {
                _remainingmines--;
                CreateNewMine();
            }
            else
            {
                _remainingcloakers--;
                CreateNewCloakingSaucer();
            }

            _nextspawn = _randomiser.Next(3000) + 3000;
        }
    }
}
