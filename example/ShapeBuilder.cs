using System;

namespace Torrimex.Toolkit.PersistentCollections.Example
{
    /// <summary>
    /// Creates shapes from their lines in storage, and adds the point lines that follow
    /// </summary>
    public class ShapeBuilder : IPersistentItemBuilder
    {

        // the shape that the point lines are added to
        private Shape _Current;

        // the number of points of the current shape
        private int _SubitemCount;

        /// <summary>
        /// Creates a shape from a line "PID;count;name"
        /// </summary>
        /// <param name="firstLine">the shape line</param>
        /// <returns>the shape, or null if the line is not a shape line</returns>
        public IPersistentItem Create(string firstLine)
        {
            string[] parts = firstLine.Split(new char[] { ';' }, 3);
            Guid pid;
            int count;
            if (parts.Length != 3 || !Guid.TryParse(parts[0], out pid) || !int.TryParse(parts[1], out count))
                return null;
            _Current = new Shape(pid, parts[2]);
            _SubitemCount = count;
            return _Current;
        }

        /// <summary>
        /// Adds a point line "PID;X,Y" to the shape just created
        /// </summary>
        /// <param name="nextLine">the point line</param>
        public void Add(string nextLine)
        {
            string[] parts = nextLine.Split(';');
            _Current.Points.Add(new Point(Guid.Parse(parts[0]), parts[1]));
        }

        /// <summary>
        /// Gets the number of points of the shape just created
        /// </summary>
        public int SubitemCount
        {
            get { return _SubitemCount; }
        }

    }
}
