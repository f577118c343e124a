using System;
using System.Collections.Generic;
using System.Drawing;

namespace CALLEMEX
{
    // A 3D drawing object: its placement, colour and the objects it is made of.
    public class COM : IDisposable
    {
        public string Name { get; set; }
        public Color HSL { get; set; } = Color.Gray;
        public QLP AZL { get; set; } = new QLP();
        public List<COM> Children { get; } = new List<COM>();

        public void FGO(COM child) => Children.Add(child);

        public virtual COM HKL() => (COM)MemberwiseClone();

        // The geometry that the object is drawn with, placed; null for an object (such as a group)
        // that has none of its own.
        public virtual PGE GKL(MastaAPIUtility.TaskProgress P) => null;

        // Draws the object in the drawing context.
        public virtual void JAL(TOM context)
        {
            foreach (COM child in Children)
                child.JAL(context);
        }

        public virtual void DKL()
        {
            foreach (COM child in Children)
                child.DKL();
        }

        public virtual void Dispose()
        {
            foreach (COM child in Children)
                child.Dispose();
            Children.Clear();
        }
    }
}
