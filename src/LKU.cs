/*
 * Generates C# source for partial classes that redeclare inherited gear-set and gear-mesh
 * properties with narrower types, for one namespace. That namespace is the one the concrete
 * subclass lives in. Reflection over the Gears assembly finds the set design types (concrete
 * subclasses of DCU whose direct base is abstract) and the mesh design types (every subclass of
 * CCU) in that namespace. writeFile emits the usings and the namespace block, then each set class
 * and each mesh class in case-insensitive name order. Every emitted property is a `new` getter
 * that casts the base value to a type named from the class's prefix, such as
 * SpiralBevelGearDesign.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using CALLEMEX.Utility.Reflection;
using CALLEMEX.Utility.Property;

namespace CALLEMEX {
	public abstract class LKU : PKV {
		protected LKU() {}

		/// <summary>
		/// Yields a fresh instance of each of the fifteen listed subclasses every time it is
		/// enumerated.
		/// </summary>
		public static IEnumerable<PKV> UVRT {
			get {
				yield return new DLU();
				yield return new AOU();
				yield return new ROU();
				yield return new YIU();
				yield return new RYU();
				yield return new DIU();
				yield return new RAU();
				yield return new NXU();
				yield return new FXU();
				yield return new MXU();
				yield return new BFU();
				yield return new IFU();
				yield return new EFU();
				yield return new YCU();
				yield return new PCU();
			}
		}

		/// <summary>
		/// Includes the namespace, so the generators differ in name only by the namespace they live
		/// in.
		/// </summary>
		public override string Name {
			get { return "GearSetDesignTemplate: " + MVRT; }
		}
		public string MVRT {
			get { return GetType().Namespace; }
		}

		protected override void generate() {
			writeFile();
		}

		private void writeFile() {
			// The ComponentModel and Property usings serve only the emitted attributes. Every set
			// class gets attributes, but a mesh class gets them only when it is a first concrete
			// type, so both cases are checked here.
			bool useConditionalProperties = gearSetDesignTypes().Any() || gearMeshDesignTypes().Any(isFirstConcreteType);
			QDQG();
			HIW();
			HIW("using System.Collections.Generic;");
			if (useConditionalProperties) {
				HIW("using System.ComponentModel;");
			}
			HIW("using System.Diagnostics;");
			HIW("using System.Linq;");
			if (useConditionalProperties) {
				HIW("using CALLEMEX.Utility.Property;");
			}
			HIW();

			HIW("namespace " + MVRT);
			using (KDQG()) {
				writeGearSetDesigns();
				writeGearMeshDesigns();
			}

			HIW();
			RDQG();
		}
		private void writeGearSetDesigns() {
			// Sorting by lower-cased name keeps the output order independent of reflection order.
			// The blank line written after each set class separates it from the next class.
			foreach (Type type in gearSetDesignTypes().OrderBy(P => P.Name.ToLowerInvariant())) {
				writeGearSetDesign(type);
				HIW();
			}
		}
		private void writeGearMeshDesigns() {
			foreach (Type type in gearMeshDesignTypes().OrderBy(P => P.Name.ToLowerInvariant())) {
				writeGearMeshDesign(type);
			}
		}
		private void writeGearSetDesign(Type P) {
			HIW("public partial class " + P.Name);
			using (KDQG()) {
				writeGearSetGears(P);
				writeMeshesSorted(P);
			}
		}
		private void writeGearMeshDesign(Type P) {
			HIW("public partial class " + P.Name);
			using (KDQG()) {
				writeMeshGears(P);
				HIW();

				string pName = getTypePrefix(P.Name);
				// The MeshedGearDesigns override is omitted for the Worm and Cylindrical prefixes
				// and for the three listed types themselves.
				if (pName != "Worm" && pName != "Cylindrical" && P != typeof(WIU) && P != typeof(EOU) && P != typeof(GIU)) {
					writeMeshedGearDesigns(P);
					HIW();
				}
				writeGearSet(P);
				
				// Only strict subclasses of WIU get the typed Pinion, Wheel, MeshedPinion and
				// MeshedWheel. The generated getters for the meshed pair read the base fields
				// meshedPinion and meshedWheel.
				if (typeof(WIU).IsAssignableFrom(P) && typeof(WIU) != P) {
					HIW();
					HIW("public new " + pName + "GearDesign Pinion");
					using (KDQG()) {
						HIW("get");
						using (KDQG()) {
							HIW("return (" + pName + "GearDesign)base.Pinion;");
						}
					}
					HIW();
					HIW("public new " + pName + "GearDesign Wheel");
					using (KDQG()) {
						HIW("get");
						using (KDQG()) {
							HIW("return (" + pName + "GearDesign)base.Wheel;");
						}
					}
					HIW();
					HIW("public new " + pName + "MeshedGearDesign MeshedPinion");
					using (KDQG()) {
						HIW("get");
						using (KDQG()) {
							HIW("return (" + pName + "MeshedGearDesign)meshedPinion;");
						}
					}
					HIW();
					HIW("public new " + pName + "MeshedGearDesign MeshedWheel");
					using (KDQG()) {
						HIW("get");
						using (KDQG()) {
							HIW("return (" + pName + "MeshedGearDesign)meshedWheel;");
						}
					}
				}
			}
		}
		private void writeGearSetGears(Type P) {
			string pName = getTypePrefix(P.Name);
			string gearDesignPropertyType = pName + "GearDesign";
			HIW("[" + PDQG + "(\"" + getDisplayName(pName) + " Gears\", Interleave = true)]");
			HIW("public new IReadOnlyList<" + gearDesignPropertyType + "> Gears");
			using (KDQG()) {
				HIW("[" + ADQG + "]");
				HIW("get");
				using (KDQG()) {
					HIW("return base.Gears.Cast<" + gearDesignPropertyType + ">().ToList();");
				}
			}
		}
		/// <summary>
		/// True for a non-abstract class whose direct base class is abstract, such as the first
		/// concrete level under an abstract hierarchy.
		/// </summary>
		private bool isFirstConcreteType(Type P) {
			return !P.IsAbstract && P.BaseType.IsAbstract;
		}
		private void writeGearSet(Type P) {
			string pName = getTypePrefix(P.Name);
			string designPropertyType = pName + "GearSetDesign";
			// Only the first concrete type gets the attributes, and deeper subclasses inherit its
			// property unadorned.
			if (isFirstConcreteType(P)) {
				HIW("[" + NDQG + "(\"" + getDisplayName(pName) + " Gear Set\")]");
				HIW("[" + FDQG + "(false)]");
			}
			HIW("public new " + designPropertyType + " GearSet");
			using (KDQG()) {
				HIW("[" + ADQG + "]");
				HIW("get");
				using (KDQG()) {
					HIW("return (" + designPropertyType + ")base.GearSet;");
				}
			}
		}
		private void writeMeshGears(Type P) {
			string pName = getTypePrefix(P.Name);
			string propertyType = pName + "GearDesign";
			if (isFirstConcreteType(P)) {
				HIW("[" + PDQG + "(\"" + getDisplayName(pName) + " Gears\", Interleave = true)]");
				HIW("[" + FDQG + "(false)]");
			}
			HIW("public new IReadOnlyList<" + propertyType + "> Gears");
			using (KDQG()) {
				HIW("[" + ADQG + "]");
				HIW("get");
				using (KDQG()) {
					HIW("return base.Gears.Cast<" + propertyType + ">().ToList();");
				}
			}
		}
		private void writeMeshedGearDesigns(Type P) {
			string pName = getTypePrefix(P.Name);
			string propertyType = pName + "MeshedGearDesign";
			if (isFirstConcreteType(P)) {
				HIW("[" + PDQG + "(\"" + getDisplayName(pName) + " Meshed Gears\", Interleave = true)]");
				HIW("[" + FDQG + "(false)]");
			}
			HIW("public new IReadOnlyList<" + propertyType + "> MeshedGearDesigns");
			using (KDQG()) {
				HIW("[" + ADQG + "]");
				HIW("get");
				using (KDQG()) {
					HIW("return base.MeshedGearDesigns.Cast<" + propertyType + ">().ToList();");
				}
			}
		}
		private void writeMeshesSorted(Type P) {
			string pName = getTypePrefix(P.Name);
			string meshPropertyType = pName + "GearMeshDesign";
			HIW();
			HIW("[" + PDQG + "(\"" + getDisplayName(pName) + " Meshes\", Interleave = true)]");
			HIW("public new IReadOnlyList<" + meshPropertyType + "> MeshesSorted");
			using (KDQG()) {
				HIW("[" + ADQG + "]");
				HIW("get");
				using (KDQG()) {
					HIW("return meshesSorted<" + meshPropertyType + ">();");
				}
			}
		}

		/// <summary>
		/// Returns the name with the first matching suffix removed, or an empty string if none
		/// matches. For example, "SpiralBevelGearSetDesign" fails "Gear", "GearSet", "GearMesh" and
		/// "GearDesign", then matches "GearSetDesign", giving "SpiralBevel".
		/// </summary>
		private string getTypePrefix(string P) {
			string result = String.Empty;
			List<string> sortedSubStringList = new List<string> { "Gear", "GearSet", "GearMesh", "GearDesign", "GearSetDesign", "GearMeshDesign" };
			foreach (string suffix in sortedSubStringList) {
				if (P.EndsWith(suffix)) {
					result = P.Remove(P.Length - suffix.Length);
					break;
				}
			}
			return result;
		}
		private string getDisplayName(string P) {
			// Inserts a space after a lowercase letter followed by an uppercase letter, and after
			// an uppercase letter that starts a new capitalised word. For example, "SpiralBevel"
			// becomes "Spiral Bevel".
			string name = Regex.Replace(P, "([a-z](?=[A-Z])|[A-Z](?=[A-Z][a-z]))", "$1 ").TrimStart();
			return OVRT(name);
		}
		/// <summary>
		/// Expands a leading "Klingelnberg " unless it is already followed by "Cyclo-Palloid ". For
		/// example, "Klingelnberg Conical" becomes "Klingelnberg Cyclo-Palloid Conical", and any
		/// other string is returned as is.
		/// </summary>
		public static string OVRT(string P) {
			const string kString = "Klingelnberg ";
			const string cString = kString + "Cyclo-Palloid ";
			return P.StartsWith(kString) && !P.StartsWith(cString) ? cString + P.Substring(kString.Length) : P;
		}
		
		private IEnumerable<Type> gearSetDesignTypes() {
			foreach (Type type in YHW.XT(CallemexAssembly.CALLEMEX_Gears, true)) {
				// These conditions are the same test as isFirstConcreteType, so every set class
				// written is a first concrete type.
				if (type.IsSubclassOf(typeof(DCU)) && type.Namespace == MVRT && !type.IsAbstract && type.BaseType.IsAbstract) {
					yield return type;
				}
			}
		}
		private IEnumerable<Type> gearMeshDesignTypes() {
			foreach (Type type in YHW.XT(CallemexAssembly.CALLEMEX_Gears, true)) {
				// Unlike the set types, abstract and deeper mesh types are included as well. That
				// is why the mesh writers check isFirstConcreteType per type.
				if (type.IsSubclassOf(typeof(CCU)) && type.Namespace == MVRT) {
					yield return type;
				}
			}
		}
	}
}
