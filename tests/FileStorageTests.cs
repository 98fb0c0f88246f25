/*
 * Tests that FileStorage saves shapes and loads them back, using the example Shape, Point and
 * ShapeBuilder types. Each test builds shapes with fresh random PIDs, saves them through one
 * FileStorage, then calls Open again on the same path and inspects what its load callback put into
 * _Loaded. The constructor makes a new temporary folder for each test and Dispose deletes it with
 * its contents, so no test sees another's files.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Torrimex.Toolkit.PersistentCollections.Example;
using Xunit;

namespace Torrimex.Toolkit.PersistentCollections.Tests
{
    /// <summary>
    /// Saves and loads shapes through FileStorage, each test in a new temporary folder
    /// </summary>
    public class FileStorageTests : IDisposable
    {

        private string _Folder;
        private string _Path;
        /// <summary>
        /// Filled by the callback passed in Open; cleared at each Open so assertions see only the
        /// latest load.
        /// </summary>
        private List<Shape> _Loaded = new List<Shape>();

        public FileStorageTests()
        {
            _Folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(_Folder);
            _Path = Path.Combine(_Folder, "shapes.txt");
        }

        public void Dispose()
        {
            Directory.Delete(_Folder, true);
        }

        private FileStorage Open()
        {
            _Loaded.Clear();
            // Program.HasPoints is the save filter, so shapes with no points are expected to be
            // left out of the file.
            return new FileStorage(_Path, delegate (IPersistentItem item) { _Loaded.Add((Shape)item); },
                new ShapeBuilder(), Program.HasPoints);
        }

        private static Shape MakeShape(string name, params string[] points)
        {
            Shape shape = new Shape(Guid.NewGuid(), name);
            foreach (string point in points)
                shape.Points.Add(new Point(Guid.NewGuid(), point));
            return shape;
        }

        [Fact]
        public void SaveWritesShapesWithPointsAndReloadsThem()
        {
            Shape triangle = MakeShape("triangle", "0,0", "4,0", "0,3");
            // "empty" has no points, so only the triangle is expected back; the main file and
            // shapes.bak are also expected to hold the same text.
            Open().Save(new Shape[] { triangle, MakeShape("empty") });

            Assert.Equal(File.ReadAllText(_Path), File.ReadAllText(Path.Combine(_Folder, "shapes.bak")));
            Open();
            Shape loaded = Assert.Single(_Loaded);
            Assert.Equal(triangle.PID, loaded.PID);
            Assert.Equal(triangle.ToString(), loaded.ToString());
            Assert.Equal(triangle.Points[2].PID, loaded.Points[2].PID);
        }

        [Fact]
        public void SaveWritesEveryPointOfAShapeTheFilterKeeps()
        {
            // Point.ToString gives "4,0" for the second triangle point, and shapes always pass
            // because their text starts with the name; the triangle is still expected with all
            // three points.
            new FileStorage(_Path, delegate (IPersistentItem item) { }, new ShapeBuilder(),
                delegate (IPersistentItem item) { return item.ToString() != "4,0"; })
                .Save(new Shape[] { MakeShape("triangle", "0,0", "4,0", "0,3"), MakeShape("line", "0,0", "5,5") });

            Open();
            Assert.Equal(new string[] { "triangle: 0,0 4,0 0,3", "line: 0,0 5,5" }, _Loaded.ConvertAll(s => s.ToString()));
        }

        [Fact]
        public void LoadSkipsBlankLinesAndDropsShapeCutShort()
        {
            Shape line = MakeShape("line", "0,0", "5,5");
            Shape cut = MakeShape("cut", "1,1", "2,2");
            // The "line" shape line carries trailing spaces and blank lines surround it; "cut"
            // declares two points but only one line follows before the file ends.
            File.WriteAllLines(_Path, new string[] { "", line.ToPersistentString() + "  ",
                line.Points[0].ToPersistentString(), line.Points[1].ToPersistentString(), "",
                cut.ToPersistentString(), cut.Points[0].ToPersistentString() });

            Open();
            Assert.Equal(new string[] { "line: 0,0 5,5" }, _Loaded.ConvertAll(s => s.ToString()));
        }

        [Fact]
        public void LoadRecoversFromBackupWhenMainFileIsGone()
        {
            Open().Save(new Shape[] { MakeShape("line", "0,0", "5,5") });
            // Only shapes.bak remains, so the next load is expected to read it and recreate the
            // main file.
            File.Delete(_Path);

            Open();
            Assert.Equal("line: 0,0 5,5", Assert.Single(_Loaded).ToString());
            Assert.True(File.Exists(_Path));
        }

        [Fact]
        public void FailedSaveThrowsAndLeavesMainFile()
        {
            FileStorage storage = Open();
            storage.Save(new Shape[] { MakeShape("line", "0,0", "5,5") });
            string saved = File.ReadAllText(_Path);

            // The string is not an IPersistentItem, so the save must fail with
            // InvalidCastException after the square, leaving the earlier file text unchanged.
            Assert.Throws<InvalidCastException>(() => storage.Save(new ArrayList { MakeShape("square", "0,0", "1,1"), "not an item" }));
            Assert.Equal(saved, File.ReadAllText(_Path));
        }

    }
}
