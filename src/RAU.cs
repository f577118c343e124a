/*
 * Declares RAU, a sealed LKU subclass that adds only an empty public parameterless constructor.
 */
using System;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.UnitsAndMeasurements;
using CALLEMEX.Utility.Translation;
using CALLEMEX.MathUtility;
using CALLEMEX.Geometry;
using CALLEMEX.Materials;
using CALLEMEX.Materials.Efficiency;
using CALLEMEX.Gears;
using Prodige.Drawing;
namespace CALLEMEX
{
    public sealed class RAU : LKU
    {
#region Constructors -(2010.10.04)
        /// <summary>
        /// Runs only LKU's parameterless constructor.
        /// </summary>
        public RAU()
        {

        }
#endregion

    }
}
