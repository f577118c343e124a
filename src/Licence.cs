/*
 * Exposes licence checks: three named feature constants, plus static wrappers that pass features
 * to the inherited CT and PG.
 */
using System;

namespace CALLEMEX
{
    public class Licence : WOL
    {
        public const UVL Lic_CAGE_Link = UVL.GleasonCAGELink;
        public const UVL Lic_CAGE_Cutter_Database = UVL.CAGECutterDatabase;
        public const UVL Lic_KIMoS = UVL.KIMoS;

        public static bool IsLicensed(Enum feature) => CT(feature);

        public static FeatureSet Features(params Enum[] features) => PG(features);
    }
}
