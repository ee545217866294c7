/*
 * Fountain of coloured sprite particles from one fixed point. Each Update ages and moves the
 * existing particles, removes the dead ones, and then adds at most one new particle while fewer
 * than 20 are alive, so the count builds up over the first 20 updates. Each new particle gets a
 * random life, sprite frame, sideways and upward speed, size, spin and colour. Gravity in
 * Particle.Update pulls it down, and Alpha fades it as its life runs out. Draw renders every
 * particle rotated from the shared sprite sheet.
 */
using System;
using System.Collections.Generic;
using StarbeamCore.Sprite;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace StarbeamCore.Animations
{
    class ParticleAnimation
    {
        SpriteMap _spritesheet;
        Vector2 _position;
        int _minlife;
        int _maxlife;

        Random _randomiser;

        Color[] _colors;

        /// <summary>
        /// Live particles; Update both removes and adds them.
        /// </summary>
        List<Particle> Particles { get; set; }

        public ParticleAnimation(SpriteMap sprite, Vector2 position, int minlife = 2000, int maxlife = 4000)
        {
            _spritesheet = sprite;
            _position = position;
            _minlife = minlife;
            _maxlife = maxlife;
            _randomiser = new Random();
            Particles = new List<Particle>();

            _colors = new Color[4];
            _colors[0] = Color.Red;
            _colors[1] = Color.Green;
            _colors[2] = Color.Yellow;
            _colors[3] = Color.LightBlue;
        }

        public void Update(double timems)
        {
            // Walks backwards so that RemoveAt does not shift entries that have not been visited
            // yet.
            for (int i = Particles.Count - 1; i > -1; i--)
            {
                if (!Particles[i].Update(timems))
                {
                    Particles.RemoveAt(i);
                }
           }

            // Only one particle is spawned per Update, however many are missing.
            if(Particles.Count<20)
            {
                // Next(n) returns 0 to n - 1, so with the defaults life is 2000 to 3999 ms.
                int life = _randomiser.Next(_maxlife - _minlife) + _minlife;
                int spriteindex = _randomiser.Next(_spritesheet.AnimationFrameCount);
                // velx runs from -150 to 149 px/s; vely, 100 to 199, is negated below so particles
                // start moving up the screen, where y grows downward.
                int velx = _randomiser.Next(300) - 150;
                int vely = _randomiser.Next(100)+100;
                // Size is 25 to 74 pixels; spin is -360 to 359 units per second, with Angle
                // wrapped at 360.
                int size = _randomiser.Next(50) + 25;
                int rotspeed = _randomiser.Next(720) - 360;
                // Next(Length) returns 0..3, so any of the four colours is picked.
                Color color = _colors[_randomiser.Next(_colors.Length)];
                Particles.Add(new
                    Particle(
                        _position,
                        new Vector2(velx,-vely),
                        spriteindex,
                        color,
                        rotspeed,
                        life, 
                        size));
            }
        }

        public void Draw(SpriteBatch sb)
        {
            foreach(var p in Particles)
            {
                // Particle positions already start from the spawn point.
                Rectangle r = new Rectangle((int)p.Position.X, (int)p.Position.Y, p.Size, p.Size);
                // Colour times Alpha fades the particle as its life runs out.
                _spritesheet.DrawRotated(sb, p.SpriteIndex, r, p.Angle, p.Colour * p.Alpha, false);
            }

        }

        /// <summary>
        /// One particle: holds its position, velocity, spin and remaining life; Update returns
        /// false once its life is spent so the owner removes it.
        /// </summary>
        class Particle
        {
            int _lifespan;
            int _remaininglife;
            int _rotationspeed;

            Vector2 _momentum;

            public int Angle;
            public int SpriteIndex;

            public Vector2 Position { get; internal set; }
            public Vector2 Momentum { get { return _momentum; } }

            public int Size { get; internal set; }

            /// <summary>
            /// Falls linearly from 1 at birth to 0; 1000 ms left of 4000 gives 0.25.
            /// </summary>
            public float Alpha { get { return 1f / _lifespan * _remaininglife; } }

            public bool IsAlive { get { return _remaininglife > 0; } }

            public Color Colour { get; set; }

            public Particle(Vector2 startpos, Vector2 momentum, int spriteindex, Color color, int rotationspeed, int lifespan = 5000, int size = 50)
            {
                Position = startpos;
                _momentum = momentum;
                SpriteIndex = spriteindex;
                Colour = color;
                _lifespan = lifespan;
                _remaininglife = lifespan;
                Angle = 0;
                _rotationspeed = rotationspeed;
                Size = size;
            }

            public bool Update(double timems)
            {
                // Life is reduced first, so a particle whose life ends in this step is not moved.
                _remaininglife -= (int)timems;
                if (IsAlive)
                {
                    // mul is the elapsed time in seconds; gravity adds 250 px/s of downward speed
                    // per second, which is 4 at 16 ms.
                    double mul = .001f * timems;
                    _momentum.Y += (float)(25f * (10.0 * mul));
                    Position += (Momentum * (float)mul);
                    Angle += (int)(mul * _rotationspeed);
                    // A single wrap each way keeps Angle within 0 to 360 while a step turns by
                    // less than a full circle.
                    if (Angle > 360)
                    {
                        Angle -= 360;
                    }
                    if (Angle < 0)
                    {
                        Angle +=360;
                    }
                }
                else
                {
                    // Clamped to 0 so Alpha never turns negative once the particle is dead.
                    _remaininglife = 0;
                }
                return IsAlive;
            }
        }

    }
}
