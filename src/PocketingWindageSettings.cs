/*
 * Two immutable value types: one groups four integer coefficient settings, and the other packs up
 * to eight small indices into one ulong so that equality and hashing compare a single number.
 */
using System;
using System.Linq;

namespace CALLEMEX
{
  [Immutable]
  public struct StampingAndToolSettings
  {
    public readonly int PocketingWindageCoefficients;
    public readonly int BulkOilChurningWindageCoefficients;
    public readonly int GraveyardOilChurningWindageCoefficients;
    public readonly int LidOilChurningWindageCoefficients;

    public StampingAndToolSettings( int pocketingWindageCoeffcients, int bulkOilChurningWindageCoefficients, int graveyardOilChurningWindageCoefficients, int lidOilChurningWindageCoefficients )
    {
      PocketingWindageCoefficients = pocketingWindageCoeffcients;
      BulkOilChurningWindageCoefficients = bulkOilChurningWindageCoefficients;
      GraveyardOilChurningWindageCoefficients = graveyardOilChurningWindageCoefficients;
      LidOilChurningWindageCoefficients = lidOilChurningWindageCoefficients;
    }
  }

  [Immutable]
  public struct IndexChain
  {
    private readonly ulong _packedValues;

    /// <summary>
    /// Each value keeps only its low byte, so 300 is stored as 44, and more than eight values
    /// throws IndexOutOfRangeException. Byte order follows BitConverter, which uses the machine's
    /// endianness.
    /// </summary>
    public IndexChain( int[] values )
    {
      var bytes = new byte[8];
      for ( int i = 0; i < values.Length; i++ )
        bytes[i] = (byte)values[i];
      _packedValues = BitConverter.ToUInt64( bytes, 0 );
    }

    public override string ToString()
    {
      return StringUtility.CommaSeparated( Values ).Replace( ",", "=>" );
    }

    public int[] Values
    {
      // Zero bytes are dropped, so [1,0,2] reads back as [1,2] and any value that was a multiple
      // of 256 disappears; equality still compares the packed bytes, so those two chains are not
      // equal.
      get { return BitConverter.GetBytes( _packedValues ).Where( value => value != 0 ).Select( value => (int)value ).ToArray(); }
    }

    public override int GetHashCode()
    {
      return _packedValues.GetHashCode();
    }

    public override bool Equals( object obj )
    {
      return obj is IndexChain && ( (IndexChain)obj )._packedValues == _packedValues;
    }

    public static bool operator ==( IndexChain left, IndexChain right )
    {
      return left._packedValues == right._packedValues;
    }

    public static bool operator !=( IndexChain left, IndexChain right )
    {
      return !( left._packedValues == right._packedValues );
    }

    /// <summary>
    /// Converts through Values, so the same dropping of zeros applies.
    /// </summary>
    public static implicit operator int[]( IndexChain chain )
    {
      return chain.Values;
    }
  }
}
