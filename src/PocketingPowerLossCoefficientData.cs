/*
 * A named database of pocketing power loss coefficient sets. It starts with one default item, does
 * not let users add items, and supplies its editor through a GearsGUI type named by
 * ApiAssemblyName.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.Utility.Databases;
using CALLEMEX.Utility.Reflection;

namespace CALLEMEX
{
  [Description("Pocketing Power Loss Coefficients Database")]
  public sealed class PocketingPowerLossCoefficientData : NamedDatabase<CylindricalPocketingPowerLoss>
  {
    public PocketingPowerLossCoefficientData()
    { }

    [Obsolete("This constructor is to be used through Activator.CreateInstance by Database.Clone() only and should never be used outside of that context.")]
    protected PocketingPowerLossCoefficientData( PocketingPowerLossCoefficientData clonedItem ) : base( clonedItem )
    { }

    /// <summary>
    /// Built once for the type; ApiClass creates a new instance from it on each read.
    /// </summary>
    private static readonly BurnishedAPIAssemblyName ApiAssemblyName = new BurnishedAPIAssemblyName( CallemexAssembly.GearsGUI, "CALLEMEX.GearsGUI.PocketingPowerLossCoefficientsDatabaseEditorControl" );

    public static PocketingPowerLossCoefficientData Instance
    {
      get { return XGW.OT.GT<PocketingPowerLossCoefficientData>(); }
    }

    public override string Name
    {
      get { return "PocketingPowerLossCoefficientsDatabase"; }
    }

    public override string ReadableName
    {
      get { return "Pocketing Power Loss Coefficients Database"; }
    }

    public override DatabaseCategory DatabaseCategory
    {
      get { return DatabaseCategory.GearProperties; }
    }

    public override string DefaultItemName
    {
      get { return "Default Coefficients"; }
    }

    public override string NewItemName
    {
      get { return "New Item"; }
    }

    /// <summary>
    /// Yields one item named Default Coefficients; CreateItem runs only when the sequence is
    /// enumerated.
    /// </summary>
    protected override IEnumerable<CylindricalPocketingPowerLoss> GetInitialItems()
    {
      var item = CreateItem(DefaultItemName);
      yield return item;
    }

    public override bool CanUserAdd
    {
      get { return false; }
    }

    public override IBurnishedAPI ApiClass
    {
      get { return ApiAssemblyName.CreateInstance(); }
    }
  }
}
