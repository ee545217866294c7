using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using StarbeamCore.Enums;

namespace StarbeamCore.Displays;

/// <summary>
/// Tracks the left edge of the camera on a horizontally wrapping map of _mapsize pixels, with
/// positions kept in 0.._mapsize.
/// </summary>
public class MapCameraHelper
{
    public int CameraPosition => this._currentpos;

    public int CameraPositionCentreView
    {
        get
        {
            // Wraps the centre of the view; e.g. map 4000, window 1000, position 3800 gives 4300 -
            // 4000 = 300.
            var cpos = this._currentpos + (this._windowwidth / 2);
            if (cpos > this._mapsize)
            {
                cpos -= this._mapsize;
            }

            return cpos;
        }
    }

    private int _currentpos { get; set; }

    private int _mapsize { get; set; }

    private int _windowwidth { get; set; }

    private int _windowheight { get; set; }

    /// <summary>
    /// Keeps the target 600 px in from the screen edge on the side it is moving away from, leaving
    /// more view ahead of it.
    /// </summary>
    private const int POSITION_BORDER_OFFSET = 600;

    public MapCameraHelper(int mapsize, int windowwidth, int windowheight)
    {
        this._mapsize = mapsize;
        this._windowwidth = windowwidth;
        this._windowheight = windowheight;
    }

    public int WindowHeight => _windowheight;

    public int WindowWidth => _windowwidth;

    public void Update(double timems, int targetposx, FacingEnum facing)
    {
        //Find the target position to aim towards, by offsetting the input targetposx according to the facing
        if (facing == FacingEnum.LEFT)
        {
            // Facing left puts the target 600 px from the right edge: e.g. window 1920 shifts the
            // camera 1320 px left of the target.
            targetposx -= this._windowwidth - POSITION_BORDER_OFFSET;
        }
        else
        {
            targetposx -= POSITION_BORDER_OFFSET;
        }

        //Fix wraparound of Map
        if (targetposx < 0)
        {
            targetposx += this._mapsize;
        }

        if (targetposx > this._mapsize)
        {
            targetposx -= this._mapsize;
        }

        //Find the shortest route to the target position
        double dist = this.GetMinimumRange(this._currentpos, targetposx);
        // Already on target; the NaN-tolerant test also returns for a non-positive distance.
        if (!(dist > 0.0))
        {
            return;
        }

        //Calculate the speed to travel towards target position, based on the timespan, and fastest speed at a large range
        double speed = 0f;
        // The camera moves faster when farther away: 0.3 px/ms within 200, 0.5 within 2000, then
        // 1.0.
        if (dist < 200)
        {
            speed = 0.3 * timems;
        }
        else if (dist < 2000)
        {
            speed = 0.5 * timems;
        }
        else
        {
            speed = 1.0 * timems;
        }

        Vector2 move;
        if (this.GetMinimumRangeDirection(this._currentpos, targetposx) == FacingEnum.LEFT)
        {
            move = new Vector2(-1f, 0f);
        }
        else
        {
            move = dist == 0.0 ? new Vector2(0.0f, 0.0f) : new Vector2(1f, 0f);
        }

        //Multiply the movement vector by the calculated speed (Pixels per Millisecond)
        move *= (float)speed;
        // Stops exactly on target instead of overshooting, in either direction.
        if (Math.Abs(move.X) >= dist)
        {
            this._currentpos = targetposx;
        }
        else
        {
            // The cast truncates, so at 0.3 px/ms a frame under about 3.4 ms moves nothing.
            this._currentpos += (int)move.X;
        }

        //Wrap Left/Right sides of map
        if (this._currentpos < 0)
        {
            this._currentpos += this._mapsize;
        }

        if (this._currentpos > this._mapsize)
        {
            this._currentpos -= this._mapsize;
        }
    }

    public bool MapDrawPosition(int posx, int itemwidth, out int drawpos)
    {
        //Simple wraparounds adjust the position
        int offset = posx - this._currentpos;
        // The item is visible if any part lies between -itemwidth and the window width, relative
        // to the camera.
        if (offset > -itemwidth && offset < this._windowwidth)
        {
            drawpos = offset;
            return true;
        }

        //Could be split across the boundary
        //Shift the drawing position without affecting the true position
        if (this._currentpos + this._windowwidth > this._mapsize)
        {
            // When the view spans the wrap point, the camera is also tried as a negative position,
            // so items near x = 0 are drawn past the right part of the screen.
            var wrappedcampos = this._currentpos - this._mapsize;
            offset = posx - wrappedcampos;
            if (offset > -itemwidth && offset < this._windowwidth)
            {
                drawpos = offset;
                return true;
            }
        }

        drawpos = 0;
        return false;
    }

    /// <summary>
    /// Splits both the item and the view at the map edge and returns the draw offset for the first
    /// overlapping pair.
    /// </summary>
    public bool MapDrawPositionRectangle(Rectangle itemviewrect, out int drawpos)
    {
        //Break up this rectangle into any overlapping boundaries
        List<Tuple<Rectangle, int>> itemrectangles = new List<Tuple<Rectangle, int>>();
        int splitwidth;
        if (itemviewrect.Right > this._mapsize)
        {
            splitwidth = itemviewrect.Right - this._mapsize;
            itemrectangles.Add(new Tuple<Rectangle, int>(
                new Rectangle(itemviewrect.Left, itemviewrect.Top, itemviewrect.Width - splitwidth, itemviewrect.Height),
                itemviewrect.Left));
            // The wrapped remainder starts at 0, with offset splitwidth - Width, meaning it is drawn
            // left of the view origin.
            itemrectangles.Add(new Tuple<Rectangle, int>(new Rectangle(0, itemviewrect.Top, splitwidth, itemviewrect.Height),
                splitwidth - itemviewrect.Width));
        }
        else
        {
            itemrectangles.Add(new Tuple<Rectangle, int>(
                new Rectangle(itemviewrect.Left, itemviewrect.Top, itemviewrect.Width, itemviewrect.Height),
                itemviewrect.Left));
        }

        //Now do the same for the window view
        var windows = new List<Tuple<Rectangle, int>>();
        if (this._currentpos + this._windowwidth > this._mapsize)
        {
            splitwidth = this._mapsize - this._currentpos;
            windows.Add(new Tuple<Rectangle, int>(new Rectangle(this._currentpos, 0, splitwidth, this._windowheight),
                this._currentpos));
            // The wrapped part of the window maps x = 0 to screen x = splitwidth, which is the
            // -splitwidth offset.
            windows.Add(new Tuple<Rectangle, int>(new Rectangle(0, 0, this._windowwidth - splitwidth, this._windowheight),
                -splitwidth));
        }
        else
        {
            windows.Add(new Tuple<Rectangle, int>(
                new Rectangle(this._currentpos, 0, this._windowwidth, this._windowheight), this._currentpos));
        }

        foreach (var item in itemrectangles)
        {
            foreach (var window in windows)
            {
                if (!item.Item1.Intersects(window.Item1))
                {
                    continue;
                }

                drawpos = item.Item2 - window.Item2;
                return true;
            }
        }

        drawpos = 0;
        return false;
    }

    /// <summary>
    /// Distance with wraparound, the smaller of the direct gap and the gap around the map edge;
    /// e.g. map 4000, 3900 and 100 gives 200.
    /// </summary>
    public double GetMinimumRange(float x1, float x2)
    {
        double wrappeddist;
        float directdist;
        if (x1 > x2)
        {
            directdist = x1 - x2;
            wrappeddist = (this._mapsize - x1) + x2;
            return wrappeddist < directdist ? wrappeddist : directdist;
        }

        directdist = x2 - x1;
        wrappeddist = (this._mapsize - x2) + x1;
        return wrappeddist < directdist ? wrappeddist : directdist;
    }

    /// <summary>
    /// Leftward means decreasing x; it picks whichever way round the map is shorter, taking the
    /// direct path on ties.
    /// </summary>
    private FacingEnum GetMinimumRangeDirection(float x1, float x2)
    {
        float directdist;
        if (x1 > x2)
        {
            directdist = x1 - x2;
            return this._mapsize - x1 + x2 < directdist ? FacingEnum.RIGHT : FacingEnum.LEFT;
        }

        directdist = x2 - x1;
        return this._mapsize - x2 + x1 < directdist ? FacingEnum.LEFT : FacingEnum.RIGHT;
    }
}
