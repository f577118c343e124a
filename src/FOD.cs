/*
 * Computes, for a plunge shaving setup with crossed shaver and gear axes, how long each shaver
 * flank's contact line is at each shaver rotation angle, and turns those lengths into relative
 * force curves for a chart. WGJT rereads the geometry, picks step counts from the accuracy
 * setting, then fills the left and right contact-length tables through CalculateContactLengths.
 * Every root search goes through MeshingFunction, solved either for roll angle at a fixed rotation
 * or for rotation at a fixed roll. GetContactPoints, the two summing methods and GetRelativeForces
 * read the tables and step fields that WGJT sets, so WGJT has to run before any of them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.UnitsAndMeasurements;
using CALLEMEX.UtilityGUI.Charts;

namespace CALLEMEX
{
    /// <summary>
    /// Plunge shaving dynamics for one shaver and gear pair. The flank tables and step settings are
    /// instance state that is rebuilt by WGJT.
    /// </summary>
    [Description("Plunge Shaver Dynamics")]
    
    public sealed class FOD:OOD
    {
        private readonly KGM shaver;
        private readonly GBD gear;

        private double centreDistance;
        private MathUtility.DoubleRange rollAngleRange;
        private double maxRollAngle;
        private double minRollAngle;
        private double minZ;
        private double maxZ;
        /// <summary>
        /// Multiplies the z step in CalculateContactLine; at 1 the step is exactly 1/stepsPerUnit.
        /// </summary>
        private readonly double stepScale=1;
        private MathUtility.DoubleRange faceWidthRange;
        private double leftStartAngle;
        private double leftEndAngle;
        private List<UZP> leftContactLengths;
        private double rightStartAngle;
        private double rightEndAngle;
        private List<UZP> rightContactLengths;

        /// <summary>
        /// gridCount, startSteps, middleSteps, endSteps and stepsPerUnit are set only in WGJT and
        /// stay zero until it runs.
        /// </summary>
        private double gridCount;
        private double startSteps;
        private double middleSteps;
        private double endSteps;
        /// <summary>
        /// Sine and cosine of the crossing angle are stored once per refresh because
        /// MeshingFunction needs them on every solver evaluation.
        /// </summary>
        private double sinCrossingAngle;
        private double cosCrossingAngle;
        private double baseRadius;
        /// <summary>
        /// z/leadParameter gives the helix twist in radians over an axial distance z; the sign
        /// follows shaver.EBO.
        /// </summary>
        private double leadParameter;

        private double toothAngleOffset;
        /// <summary>
        /// Gear-to-shaver ratio of RBO values, used as a weight in the MeshingFunction vector.
        /// </summary>
        private double toothRatio;
        private double stepsPerUnit;
        /// <summary>
        /// Used both as the solver tolerances and as the slack when testing roll angles and z
        /// against their ranges.
        /// </summary>
        private readonly double tolerance=0.000000001;


        /// <summary>
        /// Stores only the shaver and gear; geometry, step counts and flank tables stay at defaults
        /// until WGJT is called.
        /// </summary>
        public FOD(CSD P,GBD TT,double GT,double DT,bool UT,string MT)
            :base(P,TT,GT,DT,UT,MT)
        {
            shaver=P;
            gear=TT;
        }
        
        /// <summary>
        /// Reads the geometry once but leaves the step counts at zero, so WGJT is still needed
        /// before any contact or force calculation.
        /// </summary>
        public FOD(CSD P,GBD TT,double GT,double DT)
            :base(P,TT,GT,DT)
        {
            shaver=P;
            gear=TT;
            
            centreDistance=FUJT.HDUT.TGUG();
            var crossingAngle=FUJT.DWET.TGUG();
            sinCrossingAngle=Math.Sin(crossingAngle);
            cosCrossingAngle=Math.Cos(crossingAngle);

            baseRadius=shaver.GT();
            // For example, XT() of 100 gives leadParameter of about 15.92, so z = 10 twists the
            // flank by about 0.628 rad.
            leadParameter=shaver.XT()/Math.PI/2;
            if(shaver.EBO)
            {
                leadParameter=-leadParameter;
            }
            
            rollAngleRange=XUJT;
            maxRollAngle=XUJT.Max;
            minRollAngle=XUJT.Min;
            
            // The face is centred on z = 0: a JRV of 20 gives z from -10 to 10.
            minZ=-shaver.JRV/2;
            maxZ=shaver.JRV/2;

            toothAngleOffset=Math.PI/shaver.RBO-shaver.NT(shaver.XNV);
            faceWidthRange=new MathUtility.DoubleRange(minZ,maxZ);
            
            toothRatio=gear.RBO/shaver.RBO;
        }
        
        /// <summary>
        /// Left flank pass: overwrites leftStartAngle, leftEndAngle and leftContactLengths, which
        /// SumContactLengths and SumWrappedContactLengths read later.
        /// </summary>
        public List<UZP> VGJT()
        {
            CalculateContactLengths(false, out leftStartAngle, out leftEndAngle,out leftContactLengths);
            return leftContactLengths;
        }
        /// <summary>
        /// Right flank pass, the mirror of VGJT: fills the right-hand start, end and table fields.
        /// </summary>
        public List<UZP> LGJT()
        {

            CalculateContactLengths(true, out rightStartAngle, out rightEndAngle, out rightContactLengths);
            return rightContactLengths;
        }



        
        /// <summary>
        /// Rebuilds all state, then both flank tables. Any accuracy setting other than High or
        /// Medium throws ArgumentException before either table is touched.
        /// </summary>
        public void WGJT()
        {
            
            // Geometry is reread on every call, so values that changed after construction take
            // effect.
            centreDistance=FUJT.HDUT.TGUG();
            var crossingAngle=FUJT.DWET.TGUG();
            sinCrossingAngle=Math.Sin(crossingAngle);
            cosCrossingAngle=Math.Cos(crossingAngle);

            rollAngleRange=XUJT;
            maxRollAngle=XUJT.Max;
            minRollAngle=XUJT.Min;

            minZ=-shaver.JRV/2;
            maxZ=shaver.JRV/2;
            faceWidthRange=new MathUtility.DoubleRange(minZ,maxZ);
            
            baseRadius=shaver.GT();
            leadParameter=shaver.XT()/Math.PI/2;
            if(shaver.EBO)
            {
                leadParameter=-leadParameter;
            }
            toothAngleOffset=Math.PI/shaver.RBO-shaver.NT(shaver.XNV);
            toothRatio=gear.RBO/shaver.RBO;
            
            if(VND.LYY.WTJT==VND.PlungeShavingDynamicAccuracy.HighAccuracy)
            {
                // High accuracy uses 100 z planes per end sweep, 200 rotation steps across the
                // middle, 300 roll-angle grid values per plane and a z step of 0.001 along each
                // contact line.
                gridCount=300;
                startSteps=100;
                middleSteps=200;
                endSteps=100;
                stepsPerUnit=1000;
            }
            else if(VND.LYY.WTJT==VND.PlungeShavingDynamicAccuracy.MediumAccuracy)
            {
                gridCount=100;
                startSteps=4;
                middleSteps=2;
                endSteps=4;
                stepsPerUnit=500;
            }
            else
            {
                throw new ArgumentException("Invalid Plunge Shaving Setting");
            }

            // The tables have to come after the step fields above, because CalculateContactLengths
            // divides by them.
            VGJT();
            LGJT();
        }
        
        /// <summary>
        /// Builds one flank's table of (rotation angle, contact line length) in three sweeps. The
        /// start sweep steps z across the face at the angle where contact enters at maxRollAngle.
        /// The optional middle sweep steps rotation between the two inner corners with a full-face
        /// line. The end sweep steps z at the angle where contact leaves at minRollAngle. Entries
        /// are appended in sweep order, and InterpolateContactLength reads the list as ordered by
        /// rotation from first to last.
        /// </summary>
        private void CalculateContactLengths(bool rightFlank,out double startAngle,out double endAngle,out List<UZP> contactLengths)
        {
            var corners=GetCornerPoints(rightFlank);
            
            startAngle=corners[0].RotationAngle;
            var secondAngle=corners[1].RotationAngle;
            var thirdAngle=corners[2].RotationAngle;
            endAngle=corners[3].RotationAngle;
            
            var startZ=corners[0].ZPosition;
            var endZ=corners[3].ZPosition;

            var hasMiddleSection=false;
            // True when the second corner lies strictly between the first and third, e.g. 0.1,
            // 0.3, 0.5 gives (-0.2)*(-0.2) = 0.04 > 0.
            if((startAngle-secondAngle)*(secondAngle-thirdAngle)>0)
            {
                hasMiddleSection=true;
            }
                
            // startZ and endZ are opposite face edges, so |endZ - startZ| equals JRV and stepCount
            // comes out as startSteps: JRV 20 with 4 steps gives zStep ±5 and five planes.
            var zStep=(endZ-startZ)/startSteps;
            var stepCount=(int)Math.Abs((shaver.JRV)/zStep);
            var allPoints=new List<QZP>();
            contactLengths=new List<UZP>();
            for(int i=0;i<=stepCount;i++)
            {
                var z=startZ+i*zStep;
                var rotationAngle=FindRotationAngle(z,maxRollAngle,rightFlank,-1);
                double length;
                var points=new List<QZP>();
                // The line is traced from z back toward startZ, the face edge where this sweep
                // began.
                CalculateContactLine(rightFlank, startZ,z,rotationAngle,out points,out length);
                contactLengths.Add(new UZP(rotationAngle,length));
                allPoints.AddRange(points);
            }
            if(hasMiddleSection)
            {
                var angleStep=(thirdAngle-secondAngle)/middleSteps;
                // The bound works out to middleSteps, so middleSteps + 1 rotation angles are
                // visited, both inner corners included.
                for(int i=0;i<=(int)((thirdAngle-secondAngle)/angleStep);i++)
                {
                    var rotationAngle=secondAngle+i*angleStep;
                    double length;
                    var points=new List<QZP>();
                    // In the middle section the line is traced over the whole face, from endZ
                    // toward startZ.
                    CalculateContactLine(rightFlank, startZ,endZ,rotationAngle,out points,out length);
                    contactLengths.Add(new UZP(rotationAngle,length));
                    allPoints.AddRange(points);
                }
            }
            
            double lastZ=allPoints.WT().IOA;
            
            double firstZ;
            double endZStep;
            // With a middle section the end sweep covers the whole face from startZ. Without one,
            // it starts from lastZ, read from the points traced so far.
            if(hasMiddleSection)
            {
                firstZ=startZ;
                endZStep=(endZ-firstZ)/endSteps;
            }
            else
            {
                firstZ=lastZ;
                endZStep=(endZ-firstZ)/endSteps;
            }
            // The loop count comes from endSteps, and points are spaced by endZStep, so the sweep
            // runs from firstZ to endZ.
            for(int i=0;i<=(int)endSteps;i++)
            {
                var z=firstZ+i*endZStep;
                var rotationAngle=FindRotationAngle(z,minRollAngle,rightFlank,1);
                
                double length;
                var points=new List<QZP>();
                // The end sweep traces each line from z toward endZ, the face edge the contact
                // leaves from.
                CalculateContactLine(rightFlank,endZ,z,rotationAngle,out points,out length);
                contactLengths.Add(new UZP(rotationAngle,length));
                allPoints.AddRange(points);
            }

        }
        
        /// <summary>
        /// Orders the four EDJT angles (bottom start, bottom end, top start, top end) into sweep
        /// order. The pair further apart in angle becomes the outer corners and carries face-edge z
        /// values. For example, angles 0.0, 0.4, 0.1, 0.5 give |0.0-0.5| &gt; |0.4-0.1|, so the
        /// order is 0.0 at minZ, 0.1, 0.4, 0.5 at maxZ.
        /// </summary>
        private List<CornerPoint> GetCornerPoints(bool rightFlank)
        {
            var angles=rightFlank?RightFlankCornerAngles:LeftFlankCornerAngles;
            
            var corners=new List<CornerPoint>();

            if(Math.Abs(angles[0]-angles[3])>Math.Abs(angles[1]-angles[2]))
            {
                
                corners.AddRange(new List<CornerPoint>(){new CornerPoint(){RotationAngle=angles[0],ZPosition=minZ},new CornerPoint(){RotationAngle=angles[2]},new CornerPoint(){RotationAngle=angles[1]},new CornerPoint(){RotationAngle=angles[3],ZPosition=maxZ}});
            }
            else
            {
                corners.AddRange(new List<CornerPoint>(){new CornerPoint(){RotationAngle=angles[2],ZPosition=maxZ},new CornerPoint(){RotationAngle=angles[0]},new CornerPoint(){RotationAngle=angles[3]},new CornerPoint(){RotationAngle=angles[1],ZPosition=minZ}});
            }
            return corners;
        }
        
        /// <summary>
        /// Rotation angle plus face z for one corner. Only the first and last corners get a
        /// ZPosition; the inner two keep 0.
        /// </summary>
        private sealed class CornerPoint
        {
            public double RotationAngle { get;set; }
            public double ZPosition { get;set; }

            public override string ToString()
            {
                return string.Format("RotationAngle: {0}; ZPosition: {1}",this.RotationAngle,this.ZPosition);
            }
        }

        /// <summary>
        /// Reads a contact length at a rotation angle from a table ordered by angle in either
        /// direction. It returns 0 when the angle is outside the span from the first to the last
        /// entry, which gives 0 for teeth that are not in contact. Inside the span it takes the
        /// first entry at or past the angle and applies ED between that entry and the one before
        /// it.
        /// </summary>
        private double InterpolateContactLength(List<UZP> contactLengths, double rotationAngle)
        {
            double length=0;
            var angleRange=new MathUtility.DoubleRange(new[]{contactLengths[0].QOA,contactLengths.Last().QOA});
            if(!angleRange.ContainsApproximately(rotationAngle,1e-08))
            {
                return length;
            }
            
            // Ascending table: with entries at 0.1, 0.2 and 0.3, an angle of 0.25 stops at 0.3 and
            // uses the pair 0.2 and 0.3. An angle equal to the first entry returns that entry's
            // length directly.
            if(contactLengths[0].QOA<contactLengths.Last().QOA)
            {
                foreach(var point in contactLengths)
                {
                    
                    if(rotationAngle<=point.QOA)
                    {
                        var index=contactLengths.IndexOf(point);
                        if(index==0)
                        {
                            length=point.ROA;
                            break;
                        }
                        length=contactLengths[index-1].ED(contactLengths[index], rotationAngle);
                        break;
                    }
                    
                }
            }
            else
            {
                // Descending table: the same search, with the comparison flipped.
                foreach(var point in contactLengths)
                {
                    
                    if(rotationAngle>=point.QOA)
                    {
                        var index=contactLengths.IndexOf(point);
                        if(index==0)
                        {
                            length=point.ROA;
                            break;
                        }
                        length=contactLengths[index-1].ED(contactLengths[index], rotationAngle);
                        break;
                    }
                    
                }
            }
            
            return length;
        }





        /// <summary>
        /// For one z plane, solves the rotation angle for each of gridCount roll angles inside the
        /// entering and leaving bounds, and drops roll angles that give NaN. Each UZP here holds
        /// QOA as the roll angle and ROA as the rotation angle, unlike the contact-length tables.
        /// </summary>
        private List<UZP> GetContactPoints(bool rightFlank, double z)
        {
            var startAngle=FindRotationAngle(z,maxRollAngle,rightFlank,-1);
            var endAngle=FindRotationAngle(z,minRollAngle,rightFlank,1);
            var angleRange=new MathUtility.DoubleRange(startAngle,endAngle);
            var contactPoints=new List<UZP>();
            
            var rollAngles=rollAngleRange.GriddedValues((int)gridCount,false).ToList();
            
            OHV.GT.ET(rollAngles,(rollAngle)=>
                           {
                                var rotationAngle=SolveRotationAngle(z,rollAngle,rightFlank,angleRange); 
                                if(!double.IsNaN(rotationAngle))
                                {
                                    // The shared list is changed only inside this lock, because
                                    // the callback passed to OHV.GT.ET may add from more than one
                                    // call at once.
                                    lock(contactPoints)
                                    {
                                        contactPoints.Add(new UZP(rollAngle,rotationAngle));
                                    }
                                }
                            },true);
            // Sorted by roll angle because the order in which callbacks finish is not fixed.
            var sortedPoints=contactPoints.OrderBy(point=>point.QOA).ToList();
            return sortedPoints;
        }
        
        /// <summary>
        /// Walks z from startZ toward endZ in steps of 1/stepsPerUnit. At each z it solves the roll
        /// angle that meshes at the fixed rotation angle, and adds the flank point and JZP.NG to
        /// the previous point. For example, stepsPerUnit 1000 over a 20-wide face gives 20001
        /// steps. The loop runs up to two steps further so that a final partial step can be snapped
        /// onto endZ.
        /// </summary>
        private void CalculateContactLine(bool rightFlank, double endZ, double startZ, double rotationAngle, out List<QZP> points, out double length)
        {
            var zStep=1/stepsPerUnit*Math.Sign(endZ-startZ);
            zStep*=stepScale;
            var stepCount=(int)Math.Abs((endZ-startZ)/zStep)+1;
            var previousPoint=default(QZP);
            length=0;
            points=new List<QZP>();
            var pointCount=0;
            for(int i=0;i<=stepCount+1;i++)
            {
                var z=startZ+i*zStep;
                // A z just past the face edge, within one step, is snapped onto endZ. Anything
                // further out ends the line; a line that starts on a face edge starts there.
                if(!faceWidthRange.ContainsApproximately(z,tolerance))
                {
                    if(!(Math.Abs(z-endZ)<Math.Abs(zStep)))
                    {
                        break;
                    }
                    z=endZ;
                }
                var rollAngle=SolveRollAngle(z,rotationAngle,rightFlank);
                // The line ends at the first z where no roll angle solves the mesh inside the roll
                // range; a line that starts at an end of the profile starts there.
                if(!rollAngleRange.ContainsApproximately(rollAngle,tolerance)||double.IsNaN(rollAngle))
                {
                    break;
                }
                var point=FlankPoint(z,rollAngle,rightFlank);
                points.Add(point);
                // The first point is paired with itself, so the running length starts from that
                // point.
                if(pointCount==0)
                {
                    previousPoint=point;
                }
                length+=JZP.NG(ref previousPoint,ref point);
                previousPoint=point;
                pointCount++;
            }
        }

        /// <summary>
        /// Hands MeshingFunction, as a function of roll angle alone, to an IRN over the full roll
        /// range. Callers treat a NaN result as no meshing roll angle.
        /// </summary>
        private double SolveRollAngle(double z, double rotationAngle, bool rightFlank)
        {
            var solver=new IRN((x, args)=>this.MeshingFunction(z, x, rotationAngle, rightFlank), rollAngleRange, tolerance,tolerance);
            var result=solver.FU();
            return result;
        }
        /// <summary>
        /// Same as SolveRollAngle but free in rotation angle, limited to searchRange so that the
        /// result belongs to the intended tooth.
        /// </summary>
        private double SolveRotationAngle(double z, double rollAngle, bool rightFlank, MathUtility.DoubleRange searchRange)
        {
            var solver=new IRN((x, args)=>this.MeshingFunction(z, rollAngle, x, rightFlank), searchRange, tolerance,tolerance);
            var result=solver.FU();
            return result;
        }
        /// <summary>
        /// Finds the rotation angle that meshes at a given z and roll angle by trying search ranges
        /// one tooth pitch wider each time and keeping the first non-NaN result. It returns NaN if
        /// every range fails, and 0 if the loop never runs. For example, RBO 60 gives a 6° pitch
        /// and tries teeth 2 to 29; RBO 8 gives 45°, which is over 40°, so it starts at tooth 1 and
        /// tries teeth 1 to 3.
        /// </summary>
        private double FindRotationAngle(double z, double rollAngle,bool rightFlank,int direction)
        {
            double rotationAngle=0;
            var pitchAngle=(((Math.PI*2)/shaver.RBO));
            var helixOffset=z/leadParameter;
            // The right flank reverses direction, so the same direction argument searches the
            // mirrored side.
            var sign=rightFlank?-direction:direction;
            var firstTooth=2;
            if(pitchAngle.ToDegrees()>40)
            {
                firstTooth=1;
            }
            for(int tooth=firstTooth;tooth<(int)shaver.RBO/2;tooth++)
            {
                // The range runs from the helix-shifted tooth position to one pitch on the
                // opposite side of zero.
                var searchRange=new MathUtility.DoubleRange(-helixOffset+sign*pitchAngle*tooth,-sign*pitchAngle);
                var solver=new IRN((x, args)=>this.MeshingFunction(z, rollAngle, x, rightFlank), searchRange, tolerance,tolerance);
                rotationAngle=solver.FU();
                if(!double.IsNaN(rotationAngle))
                {
                    return rotationAngle;
                }
            }
            return rotationAngle;
        }
        

        /// <summary>
        /// The meshing condition whose zero the solvers look for. It rotates the flank point and a
        /// tangent-like vector (scaled by baseRadius times rollAngle) through the rotation angle.
        /// It then builds a vector from the rotated point, the crossing angle, centreDistance and
        /// toothRatio, divides it by XBP.YT of its components, and returns the dot product. The
        /// result is zero where the tangent is perpendicular to that vector.
        /// </summary>
        private double MeshingFunction(double z,double rollAngle,double rotationAngle,bool rightFlank)
        {
            var flankSign=rightFlank?-1.0d:1.0d;
            double involuteAngle,pointX0,pointY0;
            FlankPoint(z, rollAngle, rightFlank, out involuteAngle,out pointX0,out pointY0);
            
            double cosRotation=Math.Cos(rotationAngle);
            double sinRotation=Math.Sin(rotationAngle);
            
            // The first two rows mix x and y by rotationAngle and the third passes z through
            // unchanged, so the rotation does not move the axial position.
            OOP rotation=new OOP(cosRotation,-sinRotation,0d,0d,sinRotation,cosRotation,0d,0d,0d,0d,1d,0d);
            QZP flankPoint=new QZP(pointX0,pointY0,z);
            double tangentX0=flankSign*baseRadius*rollAngle*Math.Sin(involuteAngle);
            double tangentY0=-baseRadius*rollAngle*Math.Cos(involuteAngle);
            // Axial part of the tangent vector, proportional to rollAngle through the lead, so it
            // is zero at roll angle 0.
            double tangentZ0=baseRadius*rollAngle*baseRadius/leadParameter;
            
            QZP tangent=new QZP(tangentX0,tangentY0,tangentZ0);
            
            QZP rotatedPoint=QZP.SOIT(rotation,flankPoint);
            QZP rotatedTangent=QZP.SOIT(rotation,tangent);
            
            var pointX=rotatedPoint[0];
            var pointY=rotatedPoint[1];
            var pointZ=rotatedPoint[2];
            
            var tangentX=rotatedTangent[0];
            var tangentY=rotatedTangent[1];
            var tangentZ=rotatedTangent[2];

            double normalX=(pointZ*sinCrossingAngle)-(pointY*cosCrossingAngle)-(toothRatio*pointY);
            double normalY=(toothRatio*pointX)+((pointX-centreDistance)*cosCrossingAngle);
            double normalZ=-((pointX-centreDistance)*sinCrossingAngle);

            var normalLength=XBP.YT(normalX,normalY,normalZ);
            
            normalX/=normalLength;
            normalY/=normalLength;
            normalZ/=normalLength;

            
            var projection=tangentX*normalX+tangentY*normalY+tangentZ*normalZ;

            return projection;
        }
        
        
        /// <summary>
        /// Involute point in the transverse plane, twisted by the helix through z/leadParameter and
        /// mirrored in y for the right flank. Its radius is baseRadius times sqrt(1 + rollAngle²):
        /// roll 0 lies on the base circle, and roll 0.5 gives about 1.118 times baseRadius.
        /// </summary>
        private void FlankPoint(double z,double rollAngle, bool rightFlank, out double angle, out double x, out double y)
        {
            double flankSign=rightFlank?-1.0d:1.0d;
            
            angle=toothAngleOffset+rollAngle+flankSign*z/leadParameter;
            var cosAngle=Math.Cos(angle);
            var sinAngle=Math.Sin(angle);
            x=baseRadius*cosAngle+baseRadius*rollAngle*sinAngle;
            y=flankSign*(baseRadius*sinAngle-baseRadius*rollAngle*cosAngle);
        }
        private QZP FlankPoint(double z,double rollAngle,bool rightFlank)
        {
            double angle,x,y;
            FlankPoint(z,rollAngle,rightFlank,out angle,out x,out y);
            return new QZP(x,y,z);
        }


        /// <summary>
        /// Right flank corner angles, taken through Cache.LT under a fixed key from
        /// CalculateRightFlankCornerAngles.
        /// </summary>
        private List<double> RightFlankCornerAngles
        {
            get
            {
                
                return Cache.LT<List<double>>("rightFlankFourCornerPointRotationAngle",CalculateRightFlankCornerAngles);
            }
        }
        
        
        private List<double> LeftFlankCornerAngles
        {
            get
            {
                return Cache.LT<List<double>>("leftFlankFourCornerPointRotationAngle",CalculateLeftFlankCornerAngles);
            }
        }
        
        private List<double> CalculateRightFlankCornerAngles()
        {
            return EDJT(true);
        }


        private List<double> CalculateLeftFlankCornerAngles()
        {
            return EDJT(false);
        }
        
        
        /// <summary>
        /// Range spanned by the four right flank corner angles, whatever their order. BDJT divides
        /// its spread by the pitch.
        /// </summary>
        private MathUtility.DoubleRange RightFlankAngleRange
        {
            get
            {
                return new MathUtility.DoubleRange(RightFlankCornerAngles.Min(),RightFlankCornerAngles.Max());
            }
        }

        /// <summary>
        /// Returns the four corner rotation angles in a fixed order: face bottom entering, bottom
        /// leaving, top entering, top leaving. GetCornerPoints depends on this order. Entering uses
        /// maxRollAngle with direction -1; leaving uses minRollAngle with direction 1.
        /// </summary>
        public List<double> EDJT(bool P)
        {
            var angles=new List<double>();
            var bottomStart=FindRotationAngle(minZ,maxRollAngle,P,-1);
            var bottomEnd=FindRotationAngle(minZ,minRollAngle,P,1);
            
                                
            var topStart=FindRotationAngle(maxZ,maxRollAngle,P,-1);
            var topEnd=FindRotationAngle(maxZ,minRollAngle,P,1);
            angles.Add(bottomStart);
            angles.Add(bottomEnd);
            angles.Add(topStart);
            angles.Add(topEnd);
            return angles;
        }



        
        /// <summary>
        /// For each (roll angle, rotation angle) point from GetContactPoints, sums the flank's
        /// contact lengths over every tooth in contact. It uses the start angle, end angle and
        /// table stored by the last VGJT or LGJT run for the chosen flank.
        /// </summary>
        private List<UZP> SumContactLengths(List<UZP> contactPoints,bool rightFlank)
        {
            double startAngle=rightFlank?rightStartAngle:leftStartAngle;
            double endAngle=rightFlank?rightEndAngle:leftEndAngle;
            List<UZP> contactLengths=rightFlank?rightContactLengths:leftContactLengths;
            
            List<UZP> totals=new List<UZP>();
            foreach(var contactPoint in contactPoints)
            {
                var total=GetTotalContactLength(startAngle,endAngle,contactLengths,contactPoint);
                totals.Add(total);
            }
            return totals;
        }
        

        

        /// <summary>
        /// Adds the interpolated lengths of this tooth and of its neighbours whole pitches away,
        /// toward the start angle and toward the end angle. For example, with pitch 0.1, start
        /// 0.35, rotation 0.1 and end -0.05, the counts truncate to 2 and -1, so the lengths at
        /// 0.1, 0.2, 0.3 and 0.0 are added. Angles outside the table add 0. The result keeps the
        /// input QOA.
        /// </summary>
        private UZP GetTotalContactLength(double startAngle, double endAngle,List<UZP> contactLengths, UZP contactPoint)
        {
            var pitchAngle=(((Math.PI*2)/shaver.RBO));
            double totalLength=0;
            var rotationAngle=contactPoint.ROA;
            
            var teethToStart=(int)((startAngle-rotationAngle)/pitchAngle);
            var teethToEnd=(int)((endAngle-rotationAngle)/pitchAngle);

            if(teethToStart==0)
            {
                totalLength=InterpolateContactLength(contactLengths,rotationAngle);
            }
            else
            {
                // The loop starts at tooth 0, so this tooth's own length is included here. The end
                // loop below starts at 1 so that it is not counted twice.
                for(int tooth=0;tooth<=Math.Abs(teethToStart);tooth++)
                {
                    var offset=Math.Sign(teethToStart)*tooth;
                    var angle=rotationAngle+offset*pitchAngle;
                    totalLength+=InterpolateContactLength(contactLengths,angle);
                }
            }
            
            if(teethToEnd!=0)
            {
                for(int tooth=1;tooth<=Math.Abs(teethToEnd);tooth++)
                {
                    var offset=Math.Sign(teethToEnd)*tooth;
                    var angle=rotationAngle+offset*pitchAngle;
                    totalLength+=InterpolateContactLength(contactLengths,angle);
                }
            }
            
            var result=new UZP(contactPoint.QOA,totalLength);
            return result;
        }



        

        
        /// <summary>
        /// Relative force per roll angle on one z plane: twice the difference of the reciprocal
        /// left and right total lengths, times the face width. For example, totals of 4 and 5 with
        /// JRV 20 give 2*(0.25-0.2)*20 = 2.0. The sign is negated for the right flank and the value
        /// is multiplied by scaleFactor when applyScale is set. Both lists are walked by shared
        /// index.
        /// </summary>
        private List<UZP> GetRelativeForces(double z, bool applyScale, bool alternateFormula, bool rightFlank, double scaleFactor=1)
        {
            var forces=new List<UZP>();
            var leftLengths=ADJT(z,rightFlank);
            var rightLengths=XDJT(z,rightFlank);
            var sign=rightFlank?-1:1;
            var faceWidth=shaver.JRV;
            for(int i=0;i<leftLengths.Count;i++)
            {
                double force;
                
                if(alternateFormula)
                {
                    force=2*(1/leftLengths[i].ROA-1/rightLengths[i].ROA)*faceWidth;
                }
                else
                {
                    force=2*(1/leftLengths[i].ROA-1/rightLengths[i].ROA)*faceWidth;
                }
                
                force=applyScale?force*scaleFactor:force;
                
                forces.Add(new UZP(leftLengths[i].QOA,sign*force));
            }
            
            return forces;
        }
        
        /// <summary>
        /// TT only chooses which flank GetContactPoints solves; the summing always uses the right
        /// flank table.
        /// </summary>
        public List<UZP> XDJT(double P, bool TT)
        {
            return SumWrappedContactLengths(GetContactPoints(TT,P),true);
        }
        /// <summary>
        /// Left counterpart of XDJT: the contact points follow TT, and the sum uses the left flank
        /// table.
        /// </summary>
        public List<UZP> ADJT(double P, bool TT)
        {
            return SumContactLengths(GetContactPoints(TT,P),false);
        }
        
        /// <summary>
        /// Like SumContactLengths, but a rotation angle outside the start-to-end span is first
        /// shifted by XBP.TG of the two pitch counts before summing. An angle exactly equal to the
        /// start or end angle matches neither branch and gets a default UZP.
        /// </summary>
        private List<UZP> SumWrappedContactLengths(List<UZP> contactPoints, bool rightFlank)
        {
            List<UZP> totals=new List<UZP>();

            var pitchAngle=(((Math.PI*2)/shaver.RBO));

            var startAngle=rightFlank?rightStartAngle:leftStartAngle;
            var endAngle=rightFlank?rightEndAngle:leftEndAngle;
            List<UZP> contactLengths=rightFlank?rightContactLengths:leftContactLengths;

            foreach(var contactPoint in contactPoints)
            {
                var rotationAngle=contactPoint.ROA;
                UZP total=new UZP();
                if((startAngle-rotationAngle)*(rotationAngle-endAngle)>0)
                {
                    total=GetTotalContactLength(startAngle,endAngle,contactLengths,contactPoint);
                }
                else if((startAngle-rotationAngle)*(rotationAngle-endAngle)<0)
                {
                    double teethToStart=(int)((startAngle-rotationAngle)/pitchAngle);
                    double teethToEnd=(int)((rotationAngle-endAngle)/pitchAngle);
                    double shift=XBP.TG(teethToStart,teethToEnd);
                    var shiftedAngle=rotationAngle+shift*pitchAngle;
                    
                    total=GetTotalContactLength(startAngle,endAngle,contactLengths,new UZP(contactPoint.QOA,shiftedAngle));
                }
                totals.Add(total);
            }
            
            return totals;
        }
        
        private List<UZP> GetRelativeForcesOnPlane(bool rightFlank, bool applyScale, double z, bool alternateFormula, double scaleFactor=1)
        {
            return GetRelativeForces(z,applyScale,alternateFormula,rightFlank,scaleFactor);
        }
        
        /// <summary>
        /// Relative forces on the centre plane, z = 0.
        /// </summary>
        public List<UZP> NDJT(bool P, bool TT, bool GT, double DT=1)
        {
            return GetRelativeForces(0,TT,GT,P,DT);
        }
        /// <summary>
        /// z = 3/8 of the face width lies JRV/8 below the top edge, the 12.5% plane named in the
        /// chart series.
        /// </summary>
        public List<UZP> ODJT(bool P, bool TT, bool GT, double DT=1)
        {
            
            var z=shaver.JRV*3/8;
            return GetRelativeForces(z,TT,GT,P,DT);
        }
        public List<UZP> VDJT(bool P, bool TT, bool GT, double DT=1)
        {
            var z=-shaver.JRV*3/8;
            return GetRelativeForces(z,TT,GT,P,DT);
        }
        
        
        
        /// <summary>
        /// Maps each ROA to ROA*0.015 + 5, e.g. 200 becomes 8.
        /// </summary>
        private List<UZP> ScaleFirstForceCurve(bool rightFlank)
        {
            var curve=IUJT(rightFlank,false);
            var scaled=curve.Select(point=>new UZP(point.QOA,point.ROA*0.001*15+5)).ToList();
            return scaled;
        }
        /// <summary>
        /// Maps each ROA to -500*ROA + 10, e.g. 0.01 becomes 5.
        /// </summary>
        private List<UZP> ScaleSecondForceCurve(bool rightFlank)
        {
            var curve=AUJT(rightFlank,false);
            var scaled=curve.Select(point=>new UZP(point.QOA,-1000*point.ROA/2+10)).ToList();
            return scaled;
        }




        /// <summary>
        /// Builds the relative force chart inside the delegate passed to Cache.LT under the key
        /// RedressingChart, running WGJT first. P goes into the title and TT is the z of the
        /// user-specified plane. The two scaled curves use the flank opposite the selected one. The
        /// scale factor is the sum of the absolute maxima of the two scaled curves, and it is
        /// applied to every plane force series.
        /// </summary>
        public override Chart2dDefinition WIV(string P,double TT)
        {
            bool rightFlank=VND.LYY.YTJT==VND.PlungeShavingDynamicFlank.RightFlank;
            return Cache.LT<Chart2dDefinition>("RedressingChart",()=>
            {
             
                WGJT();
                
                var firstCurve=ScaleFirstForceCurve(!rightFlank);
                var secondCurve=ScaleSecondForceCurve(!rightFlank);
                
                
                
                var firstMax=firstCurve.Select(point=>point.ROA).Max();
                var secondMax=secondCurve.Select(point=>point.ROA).Max();

                var scaleFactor=Math.Abs(firstMax)+Math.Abs(secondMax);

                var centreForces=NDJT(rightFlank,true,false,scaleFactor);

                double peakForce=Math.Abs(centreForces.ET((point)=>point.ROA).ROA);
                Chart2dDefinition chart=new Chart2dDefinition(("Relative Force Calculation ("+Name+") \n "+P));
                // When the peak centre-plane force is below 1, both scaled curves are multiplied
                // by it, e.g. a peak of 0.5 halves them.
                if(peakForce<1)
                {
                    var scaledFirst=firstCurve.Select(point=>new UZP(point.QOA,point.ROA*peakForce));
                    var scaledSecond=secondCurve.Select(point=>new UZP(point.QOA,point.ROA*peakForce));
                    chart.AddSeriesData("Relative Force 1",scaledFirst);
                    chart.AddSeriesData("Relative Force 2",scaledSecond);
                }
                else
                {
                    chart.AddSeriesData("Relative Force 1",firstCurve);
                    chart.AddSeriesData("Relative Force 2",secondCurve);
                }
                
                
                // Custom section plots only the user plane. Otherwise the centre plane is plotted,
                // plus either the two 12.5% planes or the left and right deviation series.
                if(VND.LYY.BTJT==VND.PlungeShavingDynamicsSection.CustomSpecify)
                {
                    var planeForces=GetRelativeForcesOnPlane(rightFlank,true,TT,false,scaleFactor);
                    chart.AddSeriesData("Relative Force On User-Specified Plane",planeForces);
                }
                else
                {
                    chart.AddSeriesData("Relative Force On Center Plane",centreForces);
                    if(VND.LYY.BTJT==VND.PlungeShavingDynamicsSection.ThreeSections)
                    {
                        var topForces=ODJT(rightFlank,true,false,scaleFactor);
                        chart.AddSeriesData("Relative Force 12.5% of face width from top end Plane",topForces);
                        var bottomForces=VDJT(rightFlank,true,false,scaleFactor);
                        chart.AddSeriesData("Relative Force 12.5% of face width from bottom end Plane",bottomForces);
                        

                    }
                    else if(WOL.CT(UVL.PlungeShavingDynamicsSection))
                    {
                        chart.AddSeriesData("Force Left",GetForceDeviations(ADJT(0,rightFlank),scaleFactor));
                        chart.AddSeriesData("Force Right",GetForceDeviations(XDJT(0,rightFlank),scaleFactor));
                    }
                }
                
                
                
                return chart;
            });
        }
        
        
        
        
        
        /// <summary>
        /// Converts total lengths to forces 2*JRV*scaleFactor/length and subtracts their mean. For
        /// example, lengths 4 and 5 with JRV 20 give 10 and 8, mean 9, deviations 1 and -1. An
        /// empty list throws from Average; the returned sequence is evaluated lazily.
        /// </summary>
        private IEnumerable<UZP> GetForceDeviations(List<UZP> contactLengths, double scaleFactor)
        {
            var forces=contactLengths.Select(point=>new UZP(point.QOA,2*shaver.JRV*scaleFactor/point.ROA)).ToList();
            var average=forces.Select(point=>point.ROA).Average();

            var deviations=forces.Select(point=>new UZP(point.QOA,(point.ROA)-average));
            return deviations;
        }
        
        /// <summary>
        /// Two FOD instances are equal when their Name values match.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other=obj as FOD;
            if(other==null)
            {
                return false;
            }
            return this.Name==other.Name;
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        /// <summary>
        /// Recomputes all state through WGJT on every read, then returns how many tooth pitches the
        /// right flank corner angles span. For example, a spread of 0.5 rad with RBO 60 (pitch
        /// about 0.1047) gives about 4.77.
        /// </summary>
        [SFL("Number of Gear Teeth Passed Per Flank",MeasurementType.UnitlessRatio)]
        public double BDJT
        {
            get
            {
                this.WGJT();
                var pitchAngle=2*Math.PI/shaver.RBO;
                var spread=this.RightFlankAngleRange.Spread;
                var teethPassed=spread/pitchAngle;
                return teethPassed;
            }
        }
        
        
    }
}
