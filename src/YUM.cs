/*
 * Locates a gear's tooth at a given rotation relative to its mesh partner. The constructor fixes a
 * start angle from the direction between the two gears' INFT points, adjusted for internal gears,
 * carrier offsets and a flank correction, plus a roll origin and period. Calculate turns a
 * rotation into a tooth count and a roll value normalised into one period about the lower bound.
 * It also returns the position against the uncorrected reference angle.
 */
using CALLEMEX.Gears;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    public sealed class YUM
    {
        private readonly DZU m_gear;
        private readonly int m_index;
        private readonly double m_scale;
        private readonly double m_step;
        private readonly double m_startAngle;
        private readonly double m_referenceAngle;
        private readonly double m_offset;
        private readonly double m_rollStart;
        private readonly int m_direction;
        private readonly double m_rollFactor;
        private readonly double m_period;
        private readonly double m_lowerBound;

        public YUM(DZU gear, int index, QYU pair, CylindricalFlanks flanks, double offsetAngle, FTM feasibleRange)
            : this(gear, index, pair, flanks, offsetAngle, gear == pair.ITGT ? feasibleRange.ET : feasibleRange.JT)
        {
        }

        public YUM(DZU gear, int index, QYU pair, CylindricalFlanks flanks, double offsetAngle, double lowerBound)
        {
            this.m_gear = gear;
            this.m_index = index;
            this.m_scale = gear.XNFT(index);
            // The own and partner indices swap depending on whether this gear is the pair's ITGT.
            int ownIndex = pair.ITGT == gear ? pair.FTGT : pair.XTGT;
            int otherIndex = pair.ITGT != gear ? pair.FTGT : pair.XTGT;
            DZU otherGear = pair.OTGT(gear);
            double angle = UZP.HVIT(otherGear.INFT(otherIndex), gear.INFT(ownIndex)).PXET - System.Math.PI / 2d;
            if (otherGear.AGY)
            {
                angle += System.Math.PI;
            }
            // The offset angle is added only when the partner is OTL and this gear is not.
            if (otherGear.OTL && !gear.OTL)
            {
                angle += offsetAngle;
            }
            this.m_step = gear.YYRT;
            this.m_startAngle = angle;
            if (gear.AGY)
            {
                this.m_startAngle += 0.5 * this.m_step;
            }
            // The reference keeps the angle before the flank correction; Calculate reports
            // positions against it.
            this.m_referenceAngle = this.m_startAngle;
            double correction = gear.ABFT(pair, gear, flanks) * gear.QZFT;
            this.m_startAngle -= correction;
            if (gear.OTL)
            {
                // An OTL gear is cast to KUM and throws InvalidCastException if it is not one.
                this.m_offset = ((KUM)gear).QSL(offsetAngle);
            }
            else
            {
                this.m_offset = 0d;
            }
            // Left flanks step tooth counts with +1 and right flanks with −1.
            this.m_direction = flanks == CylindricalFlanks.Left ? 1 : -1;
            this.m_rollStart = pair.DDUT + gear.ZBV * (CGM.NT(gear, OverridableBase<double>.TGUG(gear.JSFT.WTXT.ROXT)) + 0.25 * OverridableBase<double>.TGUG(pair.VAFT(gear).MeanAverage));
            this.m_rollFactor = gear.DGTT;
            this.m_period = gear.KTUT;
            this.m_lowerBound = lowerBound;
        }

        public BEM CalculateScaled(double value, double shift)
        {
            // The value is divided by the per-index scale from XNFT before the shift applies.
            double angle = value / m_scale;
            return Calculate(angle, shift);
        }

        public BEM Calculate(double angle, double shift)
        {
            double position = m_gear.DYFT(angle - shift, m_index);
            position += m_offset;
            double remaining = m_startAngle - position;
            // The cast truncates toward zero, so −1.5 steps gives −1.
            int toothCount = (int)(remaining / m_step);
            double roll = m_gear.ZBV * m_rollFactor * (m_rollStart - m_direction * toothCount * m_step + m_direction * remaining);
            // Roll moves by whole periods, each move changing toothCount by one in the flank
            // direction, until it lies in [lowerBound − period, lowerBound] for AGY gears or
            // [lowerBound, lowerBound + period] otherwise. For example, a non-AGY gear with bound
            // 0, period 1, roll 2.3 and direction 1 ends at 0.3 with toothCount raised by 2.
            if (m_gear.AGY)
            {
                while (roll > m_lowerBound)
                {
                    roll -= m_period;
                    toothCount += m_direction;
                }
                while (roll < m_lowerBound - m_period)
                {
                    roll += m_period;
                    toothCount -= m_direction;
                }
            }
            else
            {
                while (roll > m_lowerBound + m_period)
                {
                    roll -= m_period;
                    toothCount += m_direction;
                }
                while (roll < m_lowerBound)
                {
                    roll += m_period;
                    toothCount -= m_direction;
                }
            }
            return new BEM(m_gear) { RT = toothCount, UT = roll, QT = m_referenceAngle - position };
        }
    }
}
