/*
 * Holds a fixed name with a slope and intercept that can be edited. The fields carry BJV names and
 * the properties carry SFL labels, and each setter raises Changed so listeners can react.
 */
using System;

namespace CALLEMEX
{
    /// <summary>
    /// A named linear relation (slope and intercept) used for one range of an input.
    /// </summary>
    public sealed class ViewGenerationSpecification
    {
        [BJV("Name")]
        private readonly string name;

        [BJV("Slope")]
        private double slope;

        [BJV("YIntercept")]
        private double yIntercept;

        public ViewGenerationSpecification(string name)
        {
            this.name = name;
        }

        public event EventHandler Changed;

        [SFL("Name")]
        public string Name => name;

        [SFL("Slope")]
        public double Slope
        {
            get => slope;
            set
            {
                // The field is stored before Changed fires, so handlers read the new value. There
                // is no comparison with the old value, so assigning the same number still raises
                // the event.
                slope = value;
                Changed?.Invoke(this, EventArgs.Empty);
            }
        }

        [SFL("Y Intercept")]
        public double YIntercept
        {
            get => yIntercept;
            set
            {
                yIntercept = value;
                Changed?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
