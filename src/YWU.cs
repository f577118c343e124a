using System;

namespace CALLEMEX
{
    /// <summary>
    /// Suggestions to bring a cylindrical gear set in line with another: an option with its
    /// label and what it does, and the fix that offers it.
    /// </summary>
    public static class YWU
    {
        // An option: its label, and what choosing it does (the follow-up action it returns).
        public class QTU
        {
            public QTU(string P)
            {
                Label = P;
            }

            public string Label { get; }

            public Func<HAL, AOV> Execute { get; set; }
        }

        // An option that resets a value.
        public class HTU : QTU
        {
            public HTU(string P) : base(P)
            {
            }

            // Resets the module and pressure angle of a mesh to those of its set.
            public HTU(QYU P) : base("Reset " + P.Name + " Back to the Set's Module and Pressure Angle")
            {
                Execute = _ =>
                {
                    P.UBO = P.QTGT.UBO;
                    P.JBO = P.QTGT.JBO;
                    return AOV.EM;
                };
            }
        }

        // The fix that offers an option; an option that does nothing is offered to the user only.
        public sealed class KUU<T> : AOV where T : QTU
        {
            public KUU(T P)
            {
                Option = P;
                WXY = P.Execute == null;
            }

            public T Option { get; }

            public string Label => Option.Label;

            public override void Perform()
            {
                if (Option.Execute != null)
                {
                    AOV next = Option.Execute(new HAL());
                    next?.Perform();
                }
            }
        }
    }
}
