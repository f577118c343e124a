/*
 * Only declares members, with no behaviour of its own; items are IYD values, and some members take
 * them by item name.
 */
using System;
using System.Collections.Generic;

namespace CALLEMEX
{
    // A database of cylindrical cutters, whatever their type.
    public interface JRD
    {
        IYD HAV { get; }

        IEnumerable<IYD> XCV { get; }

        string NewItemName { get; }

        Type TAV { get; }

        /// <summary>
        /// Unlike GAV, this takes a QTV database as well as the item's name.
        /// </summary>
        IYD SXV(QTV database, string itemName);

        void GAV(string itemName, IYD item);

        void UAV(IYD item);

        bool MAV(IYD item);
    }
}
