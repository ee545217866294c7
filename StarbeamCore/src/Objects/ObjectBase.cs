using Microsoft.Xna.Framework;
using StarbeamCore.Displays;

namespace StarbeamCore.Objects
{
    public class ObjectBase : IObject
    {
        //Base class for drawable objects
        protected Vector2 _position;
        protected Vector2 _size;

        public ObjectBase(Vector2 startpos, Vector2 size)
        {
            _position = startpos;
            _size = size;
        }
        

        public Vector2 Position //accessible position of the object's top left corner
        {
            get
            {
                return _position;
            }
        }

        public Vector2 Size
        {
            get { return _size; }
        }

        protected Rectangle GetDestinationRectangle(int posx)
        {
            return new Rectangle(posx, (int)_position.Y, (int)_size.X, (int)_size.Y);
        }


        /// <summary>
        /// Worked example: a 96 by 48 object with scalemod 1.5 gives a 144 square, shifted left by
        /// 24 and up by 48, so it stays centred.
        /// </summary>
        protected Rectangle GetShieldDestinationRectangle(int posx, float scalemod=1.25f)
        {
            //This will scale the shield animation to centre with the object its protecting
            float scaledsize;  //calulate shield size as a percentaage of the object its defending plus modifier (eg 125%)
            if (_size.Y > _size.X)
            {
                scaledsize = _size.Y * scalemod;
            }
            else
            {
                scaledsize = _size.X * scalemod;
            }

            //check new size vs original size and move _position back by 1/2 the difference
            float scalex = scaledsize - _size.X;
            float scaley = scaledsize - _size.Y;

            scalex = scalex / 2;
            scaley = scaley / 2;


            //returns the new position of the destination rectangle offset with the calculated figures
           return new Rectangle(posx - (int)scalex, (int)_position.Y - (int)scaley,(int)scaledsize, (int)scaledsize);
        }


        public virtual void Update(double timems)
        {

        }


    }
}
