using System;
using System.Collections;
using System.Collections.Generic;

namespace Torrimex.Toolkit.PersistentCollections.Example
{
    /// <summary>
    /// A named shape whose points are saved as its subitems
    /// </summary>
    public class Shape : IPersistentItem
    {

        private Guid _PID;
        private string _Name;
        private List<Point> _Points = new List<Point>();

        /// <summary>
        /// Creates a shape with no points
        /// </summary>
        /// <param name="pid">the unique identifier of the shape</param>
        /// <param name="name">the name of the shape</param>
        public Shape(Guid pid, string name)
        {
            _PID = pid;
            _Name = name;
        }

        /// <summary>
        /// An unique identifier for the shape
        /// </summary>
        public Guid PID
        {
            get { return _PID; }
        }

        /// <summary>
        /// The points of the shape, in order
        /// </summary>
        public List<Point> Points
        {
            get { return _Points; }
        }

        /// <summary>
        /// Gives the shape line: its PID, its number of points and its name
        /// </summary>
        /// <returns></returns>
        public string ToPersistentString()
        {
            return _PID + ";" + _Points.Count + ";" + _Name;
        }

        /// <summary>
        /// The points are written on the lines after the shape
        /// </summary>
        /// <returns></returns>
        public IEnumerable GetSubitems()
        {
            return _Points;
        }

        /// <summary>
        /// Gives the name followed by the points
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return _Name + ": " + string.Join(" ", _Points);
        }

    }
}
