using System;
using System.Collections;
using System.IO;

namespace Torrimex.Toolkit.PersistentCollections
{
    /// <summary>
    /// Provides storage of individual items from an IPersistentItem-derived collection
    /// </summary>
    public class FileStorage
    {

        // file paths
        private string _Path;
        private string _BakPath;
        private string _TmpPath;

        // provide our own line builder mechanism
        private IPersistentItemBuilder _ItemBuilder;

        // optionally provide filtering
        private SaveableItem _Filter;

        // delegate to add created items to body data
        private AddToContainer _Encache;

        /// <summary>
        /// Creates a new persistent-files storage data object.
        /// </summary>
        /// <param name="path">Path to the persistent file. 
        /// The temporary and backup files will have extensions .TMP and .BAK</param>
        /// <param name="encache">A delegate that can be used to add an item to the collection.</param>
        /// <param name="itemBuilder">Provides the mechanism to create an object for each line in the file</param>
        /// <param name="filter">Optional filter for file save. Set to null for no filtering</param>
        public FileStorage(string path,
            AddToContainer encache,
            IPersistentItemBuilder itemBuilder,
            SaveableItem filter)
        {
            _Filter = filter;
            _Path = path;
            _Encache = encache;
            // For example, "items.txt" gives "items.bak", and _TmpPath gives "items.tmp" in the
            // same folder.
            _BakPath = Path.ChangeExtension(_Path, "bak");
            _TmpPath = Path.ChangeExtension(_Path, "tmp");
            _ItemBuilder = itemBuilder;

            // can load now for startup
            Load();

        }

        /// <summary>
        /// Saves the collection data to the file
        /// </summary>
        /// <param name="en">An object with an enumerable interface that is used to
        /// spawn the object lines that are persisted to file.</param>
        public void Save(IEnumerable en)
        {
            // simple write to disk
            bool opened = false;
            StreamWriter fw = null;
            try
            {
                fw = File.CreateText(_TmpPath);
                opened = true;
                if (File.Exists(_Path))
                {
                    // This keeps the previous contents in the backup while the new data goes to
                    // the temporary file. If Write throws, the main file is left untouched.
                    File.Copy(_Path, _BakPath, true);
                }
                Write(fw, en, _Filter);
                fw.Close();
                opened = false;
                // File.Move fails when the destination exists, so the old main file is removed
                // first. Between the delete and the move, only the backup and the temporary file
                // hold the data.
                File.Delete(_Path);
                File.Move(_TmpPath, _Path);
                // The backup is refreshed so it matches the newly saved main file.
                File.Copy(_Path, _BakPath, true);
            }
            catch
            {
                // The writer is closed only if it was opened and not already closed. This releases
                // the temporary file so a later Save can recreate it, and the caller gets the error.
                if (opened)
                    fw.Close();
                throw;
            }

        }

        /// <summary>
        /// Writes the data from the stream to the specified StreamWriter. Subitem data is also
        /// written if the item has GetSubitems implemented.
        /// </summary>
        /// <param name="sw">a StreamWriter</param>
        /// <param name="en">an Enumerable interface</param>
        /// <param name="filter">the filter for these items, or null for none</param>
        private void Write(StreamWriter sw, IEnumerable en, SaveableItem filter)
        {
            IEnumerable subitems;
            foreach (IPersistentItem ipi in en)
            {
                // some items don't save
                if (filter == null || filter(ipi))
                {
                    // properties of the parent container get the same file line
                    sw.WriteLine(ipi.ToPersistentString());

                    // child objects can be spawned and added to the stream
                    // Subitems are good when the parent has a model data as well
                    // as properties, so that not ALL of the object needs to be 
                    // saved from stream (great for text files)
                    subitems = ipi.GetSubitems();
                    if (subitems != null)
                    {
                        // Sub items are written right after their parent and are not filtered.
                        // Load expects exactly SubitemCount lines to follow the parent.
                        Write(sw, subitems, null);
                    }
                }
            }

        }

        /// <summary>
        /// Loads the file, providing objects's that can be added to the collection
        /// </summary>
        private void Load()
        {
            // load from bak path if the main file doesnt exist !            
            if (!File.Exists(_Path) && File.Exists(_BakPath))
            {
                // The backup is copied back to the main path, so reading and later saves both use
                // the main file.
                File.Copy(_BakPath, _Path);
            }

            if (!File.Exists(_Path))
                return;
            StreamReader fr = File.OpenText(_Path);

            try
            {
                // each line starts a new object, possibly followed by its sub lines
                string line = null;
                // Each line is trimmed before it reaches the builder. Blank lines are passed to
                // Create like any other line.
                while ((line = fr.ReadLine()) != null)
                {
                    // clean data 
                    line = line.Trim();
                    // createa and empty item from the line string                
                    IPersistentItem ipi = _ItemBuilder.Create(line);
                    // fine - its valid
                    if (ipi != null)
                    {
                        // This is read after Create, so the builder can report the count for the
                        // item it has just made from this line.
                        int subtotal = _ItemBuilder.SubitemCount;

                        // sub lines can be filled
                        while (subtotal-- > 0)
                        {
                            // read the next lines too.
                            line = fr.ReadLine();

                            // incase of early ending
                            if (line == null)
                                break;

                            // tell the item about the subline!
                            // for example an item can contain multiple points.
                            _ItemBuilder.Add(line.Trim());

                        }
                        // add to pending collection object
                        if (subtotal < 0)
                        {
                            // Only items whose sub lines were all read are added. The loop test
                            // decrements even when it fails, so with SubitemCount 2 and both lines
                            // present subtotal ends at -1. With SubitemCount 0 it also ends at -1.
                            // If the file ends early, the break leaves subtotal at 0 or more and
                            // the item is dropped.
                            _Encache(ipi);
                        }
                    }
                }
            }
            finally
            {
                try
                {
                    fr.Close();
                }
                catch
                {
                }
            }

        }

    }


    /// <summary>
    /// A delegate that provides a way to add an item to a collection object. This is used
    /// when creating persistent collections. Place it to properly implement the Add() method
    /// to a collection
    /// </summary>
    /// <param name="item">an IPersistentItem object</param>
    public delegate void AddToContainer(IPersistentItem item);

}
