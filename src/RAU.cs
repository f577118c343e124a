using System;
using CALLEMEX.Analysis.NodalAnalysis;
using CALLEMEX.Collections;
using CALLEMEX.Drawing.Collections;
using CALLEMEX.FiniteElement;
using CALLEMEX.FiniteElement.Media;
using CALLEMEX.FiniteElement.Analysis;
using CALLEMEX.Utility.ExceptionHandling;
using CALLEMEX.Utility.Converters;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.ExtensionMethods;
using CALLEMEX.Utility.UnitsAndMeasurements;
using CALLEMEX.Utility.UserInterface;
using CALLEMEX.Utility.Translation;
using CALLEMEX.Utility.UserInterface.SoundPlayer;
using CALLEMEX.MathUtility;
using CALLEMEX.Geometry;
using CALLEMEX.Geometry.ParameterSolvers;
using CALLEMEX.Manufacturing.Cutting;
using CALLEMEX.Materials;
using CALLEMEX.Materials.Efficiency;
using CALLEMEX.Gears;
using CALLEMEX.Gears.RatingSystems;
using CALLEMEX.Hardware;
using CALLEMEX.Hardware.Shafts;
using CALLEMEX.Hardware.Bearings.Rolling;
using CALLEMEX.Hardware.Bearings.Plain;
using CALLEMEX.Hardware.ServiceMonitoring;
using CALLEMEX.Disk;
using CALLEMEX.StateInterpreter;
using CALLEMEX.MathUtility.ComplexEquationSolvers;
using CALLEMEX.Hardware.Fit;
using CALLEMEX.Drawing;
using Prodige.Drawing;
using CALLEMEX.Comparison;
using CALLEMEX.GraphicUtility;
using CALLEMEX.Drawing.MathTypes;
using CALLEMEX.StateInterpreter.Components;
using CALLEMEX.Thermology.Cooling;
using Buffer = CALLEMEX.GraphicUtility.Buffer;
namespace CALLEMEX
{
    /// <summary>
    /// RAU adds nothing to LKU except a public parameterless constructor, and it cannot be derived
    /// from.
    /// </summary>
    public sealed class RAU : LKU
    {
#region Constructors -(2010.10.04)
        public RAU()
        {

        }
#endregion

    }
}
