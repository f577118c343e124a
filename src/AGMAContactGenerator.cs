/*
 * Emits, as text, the C# source of the generated contact chart report classes. generate writes the
 * header and imports, then four partial classes inside one namespace: a cylindrical subclass and
 * its base, first in image form and then in text-file form, as the useDataAsText flag selects.
 * Each class gets one property per ContactResultType, written through writeRemaining. Every
 * property calls a protected helper that only the base class emits, so the helper names written in
 * both places must agree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CALLEMEX.Gears.LTCA;
using CALLEMEX.Utility.CSharpScriptGenerating;

namespace CALLEMEX
{
  public sealed class AGMAContactGenerator : CSharpScriptGenerator
  {
    public AGMAContactGenerator()
    { }

    public override string Name
    {
      get { return "GearLtcaContactChartsTemplate"; }
    }

    protected override void generate()
    {
      writeHeader();
      writeLine();
      makeImports();
      writeLine();
      writeLine("namespace CALLEMEX.Gears.Cylindrical");
      // Everything written inside this using block lands between the braces openCurlyBracket
      // emits, so all four classes sit in the namespace body.
      using (openCurlyBracket())
      {
        writeCylindricalGearLtcaContactCharts(false);
        writeLine();
        writeGearLtcaContactCharts(false);
        writeLine();
        writeCylindricalGearLtcaContactCharts(true);
        writeLine();
        writeGearLtcaContactCharts(true);
      }
      writeLine();
      writeEndFile();
    }

    /// <summary>
    /// With useDataAsText false the class is GearLtcaContactCharts with image properties; with true
    /// it is GearLtcaContactChartDataAsTextFile with CallMethodCommand properties.
    /// </summary>
    private void writeGearLtcaContactCharts(bool useDataAsText)
    {
      var readableClassName = "Gear LTCA Contact Chart" + ( useDataAsText ? " Data As Text File" : "s" );
      var className = "GearLtcaContactChart" + ( useDataAsText ? "DataAsTextFile" : "s" );

      writeLine( "[" + ClassAttributeName + "(\"" + readableClassName + "\")]" );
      writeLine( "public partial class " + className + " : DynamicReportableProperty" );
      using ( openCurlyBracket() )
      {
        writeLine( "private GearMeshLoadDistributionAnalysis _meshAnalysis;" );
        writeLine( "private GearLoadDistributionAnalysis _gearAnalysis;" );
        writeLine();

        writeLine( "public " + className + "(GearMeshLoadDistributionAnalysis meshAnalysis, GearLoadDistributionAnalysis gearAnalysis)" );
        using ( openCurlyBracket() )
        {
          writeLine( "_meshAnalysis = meshAnalysis;" );
          writeLine( "_gearAnalysis = gearAnalysis;" );
        }

        // Covers the ContactResultType values that ValuesExcept returns for the cylindrical chart
        // types; the cylindrical subclass writes those types instead.
        writeRemaining( EnumUtility.ValuesExcept( ContactResultTypes.CylindricalContactChartTypes() ), useDataAsText );

        writeLine();

        // The helper emitted here must have exactly the name that writeTextData or writeImage
        // calls in every generated property, or the generated file will not compile.
        if( useDataAsText )
        {
          writeLine( "protected CallMethodCommand contactChartDataAsTextFileFor(ContactResultType type)" );
          using ( openCurlyBracket() )
          {
            // The generated call titles the file with the gear name, then " Contact Chart (", the
            // type's description and a closing parenthesis; a gear named Pinion gives "Pinion
            // Contact Chart (<description>)".
            writeLine( "return _meshAnalysis.TextFileDataForContactChartForRunna(_gearAnalysis.Real, type, _meshAnalysis.IncludesTipContact, _gearAnalysis.Real.Name + \" Contact Chart (\" + type.Description() + \")\");" );
          }
        }
        else
        {
          writeLine( "protected Func<IReportImage> contactChartImageFuncFor(ContactResultType type)" );
          using ( openCurlyBracket() )
          {
            // The generated lambda puts off building the chart until the report invokes the Func.
            writeLine( "return () => _meshAnalysis.ContactSurface.ContactChart(_gearAnalysis.Real, type, _meshAnalysis, _meshAnalysis.IncludesTipContact);" );
          }
        }
      }
    }

    private void writeCylindricalGearLtcaContactCharts(bool useDataAsText)
    {
      var readableClassName = "Cylindrical Gear LTCA Contact Chart" + (useDataAsText ? " Data As Text File" : "s");
      var className = "CylindricalGearLtcaContactChart" + (useDataAsText ? "DataAsTextFile" : "s");
      // Must match the class name writeGearLtcaContactCharts produces for the same flag, because
      // the generated subclass inherits from it.
      var baseClassName = "GearLtcaContactChart" + (useDataAsText ? "DataAsTextFile" : "s");

      writeLine("[" + ClassAttributeName + "(\"" + readableClassName + "\")]");
      writeLine("public partial class " + className + " : " + baseClassName);
      using (openCurlyBracket())
      {
        writeLine("public " + className + "(CylindricalGearMeshLoadDistributionAnalysis meshAnalysis, CylindricalGearLoadDistributionAnalysis gearAnalysis)");
        writeLine("    : base(meshAnalysis, gearAnalysis)");
        writeLine("{");
        writeLine("}");

        writeRemaining(ContactResultTypes.CylindricalContactChartTypes(), useDataAsText);

        writeLine();
        // The generated getter yields every invalid property of the base, then lambdas naming the
        // chart properties to hide: the ISO, DIN and AGMA rating chart types when their rating GUI
        // is off, and GapBetweenUnloadedFlanksTransverse in every case.
        writeLine("protected override IEnumerable<Expression<Func>> invalidReportableProperties");
        using (openCurlyBracket())
        {
          writeLine("get");
          using (openCurlyBracket())
          {
            writeLine("foreach ( var item in base.invalidReportableProperties )");
            using (openClosedCurlyBracket())
            {
              writeLine("yield return item;");
            }
            writeLine();

            writeLine("if ( !CylindricalGearRatingSettings.Instance.UsingISORatingGUI )");
            using ( openCurlyBracket() )
            {
              // Interpolating the enum value writes its name, as in "yield return () => X;", which
              // refers to the generated property of that same name.
              foreach( var type in ContactResultTypes.ISORatingGUIContactChartTypes() )
                writeLine( $"yield return () => {type};" );
            }
            writeLine();
            writeLine("if ( !CylindricalGearRatingSettings.Instance.UsingDINRatingGUI )");
            using ( openCurlyBracket() )
            {
              foreach ( var type in ContactResultTypes.DINRatingGUIContactChartTypes() )
                writeLine( $"yield return () => {type};" );
            }
            writeLine();
            writeLine("if ( !CylindricalGearRatingSettings.Instance.UsingAGMARatingGUI )");
            using ( openCurlyBracket() )
            {
              foreach ( var type in ContactResultTypes.AGMARatingGUIContactChartTypes() )
                writeLine( $"yield return () => {type};" );
            }

            writeLine();
            writeLine( $"yield return () => {ContactResultType.GapBetweenUnloadedFlanksTransverse};" );
          }
        }
      }
    }

    /// <summary>
    /// Writes a blank line before each property so the properties stay separated in the output; an
    /// empty sequence writes nothing.
    /// </summary>
    private void writeRemaining(IEnumerable<ContactResultType> types, bool useDataAsText)
    {
      foreach (ContactResultType type in types)
      {
        writeLine();

        if (useDataAsText)
          writeTextData(type);
        else
          writeImage(type);
      }
    }

    private void makeImports()
    {
      writeLine("using System;");
      writeLine("using System.Collections.Generic;");
      writeLine("using System.ComponentModel;");
      writeLine("using System.Linq.Expressions;");
      writeLine("using CALLEMEX.Gears.LTCA;");
      writeLine("using CALLEMEX.Gears.LTCA.Cylindrical;");
      writeLine("using CALLEMEX.Gears.Rating.Cylindrical;");
      writeLine("using CALLEMEX.Utility;");
      writeLine("using CALLEMEX.Utility.Licensing;");
      writeLine("using CALLEMEX.Utility.Property;");
      writeLine("using CALLEMEX.Utility.Report;");
      writeLine("using CALLEMEX.Utility.Undo;");
    }

    /// <summary>
    /// Returns text to append inside the property attribute, starting with a comma. The checks run
    /// in order and the first match wins: ISO and DIN rating chart types both give the ISO scuffing
    /// code, AGMA types give the AGMA code, and SpecificFilmThickness or MicroPittingSafetyFactor
    /// give the ISO micropitting code. Any other type gets an empty string, so its attribute holds
    /// only the description.
    /// </summary>
    private string extraCustomPropertyParameter(CALLEMEX.Gears.LTCA.ContactResultType name)
    {
      if ( ContactResultTypes.ISORatingGUIContactChartTypes().Contains( name ) )
        return ", FeatureCode.ISOCylindricalGearScuffing";
      if( ContactResultTypes.DINRatingGUIContactChartTypes().Contains( name ) )
        return ", FeatureCode.ISOCylindricalGearScuffing";
      if ( ContactResultTypes.AGMARatingGUIContactChartTypes().Contains( name ) )
        return ", FeatureCode.AGMACylindricalGearScuffing";
      if( name == CALLEMEX.Gears.LTCA.ContactResultType.SpecificFilmThickness || name == CALLEMEX.Gears.LTCA.ContactResultType.MicroPittingSafetyFactor )
        return ", FeatureCode.ISOCylindricalGearMicropittingAnalysis";
      return string.Empty;
    }

    private void writeImage(ContactResultType name)
    {
      var extraParameter = extraCustomPropertyParameter(name);
      writeLine("[CustomImage]");
      // For an AGMA rating type this writes [<PropertyAttributeName>("<description>",
      // FeatureCode.AGMACylindricalGearScuffing)].
      writeLine("[" + PropertyAttributeName + "(\"" + EnumUtility.Description(name) + "\"" + extraParameter + ")]");
      writeLine("public Func<IReportImage> " + name);
      using (openCurlyBracket())
      {
        writeLine("get");
        using (openCurlyBracket())
        {
          // name.GetType().Name is "ContactResultType", so the generated body reads return
          // contactChartImageFuncFor(ContactResultType.<value>);.
          writeLine("return contactChartImageFuncFor(" + name.GetType().Name + "." + name + ");");
        }
      }
    }

    /// <summary>
    /// Same shape as writeImage, but with no [CustomImage] and typed CallMethodCommand, and it
    /// calls the text-file helper that the text-data base class emits.
    /// </summary>
    private void writeTextData(ContactResultType name)
    {
      var extraParameter = extraCustomPropertyParameter(name);
      writeLine("[" + PropertyAttributeName + "(\"" + EnumUtility.Description(name) + "\"" + extraParameter + ")]");
      writeLine("public CallMethodCommand " + name);
      using (openCurlyBracket())
      {
        writeLine("get");
        using (openCurlyBracket())
        {
          writeLine("return contactChartDataAsTextFileFor(" + name.GetType().Name + "." + name + ");");
        }
      }
    }
  }
}
