using System;
using System.Collections.Generic;

namespace Torrimex.Toolkit.PersistentCollections.Example
{
    /// <summary>
    /// Loads the shapes of a file, prints them, and saves them with a new shape if one is given
    /// </summary>
    public class Program
    {

        /// <summary>
        /// A shape without points is not saved
        /// </summary>
        /// <param name="item">a shape or a point</param>
        /// <returns></returns>
        public static bool HasPoints(IPersistentItem item)
        {
            Shape shape = item as Shape;
            return shape == null || shape.Points.Count > 0;
        }

        /// <summary>
        /// Usage: FILE [NAME X,Y ...]
        /// </summary>
        /// <param name="args">the file, then optionally a shape name and its points</param>
        /// <returns></returns>
        public static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.WriteLine("Usage: Example FILE [NAME X,Y ...]");
                return 1;
            }
            List<Shape> shapes = new List<Shape>();
            FileStorage storage = new FileStorage(args[0],
                delegate (IPersistentItem item) { shapes.Add((Shape)item); },
                new ShapeBuilder(),
                HasPoints);
            foreach (Shape shape in shapes)
                Console.WriteLine(shape);

            if (args.Length > 1)
            {
                Shape shape = new Shape(Guid.NewGuid(), args[1]);
                for (int i = 2; i < args.Length; i++)
                    shape.Points.Add(new Point(Guid.NewGuid(), args[i]));
                shapes.Add(shape);
                storage.Save(shapes);
                Console.WriteLine("Saved to {0}", args[0]);
            }
            return 0;
        }

    }
}
