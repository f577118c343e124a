/*
 * Holds the element counts for a gear meshing model and can be linked to a gear mesher (PQU).
 * Stored counts are used until a linked mesher reports existing file data (YZV); after that, the
 * face, profile and fillet counts are read from the mesher's model instead. The body, web and rim
 * counts are Overridable values whose calculated part is refreshed from the mesher on every read.
 * Each setter validates its value, stores it and raises a change notification that is also passed
 * to the mesher. Which properties are reported as invalid or read-only depends on the mesher's
 * current state.
 */
using System;
using System.ComponentModel;

using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;


namespace CALLEMEX
{
    /// <summary>
    /// This is the options container for the element arrangement associated with the gear meshing model. 
    /// </summary>
    [Description("Gear Meshing Element Options")]
    public sealed class EQU : CALLEMEX.Utility.CallemexNotifiableObject, QUL, IEquatable<EQU>
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public EQU()
        {
        }

        /// <summary>
        /// A constructor which allows for suppressing link to gear mesher.
        /// </summary>
        /// <param name="suppressMesherLink">Allows for suppressing link to gear mesher.</param>
        public EQU(bool suppressMesherLink)
        {
            this.suppressMesherLink = suppressMesherLink;
        }

        public EQU(PQU movingGearMesher)
        {
            this.movingGearMesher = movingGearMesher;
        }

        /// <summary>
        /// Copies each count through the other instance's getters, so file-derived or estimated
        /// values become this instance's stored values. The mesher link is not copied, so the new
        /// instance starts unlinked until BAV is called.
        /// </summary>
        public EQU(EQU m, bool suppressMesherLink = false)
            : this(suppressMesherLink)
        {
            this.numFaceElements = m.NKRT;
            this.numNonTransitionProfileElements = m.VKRT;
            this.numTransitionProfileElements = m.LKRT;
            this.numTipElements = m.WKRT;
            this.numBodyElements = m.YKRT;
            this.numSpokeElements = m.SKRT;
            this.numWebElements = m.HCRT;
            this.numRimElementsOverridden = m.DCRT;
        }

        /// <summary>
        /// Attaches or replaces the mesher after construction without raising a change
        /// notification.
        /// </summary>
        public void BAV(PQU movingGearMesher)
        {
            this.movingGearMesher = movingGearMesher;
        }

        [SortedPropertyDisplayName("Face Elements")]
        public int NKRT
        {
            get
            {
                // When file data exists, the stored value is ignored and the count is the model's
                // ZIMT minus one; for example, a ZIMT of 9 gives 8.
                if (fileExists)
                {
                    return ((CRU)movingGearMesher.QTGT).IPRT.ZIMT - 1;
                }
                else if (estimateNumFaceElementsNeeded)
                {
                    numFaceElements = estimateNumFaceElements();
                    estimateNumFaceElementsNeeded = false;
                }
                return numFaceElements;
            }
            set
            {
                // Validation runs before the equality check, so an invalid value throws even if it
                // is already stored. A valid value is stored even while file data exists, but the
                // getter keeps returning the file value until file data is gone.
                if (value < 1)
                {
                    throw new ArgumentException("Number of Face Elements must be at least 1");
                }

                if (numFaceElements != value)
                {
                    numFaceElements = value;

                    // Goes through the override below, so a linked mesher is also told via LTV.
                    onPropertyChanged();
                }
            }
        }

        private int estimateNumFaceElements()
        {
            if (movingGearMesher != null)
            {
                return movingGearMesher.WZV();
            }
            else
            {
                return numFaceElements;
            }
        }

        [SortedPropertyDisplayName("Profile Elements")]
        public int VKRT
        {
            get
            {
                if (fileExists)
                {
                    return ((CRU)movingGearMesher.QTGT).IPRT.BIMT - 1;
                }
                else
                {
                    return numNonTransitionProfileElements;
                }
            }
            set
            {
                if (value < 2)
                {
                    throw new ArgumentException("Number of Profile Elements must be at least 2");
                }

                if (numNonTransitionProfileElements != value)
                {
                    numNonTransitionProfileElements = value;

                    onPropertyChanged();
                }
            }
        }

        [SortedPropertyDisplayName("Fillet Elements")]
        public int LKRT
        {
            get
            {
                if (fileExists)
                {
                    return ((CRU)movingGearMesher.QTGT).IPRT.SIMT;
                }
                else
                {
                    return numTransitionProfileElements;
                }
            }
            set
            {
                if (value < 1)
                {
                    throw new ArgumentException("Number of Fillet Elements must be at least 1");
                }

                if (numTransitionProfileElements != value)
                {
                    numTransitionProfileElements = value;

                    onPropertyChanged();
                }
            }
        }

        [SortedPropertyDisplayName("Tip Elements")]
        public int WKRT
        {
            get
            {
                return numTipElements;
            }
            set
            {
                // Requires an even count of at least 2; for example, 6 is accepted, while 7 and 0
                // throw.
                if (value < 2 || value.IsOdd())
                {
                    throw new ArgumentException("Number of Tip Elements must be an even number and at least 2");
                }

                if (numTipElements != value)
                {
                    numTipElements = value;

                    onPropertyChanged();
                }
            }
        }

        [SortedPropertyDisplayName("Body Elements")]
        public Overridable<int> YKRT
        {
            get
            {
                // Refreshes the calculated value on each read so the estimate follows the mesher's
                // current AART, or 10 when no mesher is linked.
                numBodyElements.SetCalculatedValue(estimateNumBodyElements);

                return numBodyElements;
            }
            set
            {
                // Checks the int conversion of the incoming Overridable, which must be at least 2.
                if ((int)value < 2)
                {
                    throw new ArgumentException("Specified value must greater than 1");
                }

                if (numBodyElements != value)
                {
                    numBodyElements = value;

                    onPropertyChanged();
                }
            }
        }

        private int estimateNumBodyElements
        {
            get
            {
                if (movingGearMesher == null)
                {
                    return 10;
                }
                return movingGearMesher.AART;
            }
        }

        /// <summary>
        /// Changes only suppressMesherLink, which matters solely for whether SKRT is reported as
        /// invalid. It then raises a change that reaches the mesher if one is linked.
        /// </summary>
        public void ZKRT(bool FUA)
        {
            suppressMesherLink = FUA;
            onPropertyChanged();
        }

        [SortedPropertyDisplayName("Radial Elements")]
        [Description("This is the number of body or web elements on a radial line. This number must be greater than 0 and it excludes the number of elements continuing from the tip.")]
        public int SKRT
        {
            get
            {
                return numSpokeElements;
            }
            set
            {
                if (value < 1)
                {
                    throw new ArgumentException("Specified value must greater than 0");
                }

                if (numSpokeElements != value)
                {
                    numSpokeElements = value;

                    onPropertyChanged();
                }
            }
        }

        [SortedPropertyDisplayName("Web Elements")]
        [Description("This is the number of elements on the web in the gear axial direction.")]
        public Overridable<int> HCRT
        {
            get
            {
                numWebElements.SetCalculatedValue(estimateNumWebElements);

                return numWebElements;
            }
            set
            {
                // The upper bound is the face count minus the mesher's transition face elements
                // (ZZV), or the full face count when unlinked. For example, NKRT 8 and ZZV 2 allow
                // at most 6. No lower bound is checked here.
                int numFEToUse = NKRT - numTransitionFaceElements;
                if ((int)value > numFEToUse)
                {
                    throw new ArgumentException("Specified value is cannot be larger than " + numFEToUse +
                        ". To increase this value, first increase number of face elements.");
                }

                if (value != numWebElements)
                {
                    numWebElements = value;

                    onPropertyChanged();
                }
            }
        }

        private int estimateNumWebElements
        {
            get
            {
                if (movingGearMesher == null)
                {
                    return 0;
                }
                return movingGearMesher.SZV();
            }
        }

        private int numTransitionFaceElements
        {
            get
            {
                if (movingGearMesher == null)
                {
                    return 0;
                }
                return movingGearMesher.ZZV();
            }
        }

        [SortedPropertyDisplayName("Rim Elements")]
        [Description("This is the number of elements on the rim edge which are in addition to those continuing from the tip.")] 
        public Overridable<int> DCRT
        {
            get
            {
                // This getter changes state: when the mesher's rim count is zero, which includes
                // having no mesher, any override is cleared before the calculated value is set.
                if (numRimElements == 0)
                    numRimElementsOverridden.Overridden = false;
                numRimElementsOverridden.SetCalculatedValue(numRimElements);
                return numRimElementsOverridden;
            }
            set
            {
                // Requires at least 1, even though the getter can produce a calculated value of 0.
                if ((int)value < 1)
                {
                    throw new ArgumentException("Specified value must be at least 1");
                }
                if (value != numRimElementsOverridden)
                {
                    numRimElementsOverridden = value;

                    onPropertyChanged();
                }
            }
        }

        private int numRimElements
        {
            get
            {
                if (movingGearMesher == null)
                {
                    return 0;
                }
                return movingGearMesher.ZFRT.QT;
            }
        }

        /// <summary>
        /// Every setter notification reaches the linked mesher through LTV, while CTV raises only
        /// the base notification and never calls LTV.
        /// </summary>
        protected override void onPropertyChanged()
        {
            base.onPropertyChanged();
            if (movingGearMesher != null)
            {
                movingGearMesher.LTV();
            }
        }
        public void CTV()
        {
            base.onPropertyChanged();
        }

        public override string Name
        {
            get
            {
                return "Gear Meshing Element Options";
            }
        }

        /// <summary>
        /// Built lazily, so each condition is checked at enumeration time against the mesher's
        /// state at that moment. SKRT is yielded only when no mesher is linked and the link is not
        /// suppressed.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<System.Linq.Expressions.Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (var property in base.invalidReportableProperties)
                    yield return property;
                if (movingGearMesher != null && movingGearMesher.KFRT)
                    yield return () => this.YKRT;
                if (movingGearMesher != null && movingGearMesher.QTGT.NSV == CALLEMEX.Gears.FEModel.FEModelUsage.Tiff2D)
                    yield return () => this.NKRT;
                if (movingGearMesher != null && movingGearMesher.QTGT.NSV != CALLEMEX.Gears.FEModel.FEModelUsage.Full2DCoaxialABAQUS)
                    yield return () => this.YKRT;
                if (movingGearMesher == null || !movingGearMesher.BZV)
                {
                    yield return () => this.HCRT;
                    yield return () => this.DCRT;
                }
                if (movingGearMesher == null && !suppressMesherLink)
                    yield return () => this.SKRT;
            }
        }

        protected override System.Collections.Generic.IEnumerable<System.Linq.Expressions.Expression<GXL>> readOnlyProperties
        {
            get
            {
                foreach (var property in base.readOnlyProperties)
                    yield return property;
                // Counts whose getters read from file data are marked read-only, since stored
                // values would be ignored; the tip count stays editable.
                if (movingGearMesher != null && fileExists)
                {
                    yield return () => this.NKRT;
                    yield return () => this.LKRT;
                    yield return () => this.VKRT;
                }
                if (movingGearMesher != null && movingGearMesher.HSV)
                    yield return () => this.DCRT;
            }
        }

        /// <summary>
        /// False whenever no mesher is linked, so the getters above then fall back to stored
        /// values.
        /// </summary>
        private bool fileExists { get { return movingGearMesher != null && movingGearMesher.YZV; } }

        private PQU movingGearMesher;
        [BJV("FaceElements")]
        private int numFaceElements = 8;
        [BJV("ProfileElements")]
        private int numNonTransitionProfileElements = 4;
        [BJV("FilletElements")]
        private int numTransitionProfileElements = 8;
        [BJV("TipElements")]
        private int numTipElements = 8;
        /// <summary>
        /// The three Overridable fields carry "Estimated" as the text for their calculated value.
        /// </summary>
        [BJV("BodyElements")]
        private Overridable<int> numBodyElements = new Overridable<int> { CalculatedString = "Estimated" };
        /// <summary>
        /// Defaults to false and is cleared again after the one-time face estimate in NKRT.
        /// </summary>
        [UEV]
        private bool estimateNumFaceElementsNeeded;
        [BJV("RadialElements")]
        private int numSpokeElements = 5;
        [BJV("WebElements")]
        private Overridable<int> numWebElements = new Overridable<int> { CalculatedString = "Estimated" };
        [BJV("RimElements")]
        private Overridable<int> numRimElementsOverridden = new Overridable<int> { CalculatedString = "Estimated" };
        private bool suppressMesherLink;

        #region IEquatable<EQU> Members

        /// <summary>
        /// Compares through the getters, so file-derived and estimated values take part. Reading
        /// YKRT, HCRT and DCRT refreshes their calculated values and may clear the rim override.
        /// The mesher link and suppressMesherLink are not compared.
        /// </summary>
        public bool Equals(EQU other)
        {
            if (object.ReferenceEquals(other, null))
            {
                return false;
            }

            if (NKRT != other.NKRT)
            {
                return false;
            }

            if (VKRT != other.VKRT)
            {
                return false;
            }

            if (LKRT != other.LKRT)
            {
                return false;
            }

            if (WKRT != other.WKRT)
            {
                return false;
            }

            if (YKRT != other.YKRT)
            {
                return false;
            }

            if (SKRT != other.SKRT)
            {
                return false;
            }

            if (HCRT != other.HCRT)
            {
                return false;
            }

            if (DCRT != other.DCRT)
            {
                return false;
            }

            return true;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            return obj is EQU && Equals((EQU)obj);
        }

        /// <summary>
        /// Hashes the same eight getters as Equals, so a change in the mesher's state between calls
        /// can change the hash.
        /// </summary>
        public override int GetHashCode()
        {
            return MiscMath.GetHashCode(NKRT.GetHashCode(), VKRT.GetHashCode(), LKRT.GetHashCode(),
                WKRT.GetHashCode(), YKRT.GetHashCode(), SKRT.GetHashCode(), HCRT.GetHashCode(),
                DCRT.GetHashCode());
        }

        /// <summary>
        /// Uses ReferenceEquals rather than == to avoid recursing into this operator; two nulls
        /// compare equal, and one null compares unequal.
        /// </summary>
        public static bool operator ==(EQU lhs, EQU rhs)
        {
            if (object.ReferenceEquals(lhs, rhs))
            {
                return true;
            }

            if (object.ReferenceEquals(lhs, null) || object.ReferenceEquals(rhs, null))
            {
                return false;
            }

            return lhs.Equals(rhs);
        }

        public static bool operator !=(EQU lhs, EQU rhs)
        {
            return !(lhs == rhs);
        }
        #endregion
    }
}
