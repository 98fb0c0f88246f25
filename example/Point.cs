using System;
using System.Collections;

namespace Torrimex.Toolkit.PersistentCollections.Example
{
    /// <summary>
    /// A point of a shape
    /// </summary>
    public class Point : IPersistentItem
    {

        private Guid _PID;
        private int _X;
        private int _Y;

        /// <summary>
        /// Creates a point from its coordinates
        /// </summary>
        /// <param name="pid">the unique identifier of the point</param>
        /// <param name="coordinates">the coordinates, as "X,Y"</param>
        public Point(Guid pid, string coordinates)
        {
            string[] xy = coordinates.Split(',');
            _PID = pid;
            _X = int.Parse(xy[0]);
            _Y = int.Parse(xy[1]);
        }

        /// <summary>
        /// An unique identifier for the point
        /// </summary>
        public Guid PID
        {
            get { return _PID; }
        }

        /// <summary>
        /// Gives the point line: its PID and its coordinates
        /// </summary>
        /// <returns></returns>
        public string ToPersistentString()
        {
            return _PID + ";" + this;
        }

        /// <summary>
        /// A point has no subitems
        /// </summary>
        /// <returns></returns>
        public IEnumerable GetSubitems()
        {
            return null;
        }

        /// <summary>
        /// Gives the coordinates as "X,Y"
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return _X + "," + _Y;
        }

    }
}
