/*
 * Pairs two gears as one mesh with an editable centre distance. Building a mesh registers it with
 * both gears, so each gear's Meshes list grows with every IUM created for it.
 */
namespace CALLEMEX {
        public sealed class IUM
        {
            private readonly PUM _gear;
            private readonly PUM _otherGear;
            private double _centreDistance;
            public IUM(PUM gearA, PUM gearB)
            {
                _gear = gearA;
                _otherGear = gearB;
                
                // Because registration happens here, a mesh cannot exist without both gears
                // holding it; NUM reads and writes its planet circle through these registered
                // meshes.
                _gear.AddMesh(this);
                _otherGear.AddMesh(this);
            }
            public PUM GearA
            {
                get { return _gear; }
            }
            public PUM GearB
            {
                get { return _otherGear; }
            }
            public PUM DT => GearA;
            public PUM UT => GearB;
            public double CentreDistance
            {
                get { return _centreDistance; }
                set
                {
                    _centreDistance = value;
                }
            }
            public PUM OtherGear(PUM gear)
            {
                // Gears are matched by reference. A gear that is neither end raises
                // ArgumentException, and if both ends are the same object, GearB is returned.
                if (gear==GearA)
                {
                    return GearB;
                }
                if (gear==GearB)
                {
                    return GearA;
                }
                throw new System.ArgumentException("Unknown gear");
            }

            
            public override string ToString()
            {
                return string.Format("Gear A ID: {0}; Gear B ID: {1}", GearA.ID, GearB.ID);
            }
            
        }
    
}
