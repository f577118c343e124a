using System;
using System.Collections.Generic;
using System.Linq;

namespace CALLEMEX
{
    // A shell: the faces that bound a solid.
    public sealed class FGE
    {
        private const int Samples = 8;

        public List<NGE> Surfaces { get; } = new List<NGE>();

        public List<AGE> Planes { get; } = new List<AGE>();

        public QZP Min { get; private set; } = QZP.COA;

        public QZP Max { get; private set; } = QZP.COA;

        public void IT(NGE P) => Surfaces.Add(P);

        public void IT(AGE P) => Planes.Add(P);

        public void IT(FGE P)
        {
            Surfaces.AddRange(P.Surfaces);
            Planes.AddRange(P.Planes);
        }

        public FGE Transformed(CQN P)
        {
            var result = new FGE();
            result.Surfaces.AddRange(Surfaces.Select(face => face.Transformed(P)));
            result.Planes.AddRange(Planes.Select(face => face.Transformed(P)));
            return result;
        }

        // Completes the shell: its bounding box from points sampled on every face.
        public void PT()
        {
            var points = new List<QZP>();
            foreach (NGE face in Surfaces)
                for (int i = 0; i <= Samples; i++)
                    for (int j = 0; j <= Samples; j++) points.Add(face.LQ((double)i / Samples, (double)j / Samples));
            foreach (LGE wire in Planes.SelectMany(face => face.Holes.Concat(new[] { face.Outline })))
                for (int i = 0; i <= Samples; i++) points.Add(wire.LQ((double)i / Samples));
            points = points.Where(point => !JZP.CD(point)).ToList();
            if (points.Count == 0) return;
            Min = new QZP(points.Min(p => p.QOA), points.Min(p => p.ROA), points.Min(p => p.IOA));
            Max = new QZP(points.Max(p => p.QOA), points.Max(p => p.ROA), points.Max(p => p.IOA));
        }
    }
}
