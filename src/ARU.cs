using System;
using System.Collections.Generic;
using System.Linq;

namespace CALLEMEX
{
    /// <summary>
    /// Lays out the mesh of a cylindrical gear FE model with a web: where the element layers of
    /// the teeth and rim fall along the face width (so that the web's edges are layer
    /// boundaries), and the layers, turn and place of the web's own sweep. The model's face width
    /// runs from 0 to JRV; the web's centre sits at its offset from the middle of the face.
    /// </summary>
    public sealed class ARU
    {
        private readonly WRU model;

        public ARU(WRU P)
        {
            model = P;
        }

        private DZU Gear => model.MFW;

        /// <summary>Start of the web along the face width.</summary>
        public double KT => Gear.JRV / 2 + Gear.ThinnedWebOffset - Gear.UOFT / 2;

        private double WebEnd => KT + Gear.UOFT;

        /// <summary>
        /// Number of face width element layers beside the web (the transition from the rim): one
        /// on each side of the face the web leaves clear.
        /// </summary>
        public int FT() => (KT > 1e-9 * Gear.JRV ? 1 : 0) + (WebEnd < Gear.JRV * (1 - 1e-9) ? 1 : 0);

        /// <summary>The layer boundaries of the web's sweep, from 0 across the web's thickness.</summary>
        public List<double> QT
        {
            get
            {
                int layers = Math.Max(1, model.SZV());
                return Enumerable.Range(0, layers + 1).Select(i => Gear.UOFT * i / layers).ToList();
            }
        }

        /// <summary>
        /// The layer boundaries of the teeth and rim along the face width: the web's layers
        /// where the web is, the other layers shared between the two sides by their lengths (at
        /// least one on a side of any length).
        /// </summary>
        public List<double> JT
        {
            get
            {
                double before = Math.Max(0, KT), after = Math.Max(0, Gear.JRV - WebEnd);
                int sides = Math.Max(FT(), model.UZV - Math.Max(1, model.SZV()));
                int beforeLayers = before > 0 && after > 0
                    ? Math.Max(1, Math.Min(sides - 1, (int)Math.Round(sides * before / (before + after))))
                    : (before > 0 ? sides : 0);
                int afterLayers = after > 0 ? sides - beforeLayers : 0;

                var positions = new List<double>();
                for (int i = 0; i < beforeLayers; i++)
                    positions.Add(before * i / beforeLayers);
                positions.AddRange(QT.Select(position => KT + position));
                for (int i = 1; i <= afterLayers; i++)
                    positions.Add(WebEnd + after * i / afterLayers);
                return positions;
            }
        }

        /// <summary>The turn of the helix across the web's thickness.</summary>
        public double RT => Gear.GHKT * Gear.UOFT / Gear.JRV;

        /// <summary>The turn of the helix at the web's start, by which the web is put in place.</summary>
        public double CT => Gear.GHKT * KT / Gear.JRV;
    }
}
