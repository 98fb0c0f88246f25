using System;
using System.Collections;

namespace Torrimex.Toolkit.PersistentCollections
{
    /// <summary>
    /// Defines the minimum required interface for a persistent object
    /// </summary>
    public interface IPersistentItem
    {
        /// <summary>
        /// An unique identifier for the object
        /// </summary>
        Guid PID { get; }

        /// <summary>
        /// Returns a string that can be saved to a TextStream, and that can be
        /// used to restore object data from that string
        /// </summary>
        /// <returns></returns>
        string ToPersistentString();

        /// <summary>
        /// Gets the subitems of an object that can also be streamed for persistent
        /// serialization. Leave unimplemented (or return null) if not required
        /// </summary>
        /// <returns></returns>
        IEnumerable GetSubitems();

    }


    /// <summary>
    /// Provides a strategy for spawning IPersistentItem in PersistentCollections
    /// </summary>
    public interface IPersistentItemBuilder
    {
        /// <summary>
        /// Over-ride to create an object from the string line in storage
        /// </summary>
        /// <param name="firstLine">The first line in a IPersistentItem-derived object</param>
        /// <returns></returns>
        IPersistentItem Create(string firstLine);

        /// <summary>
        /// The object type will often have sub lines in Storage - for example a collection
        /// Calling Create will return the object, but this method will tell the object about
        /// subsequent lines. Over-ride to add the subitem data to an object from the subitem
        /// line in storage
        /// </summary>
        /// <param name="nextLine"></param>
        void Add(string nextLine);

        /// <summary>
        /// Gets the number of subsequent lines that need reading. I.e the number of times Add will
        /// be called for this object before it is complete. 
        /// </summary>
        int SubitemCount { get; }

    }

    /// <summary>
    /// Decides whether an item is saved to storage
    /// </summary>
    /// <param name="item">the item to check for filtering</param>
    /// <returns></returns>
    public delegate bool SaveableItem(IPersistentItem item);

}
