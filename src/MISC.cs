/*
 * KTM pairs an RZM with a flag, and FTM works out four values, ET, JT, QT and RT, from a QYU
 * source and then shifts them. FTM reads its starting values either from a cached RKD result or
 * from the source's own members, and each constructor ends in Distribute. Distribute runs
 * Step.Apply once and may run it a second time with a recomputed scale.
 */
using System;
using CALLEMEX.Gears.GearDesigns.Cylindrical;

namespace CALLEMEX
{
    public sealed class KTM
    {
        private RZM item;
        private bool flag;

        public KTM(RZM item)
        {
            GT = item;
        }

        public RZM GT
        {
            get
            {
                return item;
            }

            set
            {
                item = value;
            }
        }

        public bool DT
        {
            get
            {
                return flag;
            }
            set
            {
                flag = value;
            }
        }
    }

    public sealed class FTM
    {
        public const double P = 0.05;
        double etValue;
        double jtValue;
        double qtValue;
        double rtValue;

        /// <summary>
        /// Reads the cache and the divisor from the source, so callers only choose the flags; the
        /// cache is read only when useCached is true.
        /// </summary>
        public FTM(bool useCached, QYU source, double scale, bool applyToQTAndJT, bool applyToET) : this(useCached, source, scale, applyToQTAndJT, applyToET, useCached ? ((RKU)source.ITGT.UUGT.QTGT) : null, source.QTGT.KTUT)
        {
        }

        /// <summary>
        /// Starts from another FTM's already shifted values. The direction comes from reverse
        /// instead of from a source.
        /// </summary>
        public FTM(FTM other, double scale, bool applyToQTAndJT, bool applyToET, bool reverse, double divisor)
        {
            QT = other.QT;
            JT = other.JT;
            ET = other.ET;
            RT = other.RT;
            Distribute(scale, applyToQTAndJT, applyToET, reverse, divisor);
        }

        public FTM(bool useCached, QYU source, double scale, bool applyToQTAndJT, bool applyToET, RKU cache, double divisor)
        {
            if (useCached && cache.CORT)
            {
                RKD result = (RKD)cache.FORT.LPFT.PCW(source);
                ET = result.SRET;
                JT = result.TKET;
                QT = result.HKET;
                RT = result.JDDT;
            }
            else
            {
                ET = source.ITGT.WBFT(source);
                JT = source.PTGT.WBFT(source);
                QT = source.ITGT.BBFT(source);
                RT = source.JDDT;
            }
            Distribute(scale, applyToQTAndJT, applyToET, source.ITGT.AGY, divisor);
        }

        private void Distribute(double scale, bool applyToQTAndJT, bool applyToET, bool reverse, double divisor)
        {
            Step step = new Step();

            step.reverse = reverse;
            step.scale = scale;
            step.divisor = divisor;
            step.applyToET = applyToET;
            step.owner = this;
            step.applyToQTAndJT = applyToQTAndJT;
            // span is taken once, before the first pass, so the second pass scales the original
            // gap between QT and ET, not the shifted gap.
            step.span = Math.Abs(QT - ET);
            step.total = RT;
            Action apply = new Action(step.Apply);

            apply.Invoke();
            // The second pass runs only if XBP.HM accepts the running total, at least one flag is
            // set, and the first pass used a nonzero scale.
            if (XBP.HM(step.total, P) && (step.applyToET | step.applyToQTAndJT) && step.scale != 0)
            {
                // This scale always makes the second pass's share 0.25: with divisor 4 and span 2,
                // scale becomes 0.5 and share is 0.5 * 2 / 4. The second pass adds to the results
                // of the first pass instead of replacing them.
                step.scale = 0.25 * step.divisor / step.span;
                apply.Invoke();
            }
        }



        public double ET
        {
            get
            {
                return etValue;
            }
            private set
            {
                etValue = value;
            }
        }

        public double JT
        {
            get
            {
                return jtValue;
            }
            private set
            {
                jtValue = value;
            }
        }

        public double QT
        {
            get
            {
                return qtValue;
            }
            private set
            {
                qtValue = value;
            }
        }

        public double RT
        {
            get
            {
                return rtValue;
            }
            private set
            {
                rtValue = value;
            }
        }

        private sealed class Step
        {
            public bool reverse;
            public double scale;
            public double span;
            public double divisor;
            public bool applyToET;
            public FTM owner;
            public bool applyToQTAndJT;
            public double total;

            public void Apply()
            {
                // Worked example with scale 0.1, span 2, divisor 4 and both flags set: share is
                // 0.05, RT rises by 0.1, QT rises by 0.2, and JT and ET each fall by 0.2. reverse
                // flips the three shifts but not RT.
                int sign = reverse == true ? -1 : 1;
                double share = scale * span / divisor;
                if (applyToET)
                    owner.RT = owner.RT + share;
                if (applyToQTAndJT)
                    owner.RT = owner.RT + share;
                // total grows by two shares on each call, whatever the flags. Distribute tests
                // total, not owner.RT, after the first pass.
                total += 2.0f * share;
                if (applyToQTAndJT)
                {
                    owner.QT = owner.QT + sign * scale * span;
                    owner.JT = owner.JT - sign * scale * span;
                }
                if (applyToET)
                    owner.ET = owner.ET - sign * scale * span;
            }
        }
    }
}
