namespace CALLEMEX
{
    using System.Drawing;
    using System.Linq;

    /// <summary>
    /// A 3D drawing made of other drawing objects.
    /// </summary>
    public class VNM : COM
    {
        public VNM()
        {
        }

        // A copy holding copies of P's objects.
        public VNM(VNM P)
        {
            Name = P.Name;
            HSL = P.HSL;
            foreach (COM child in P.Children) FGO(child.HKL());
        }

        public override COM HKL() => new VNM(this);

        // Draws the objects for the layer.
        public virtual void DKL(GOM P, DrawingLayer TT, string GT = "")
        {
            foreach (COM child in Children) child.DKL();
        }

        // Draws the objects in the colour DT.
        public void DKL(GOM P, DrawingLayer TT, Color DT, string GT)
        {
            var colours = Children.Select(child => child.HSL).ToList();
            foreach (COM child in Children) child.HSL = DT;
            DKL(P, TT, GT);
            for (int i = 0; i < colours.Count; i++) Children[i].HSL = colours[i];
        }
    }
}
