/*
 * Keeps fighters, cloaking saucers and scouts topped up to the counts given to Initialise, adding
 * at most one of each type per Update while AllowSpawning is true. Bomber and mine counts are not
 * kept, the spawn delay is not consulted, and LevelCompleted stays false.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Content;
using StarbeamCore.Objects;
using StarbeamCore.Objects.AI.Enemies;

namespace StarbeamCore.Level.AI;

public class AIManager_Continuous : AIManagerBase, IAIManager
{
    private int fightersrequired;

    private int cloakersrequired;

    private int scoutsrequired;

    public override bool LevelCompleted => false;

    /// <summary>
    /// Replaces the base's fixed-true property with a stored flag, so callers can pause spawning.
    /// </summary>
    public override bool AllowSpawning { get; set; } = true;

    public AIManager_Continuous(ContentManager content, double mapwidth, double groundheight,
        List<ICollidable> activeobjectslist, List<Building> buildings, ProjectileManager projectilemanager,
        int randomseed, bool isusingvirtualcontroller) : base(content, mapwidth, groundheight, activeobjectslist,
        buildings, projectilemanager, randomseed, isusingvirtualcontroller)
    {
    }

    public override void Initialise(int scouts, int fighters, int bombers, int mines, int cloakers)
    {
        base.Initialise(scouts, fighters, bombers, mines, cloakers);
        this.fightersrequired = fighters;
        this.cloakersrequired = cloakers;
        this.scoutsrequired = scouts;
    }

    public override void Update(double timems)
    {
        base.Update(timems);
        if (AllowSpawning)
        {
            // OfType also counts subclasses of each type. Example: with 3 fighters required and 1
            // present, one is added now and another on the next Update.
            if (_activeobjects.OfType<FlyingSaucer>().Count() < this.fightersrequired)
            {
                CreateNewFighter();
            }

            if (_activeobjects.OfType<CloakingSaucer>().Count() < this.cloakersrequired)
            {
                CreateNewCloakingSaucer();
            }

            if (_activeobjects.OfType<ScoutSaucer>().Count() < this.scoutsrequired)
            {
                CreateNewScout();
            }
        }
    }
}
