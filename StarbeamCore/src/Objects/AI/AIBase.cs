/*
 * Shared base for enemy objects. It tracks life, and its per-frame update runs the inherited timed
 * update and then the overridable AI step. It also holds geometry helpers for subclasses, which
 * work on a map whose X coordinate wraps at its width. These measure horizontal distance, pick the
 * shorter direction around the map, and convert between compass-style degree headings and unit
 * vectors. Subclasses override RunAI and UpdateSounds and call these helpers from there.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using StarbeamCore.Displays;
using StarbeamCore.Sprite;
using System;

namespace StarbeamCore.Objects.AI
{
    public class AIBase : TexturedObjectBase, IObject, ICollidable, AIIntelligence
    {
        protected int _life;
        /// <summary>
        /// Alive only while life is positive; subclasses end an object by setting _life to 0.
        /// </summary>
        public override bool IsAlive
        {
            get
            {
                return (_life > 0);
            }
        }

        public AIBase(IAnimatedSpriteMap spritemap, Vector2 startpos, Vector2 size, int animspeed, int life)
            :base(spritemap, startpos, size, animspeed, true)
        {
            _life = life;
        }

        public override void Update(double timems, double mapwidth, ICollidable playerpos)
        {
            Update(timems);
            RunAI(timems, mapwidth, playerpos);
        }

        /// <summary>
        /// The default AI step only updates sounds. Overrides that do not call this version must
        /// call UpdateSounds themselves, as BomberSaucer and CloakingSaucer do.
        /// </summary>
        protected virtual void RunAI(double timems, double mapwidth, ICollidable player)
        {
            UpdateSounds(player, mapwidth);
        }

        protected double RangeToPlayer(Vector2 playerpos)
        {
            Vector2 toplayer = playerpos - _position;
            return toplayer.Length();
        }

        /// <summary>
        /// Returns the heading in whole degrees from Pos2 toward Pos1, where 0 points up (negative
        /// Y) and the angle grows clockwise, within 0..359. Example: Pos1 directly right of Pos2
        /// gives atan2(dx, 0) = 90.
        /// </summary>
        protected int CalculateAngle(Vector2 Pos1, Vector2 Pos2)
        {
            double angle;
            Vector2 ord; // relative coordinates

            ord.X = Pos1.X - Pos2.X;
            ord.Y = Pos1.Y - Pos2.Y;

            angle = Math.Atan2(ord.X, -ord.Y);

            angle *= (180f / MathHelper.Pi);

            if (angle < 0d)
            {
                angle += 360d;
            }

            return (int)angle;
        }

        /// <summary>
        /// Inverse of CalculateAngle: 0 gives (0,-1), which is up, and 90 gives (1,0), which is
        /// right. The result has unit length, and negative angles or angles above 360 work as well.
        /// </summary>
        protected Vector2 CalculateMoveVector(int angle)
        {
            float rad = MathHelper.ToRadians(angle);

            float magx = (float)Math.Sin(rad);
            float magy = (float)Math.Cos(rad);

            return new Vector2(magx, -magy);
        }

        protected virtual void UpdateSounds(ICollidable player, double mapwidth)
        {
        }

        /// <summary>
        /// Shortest horizontal distance on a map that wraps at mapsize: the smaller of the direct
        /// gap and the gap across the edge. Example: x1=900, x2=100, mapsize=1000 gives diff1=800
        /// and diff2=200, so the result is 200.
        /// </summary>
        public double GetMinimumRange(float x1, float x2, double mapsize)
        {
            if (x1 > x2)
            {
                float diff1 = x1 - x2;
                float diff2 = (int)mapsize - x1 + x2;

                if (diff2 < diff1)
                {
                    return diff2;
                }
                else
                {
                    return diff1;
                }
            }
            else
            {
                float diff1 = x2 - x1;
                float diff2 = (int)mapsize - x2 + x1;

                if (diff2 < diff1)
                {
                    return diff2;
                }
                else
                {
                    return diff1;
                }
            }
        }

        /// <summary>
        /// Direction to move from x2 to reach x1 by the shorter route. With x1=900, x2=100,
        /// mapsize=1000 the path across the edge (200) is shorter, so the result is LEFT.
        /// </summary>
        protected Enums.FacingEnum GetMinimumRangeDirection(float x1, float x2, int mapsize)
        {
            if (x1 > x2)
            {
                float diff1 = x1 - x2;
                float diff2 = mapsize - x1 + x2;

                if (diff2 < diff1)
                {
                    return Enums.FacingEnum.LEFT;
                }
                else
                {
                    return Enums.FacingEnum.RIGHT;
                }
            }
            else
            {
                float diff1 = x2 - x1;
                float diff2 = mapsize - x2 + x1;

                if (diff2 < diff1)
                {
                    return Enums.FacingEnum.RIGHT;
                }
                else
                {
                    return Enums.FacingEnum.LEFT;
                }
            }
        }
    }
}
