/*
 * Event arguments for a property update, carrying no data.
 */
using System;

namespace CALLEMEX
{
    public class PropertyUpdatedEventArgs : EventArgs
    {
    }
}
