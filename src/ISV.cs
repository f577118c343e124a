namespace CALLEMEX
{
    using CALLEMEX.Utility.ModelValidation;
    using CALLEMEX.Utility.Translation;
    using System;
    using System.Globalization;
    using System.Linq.Expressions;
    using System.Reflection;

    /// <summary>
    /// Checks on one property of an object. A check that fails adds a status item (QT) and
    /// returns true.
    /// </summary>
    public class ISV<T, V>
    {
        private readonly FXL status;
        private readonly T owner;
        private readonly Expression<Func<T, V>> property;
        private readonly StatusItemSeverity severity;

        public ISV(FXL P, T TT, Expression<Func<T, V>> GT, StatusItemSeverity DT)
        {
            status = P;
            owner = TT;
            property = GT;
            severity = DT;
        }

        // The status item of the last check that failed.
        public WXL QT { get; private set; }

        private double Value => Number(property.Compile()(owner));

        private string Name => NameOf(property.Body);

        // At least P, less TT.
        public bool NT(double P, double TT = 0.0) => Fail(Value < P - TT, "must not be less than " + Text(P));

        public bool NT<O>(Expression<Func<T, O>> P, double TT) => Fail(Value < Other(P) - TT, "must not be less than " + NameOf(P.Body));

        public bool IsBelow(double P, double TT) => NT(P, TT);

        public bool IsAbove(double P, double TT) => AT(P, TT);

        // Greater than P, plus TT.
        public bool VT<L>(L P, double TT)
        {
            double limit = Number(P);
            return Fail(!(Value > limit + TT), "must be greater than " + Text(limit));
        }

        // At most P, plus TT.
        public bool AT(double P, double TT = 0.0) => Fail(Value > P + TT, "must not be greater than " + Text(P));

        public bool AT<O>(Expression<Func<T, O>> P, double TT) => Fail(Value > Other(P) + TT, "must not be greater than " + NameOf(P.Body));

        // Less than the other property.
        public bool OT<O>(Expression<Func<T, O>> P) => Fail(!(Value < Other(P)), "must be less than " + NameOf(P.Body));

        // At most TT times the other property, plus GT.
        public bool IT<O>(Expression<Func<T, O>> P, double TT, double GT) =>
            Fail(Value > TT * Other(P) + GT, "must not be greater than " + TT.ToString(CultureInfo.CurrentCulture) + " × " + NameOf(P.Body));

        // Equal to the other property within TT.
        public bool LT<O>(Expression<Func<T, O>> P, double TT) => Fail(!(Math.Abs(Value - Other(P)) <= TT), "must equal " + NameOf(P.Body));

        // Meets the other property within TT.
        public bool ZT<O>(Expression<Func<T, O>> P, double TT) => LT(P, TT);

        // Counted the other way (as a concave blade's angle, which is negative), meets the other
        // property within TT.
        public bool WT<O>(Expression<Func<T, O>> P, double TT) => Fail(!(Math.Abs(-Value - Other(P)) <= TT), "must equal minus " + NameOf(P.Body));

        // Within TT percent of the other property.
        public bool YT<O>(Expression<Func<T, O>> P, double TT)
        {
            double other = Other(P);
            return Fail(!(Math.Abs(Value - other) <= Math.Abs(other) * TT / 100.0), "must be within " + TT.ToString(CultureInfo.CurrentCulture) + "% of " + NameOf(P.Body));
        }

        // At least TT percent of the other property.
        public bool PT<O>(Expression<Func<T, O>> P, double TT) =>
            Fail(Value < Other(P) * TT / 100.0, "must not be less than " + TT.ToString(CultureInfo.CurrentCulture) + "% of " + NameOf(P.Body));

        // Not equal to P within TT.
        public bool ST(double P, double TT) => Fail(Math.Abs(Value - P) <= TT, "must not be " + Text(P));

        public bool BT(double P, double TT) => Fail(!(Value >= P && Value <= TT), "must be between " + Text(P) + " and " + Text(TT));

        // A value that can be calculated.
        public bool HG()
        {
            double value = Value;
            if (!double.IsNaN(value) && !double.IsInfinity(value)) return false;
            QT = status.HVY(severity, new TranslatableString0Parameters(WXL.NPN.Format(Name)));
            return true;
        }

        // Offers P as the fix for the last failed check.
        public void DG(V P)
        {
            if (QT != null) QT.YBRG = () => new AOV[] { PropertyFixes.Create(owner, property, P) };
        }

        private bool Fail(bool failed, string requirement)
        {
            if (failed) QT = status.HVY(severity, new TranslatableString0Parameters(Name + " " + requirement + "."));
            return failed;
        }

        private double Other<O>(Expression<Func<T, O>> other) => Number(other.Compile()(owner));

        private string Text(double value)
        {
            var label = Label(property.Body);
            GFV unit = label == null ? null : SCV.For(label.MeasurementType);
            return unit != null ? unit.TEQG(value, true) : value.ToString("G6", CultureInfo.CurrentCulture);
        }

        private static SFL Label(Expression body) => Member(body)?.GetCustomAttribute<SFL>();

        private static string NameOf(Expression body) => Label(body)?.Name ?? Member(body)?.Name ?? body.ToString();

        private static MemberInfo Member(Expression body)
        {
            while (body is UnaryExpression unary) body = unary.Operand;
            return (body as MemberExpression)?.Member;
        }

        // The number a property holds, unwrapping an overridable value.
        private static double Number(object value)
        {
            if (value == null) return double.NaN;
            if (HRV.OverridableType(value.GetType()) != null) value = value.GetType().GetProperty("Value").GetValue(value);
            return Convert.ToDouble(value, CultureInfo.InvariantCulture);
        }
    }
}
