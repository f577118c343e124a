using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Xml;
using CALLEMEX.Gears;
using CALLEMEX.Gears.Manufacturing.Cylindrical;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Licensing;

namespace CALLEMEX
{
    /// <summary>The start: writes a new gear set design, or loads one, runs a command on it and prints its property sheets.</summary>
    public static class Program
    {
        public const string Usage =
            "usage: CALLEMEX.exe DESIGN.xml [STEP ...]   load a gear set design, step from it to an object and print its properties\n" +
            "       each STEP applies to the object reached so far, starting at the design:\n" +
            "         LABEL        a property's label (or name) steps into its value (in a list, NAME or INDEX steps into an item);\n" +
            "                      a button's label presses it, a drawing's label draws it\n" +
            "         API [ARG...] a property's or method's ApiName steps into it, called with the words after it as arguments\n" +
            "         MODE         a mode of the design (Design, MicroGeometry, BevelManufacturing, ...) steps into its injection\n" +
            "         rate SPEED TORQUE CYCLES [SPEED TORQUE CYCLES ...]\n" +
            "                      rates the design at the first gear's speed (rad/s), torque (N m) and load cycles;\n" +
            "                      several load cases rate it over a duty cycle of them\n" +
            "                      (at a manufacturing configuration: its power flow load cases and duty cycle; at a bevel one, one load case)\n" +
            "         lubricant NAME  sets the set's lubrication detail to the database's of that name (VDI 2736 Grease, ...)\n" +
            "         ldp FILE [FILE]  imports the pinion's (and the wheel's) measured flank from an LDP file into a new micro geometry\n" +
            "                      of a cylindrical pair, which becomes its active one\n" +
            "         dxf          a cylindrical gear's drawing as a DXF model: its entities, the teeth's outlines\n" +
            "         drawing [NAME [PHASE] [OPTION ...]]  lists the drawings the object offers by name with their options, or draws the one\n" +
            "                      named (an animatable one at a phase, 0 to 1 a pitch) with the options named, else those on by default\n" +
            "         flanks FOLDER  writes the four flank files of a bevel pinion's manufacturing configuration into the folder\n" +
            "         optimise     runs the design's own optimiser on a duty cycle's rating (a spiral or hypoid bevel set's); licensed\n" +
            "         rate ...     at a cylindrical set's micro geometry: its loaded tooth contact of the load cases, over its duty cycle\n" +
            "       CALLEMEX.exe new KIND DESIGN.xml    write a new design of KIND";

        public static int Main(string[] args)
        {
            if (args.Length == 3 && args[0] == "new")
                return New(args[1], args[2]);
            if (args.Length > 0 && args[0] != "new")
                return Show(args[0], args.Skip(1).ToArray());
            Console.WriteLine(Usage);
            return args.Length == 0 ? 0 : 2;
        }

        private static int New(string kind, string path)
        {
            if (!DCU.AllKnownElementNames.TryGetValue(kind, out var entry))
            {
                Console.Error.WriteLine("unknown kind " + kind + "; the kinds are: " + string.Join(", ", DCU.AllKnownElementNames.Keys));
                return 2;
            }
            Type type = ((GDV<Func<XmlElement, DCU>>)entry).GT;
            DCU design;
            if (type == typeof(PWU))
                design = PWU.LUFT(2, LDM.LYY, RHM.Instance.AFV);
            else if (type == typeof(QOU))
            {
                // A concept set is read from a design's element: that of a new cylindrical pair.
                using (var document = new RQV())
                {
                    PWU.LUFT(2, LDM.LYY, RHM.Instance.AFV).writeTo(document.UD);
                    document.UD.DocumentElement.SetAttribute("Type", kind);
                    design = DCU.CreateObject(document);
                }
            }
            else if (type.GetConstructor(new[] { typeof(LDM) }) is ConstructorInfo withSettings)
                design = (DCU)withSettings.Invoke(new object[] { LDM.LYY });
            else
                design = (DCU)Activator.CreateInstance(type);
            (design as SDM)?.BYXT(); // a planetary train's planet circle from its centre distances
            design.writeTo(path);
            Console.WriteLine("wrote " + kind + " to " + path);
            return 0;
        }

        private static int Show(string path, string[] steps)
        {
            DCU design;
            try
            {
                design = DCU.CreateObject(path);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(path + ": " + (e.InnerException ?? e).Message);
                return 1;
            }
            if (design == null)
            {
                Console.Error.WriteLine("unknown design type in " + path + "; the kinds are: " + string.Join(", ", DCU.AllKnownElementNames.Keys));
                return 2;
            }
            object item = design;
            string title = Name(design);
            for (int i = 0; i < steps.Length; i++)
            {
                try
                {
                    string step = steps[i];
                    if (step != "set")
                        Update(item);
                    object next = Step(item, steps, ref i);
                    if (next == null)
                    {
                        Console.Error.WriteLine("no step " + steps[i] + " on " + Name(item) + "; what can follow: " + string.Join(", ", Steps(item)));
                        return 2;
                    }
                    title = next == item ? title : step;
                    item = next;
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(steps[i] + ": " + (e.InnerException ?? e).Message);
                    return 1;
                }
            }
            try
            {
                Update(item);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(title + ": " + (e.InnerException ?? e).Message);
                return 1;
            }
            var printed = new List<object>();
            object[] items = item is IEnumerable list && !(item is string) && !Labelled(item).Any() ? list.Cast<object>().ToArray() : null;
            if (items != null && (items.Length == 0 || items.Any(IsDesign)))
            {
                // A list of designs prints as its count and its items' names, each a step away, as it does inside an object.
                Console.WriteLine("[" + title + "]");
                Console.WriteLine("  " + Text(items));
                for (int n = 0; n < items.Length; n++)
                    Console.WriteLine("  " + n + " " + Name(items[n]));
            }
            else
                foreach (object reached in items ?? new[] { item })
                    Print(Name(reached), reached, "", printed);
            return 0;
        }

        // A property's label, that of its base declaration where an override has none of its own.
        private static SFL Label(PropertyInfo property) => Attribute.GetCustomAttributes(property, typeof(SFL), true).OfType<SFL>().FirstOrDefault();

        // The property of the item with that label or name.
        private static PropertyInfo Property(object item, string name) => item.GetType().GetProperties().FirstOrDefault(p => p.Name == name || Label(p)?.Name == name);

        // A member's ApiName; none where its attributes name a type that cannot be loaded (a window of the GUI, PresentationFramework).
        private static string Api(MemberInfo member)
        {
            try
            {
                return member.GetCustomAttributes(true).Select(a => a is WUL w ? w.ApiName ?? member.Name : a is YUL y ? y.ApiName ?? member.Name : null).FirstOrDefault(n => n != null);
            }
            catch (Exception e) when (e is System.IO.FileNotFoundException || e is System.IO.FileLoadException || e is TypeLoadException)
            {
                return null;
            }
        }

        // The property, refused where its label ties it to licensed features none of which is licensed.
        private static PropertyInfo Licensed(PropertyInfo property)
        {
            SFL label = Label(property);
            if (label != null && label.Features.Length > 0 && !label.Features.Any(feature => WOL.CT(feature)))
                throw new LicensingException(label.Features[0]);
            return property;
        }

        // The value of the item's property, refused as the licence refuses it.
        private static object Reached(PropertyInfo property, object item)
        {
            // A rating withholds its scuffing values where its licence (ERV) is refused: CWG and KBG list them (UMUT and their scuffing
            // lists) as invalid unless ERV and OFGT hold, TLG its sorted lists unless ERV. Without ERV a step to one, or to the
            // unsorted results they are made from (HMUT, TMUT), is refused.
            if (item is TLG rating && !rating.ERV && new Expression<GXL>[] { () => rating.GMUT, () => rating.DMUT, () => rating.HMUT, () => rating.TMUT }.Concat(rating is CWG agma ? agma.UMUT.Concat(agma.ScuffingReportableProperties)
                : rating is KBG iso ? iso.UMUT.Concat(iso.ScuffingReportProperties) : Enumerable.Empty<Expression<GXL>>()).Any(withheld => YFL.MT(rating, withheld) == property.Name))
                throw new LicensingException(UVL.CylindricalGearRating);
            object value = Licensed(property).GetValue(item);
            // A gear's finish process simulation is there only where its method's is licensed (JKD.HasFinishingProcessSimulation),
            // its rough one only where it is shaped and the shaping process simulation is licensed (HasRoughShapingProcessSimulation).
            if (value == null && item is JKD simulated && property.Name == nameof(JKD.SJET))
                LicensingException.P(simulated.LYHT == CylindricalMftFinishingMethods.FormWheelGrinding ? LicenceFeature.FormWheelGrindingProcessSimulation : LicenceFeature.ShapingProcessSimulation);
            if (item is JKD shaped && property.Name == nameof(JKD.RoughShapingProcessSimulation) && !shaped.HasRoughShapingProcessSimulation)
            {
                LicensingException.P(LicenceFeature.ShapingProcessSimulation);
                return null; // a gear roughed by another method has none
            }
            return value;
        }

        private static IEnumerable<PropertyInfo> Labelled(object item) =>
            item.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => Label(p) != null && p.GetIndexParameters().Length == 0);

        private static string Name(object item) => item.GetType().GetProperties().FirstOrDefault(p => p.Name == "Name" && p.PropertyType == typeof(string))?.GetValue(item) as string ?? item.GetType().Name;

        private static bool IsButton(object value) => value is AOV || value is JOV;

        // What can follow at an object: its labels and API names, its items when it is a list, and the design's modes and rating.
        private static IEnumerable<string> Steps(object item) =>
            Labelled(item).Select(p => Label(p).Name).Concat(item.GetType().GetMembers().Select(Api).Where(n => n != null))
                .Concat(item is IEnumerable list && !(item is string) ? list.Cast<object>().Select((x, n) => n + " " + Name(x)) : Enumerable.Empty<string>())
                .Concat(item is DCU ? Enum.GetNames(typeof(GearSetModes)).Concat(new[] { "rate", "lubricant" }) : item is KKD || item is OTD || item is VQM ? new[] { "rate" } : Enumerable.Empty<string>())
                .Concat(item is PWU ? new[] { "ldp", "tiff", "fca" } : Enumerable.Empty<string>()).Concat(item is PEU ? new[] { "search" } : Enumerable.Empty<string>())
                .Concat(item is RQU ? new[] { "apdl" } : Enumerable.Empty<string>()).Concat(item is DZU ? new[] { "dxf" } : Enumerable.Empty<string>()).Concat(item is XYM || item is CYM ? new[] { "drawing" } : Enumerable.Empty<string>())
                .Concat(item is ODD ? new[] { "flanks" } : Enumerable.Empty<string>()).Concat(item is UXG || item is DED ? new[] { "optimise" } : Enumerable.Empty<string>())
                .Concat(item is LLG ? new[] { "macro" } : Enumerable.Empty<string>()).Concat(new[] { "set" }).Distinct();

        // Applies the step at steps[i] to the item, taking the words it needs, and returns what it reaches, or null when it is not known.
        private static object Step(object item, string[] steps, ref int i)
        {
            string step = steps[i];
            if (item is DCU design && step == "rate")
            {
                var cases = new List<CXG>();
                for (; i + 3 < steps.Length && double.TryParse(steps[i + 1], NumberStyles.Float, CultureInfo.InvariantCulture, out _); i += 3)
                    cases.Add(design.CreateAnalysisResult(Number(steps[i + 1]), Number(steps[i + 2]), Number(steps[i + 3])));
                if (cases.Count < 2)
                    return cases.FirstOrDefault();
                UXG dutyCycle = design.EHL("Duty Cycle");
                cases.ForEach(dutyCycle.CXGT);
                return dutyCycle;
            }
            if (item is CKG configuration && (item is KKD || item is OTD || item is VQM) && step == "rate")
            {
                // The set's load cases rated on the manufacturing configuration's gears (its power flow analyses; a bevel one's
                // loaded tooth contact, BevelLTCA) or on the micro geometry (its loaded tooth contact, NDU), over its duty cycle
                // (LQM for a micro geometry) when several.
                var cases = new List<RKG>();
                if (item is OTD && i + 6 < steps.Length && double.TryParse(steps[i + 4], NumberStyles.Float, CultureInfo.InvariantCulture, out _))
                    throw new ArgumentException("a bevel set's manufacturing configuration rates one load case: it has no duty cycle (QMD.NTV)");
                for (; i + 3 < steps.Length && double.TryParse(steps[i + 1], NumberStyles.Float, CultureInfo.InvariantCulture, out _); i += 3)
                {
                    // The first gear's torque is shared by its meshes (a train's sun by its planets); a mesh on from one of them (a
                    // planet's with the annulus) takes that gear's speed and torque there, driving with the tangential force it takes, for the same hours.
                    double speed = Number(steps[i + 1]), torque = Number(steps[i + 2]), cycles = Number(steps[i + 3]);
                    var load = configuration.MFW.GHL();
                    var meshes = load.Meshes.Cast<WDU>().ToList();
                    var first = meshes.Where(m => m.ITGT == meshes[0].ITGT).ToList();
                    first.ForEach(m => m.ATRT(speed, torque / first.Count, cycles));
                    foreach (var (mesh, from) in meshes.Except(first).Select(m => (m, first.Single(f => f.PTGT == m.ITGT || f.PTGT == m.PTGT))))
                        (mesh.ITGT == from.PTGT ? (Action<double, double, double>)mesh.ATRT : mesh.ITRT)(from.MGRT, -from.LTRT, cycles * from.MGRT / speed);
                    cases.Add(configuration.ZDGT(load, item is OTD ? GearSetModes.BevelLTCA : item is VQM ? GearSetModes.MicroGeometry : GearSetModes.CylindricalManufacturingPowerFlow));
                }
                if (cases.Count < 2)
                    return cases.FirstOrDefault();
                KKG dutyCycle = configuration.SDGT("Duty Cycle");
                cases.ForEach(dutyCycle.FGO);
                return dutyCycle;
            }
            if ((item is XYM || item is CYM) && step == "drawing")
            {
                if (item is TCD)
                    LicensingException.P(UVL.ProcessSimulation); // a process simulation's drawings are its run's, which its licence refuses (TCD.XNET)
                // The drawings the object offers by name (AvailableDrawings; AvailableContinuousAnimatableDrawings, drawn at a phase), listed with
                // their options, or the one named drawn (CreateDrawable, CreateContinuousAnimatableDrawing) with the options named after it, else those on by default.
                Func<string, object[], object> call = (member, arguments) => item.GetType().GetMethod(member)?.Invoke(item, arguments) ?? item.GetType().GetProperty(member)?.GetValue(item);
                var still = (List<string>)call("AvailableDrawings", null) ?? new List<string>();
                var animated = (List<string>)call("AvailableContinuousAnimatableDrawings", null) ?? new List<string>();
                Func<string, IEnumerable<LYM>> options = name => (IEnumerable<LYM>)call(still.Contains(name) ? "OptionsForDrawing" : "OptionsForContinuousAnimatableDrawing", new object[] { name });
                Func<string, string> listed = name => ": " + string.Join(", ", options(name).Select(o => o.UT + (o.Selected ? " (on)" : "")));
                if (i + 1 == steps.Length)
                    return still.Select(name => name + listed(name)).Concat(animated.Select(name => name + " PHASE" + listed(name))).ToList();
                string drawing = steps[i + 1];
                if (!still.Contains(drawing) && !(animated.Contains(drawing) && i + 2 < steps.Length && double.TryParse(steps[i + 2], NumberStyles.Float, CultureInfo.InvariantCulture, out _)))
                    throw new ArgumentException("no drawing " + drawing + " on " + Name(item) + "; the drawings are: " + string.Join(", ", still.Concat(animated.Select(name => name + " PHASE"))));
                i++;
                double? phase = still.Contains(drawing) ? (double?)null : Number(steps[++i]);
                List<LYM> offered = options(drawing).ToList();
                var named = new List<string>();
                for (; i + 1 < steps.Length && offered.Select(o => o.UT).Contains(steps[i + 1]); i++)
                    named.Add(steps[i + 1]);
                string[] selected = (named.Count > 0 ? named : offered.Where(o => o.Selected).Select(o => o.UT)).ToArray();
                return phase == null ? call("CreateDrawable", new object[] { drawing, selected }) : call("CreateContinuousAnimatableDrawing", new object[] { drawing, phase.Value, selected });
            }
            if (item is DZU drawnGear && step == "dxf")
                return drawnGear.GSFT.LXAT().Entities; // the gear drawing's DXF model (ERM): the outlines of its teeth, in the drawing's length unit
            if (item is ODD flankPinion && step == "flanks" && i + 1 < steps.Length)
            {
                // The four flank files of the pinion's and wheel's concave and convex flanks from manufacturing (ODD.FWMT), as they are named in the folder.
                string folder = steps[++i];
                List<string> files = new[] { "Pinion Concave.txt", "Wheel Convex.txt", "Pinion Convex.txt", "Wheel Concave.txt" }.Select(name => HEV.FT(folder, name)).ToList();
                flankPinion.FWMT(folder, false);
                return files;
            }
            if (item is DED roughSettings && step == "optimise" && i + 1 < steps.Length)
            {
                // The pinion's rough settings optimised to a target stock (DED.LGET: blank offset, increment, reference cone
                // distance and spiral angle), which nothing else in the program runs.
                roughSettings.LGET(Number(steps[++i]));
                return roughSettings;
            }
            if (item is UXG optimised && step == "optimise")
            {
                // The design's own optimiser of the rating (ZHL: a spiral bevel set's SAG, a hypoid set's KNG), run on one initial design.
                using (HRG setOptimiser = optimised.MFW.ZHL(optimised))
                    return setOptimiser.VU(1).UT[0].UT.MJY();
            }
            if (item is PWU pair && step == "ldp" && i + 1 < steps.Length)
            {
                // The LDP import (VQM(PWU, WKV)), keeping the measured flanks active; the set holds the new micro geometry and uses it.
                if (!System.IO.File.Exists(steps[i + 1]))
                    throw new System.IO.FileNotFoundException("no LDP file " + steps[i + 1]);
                var import = new WKV { IV = true, AV = true, XV = steps[++i], FV = i + 1 < steps.Length && System.IO.File.Exists(steps[i + 1]) ? steps[++i] : null };
                var micro = new VQM(pair, import);
                pair.SWKT(micro);
                pair.IKL = micro;
                return micro;
            }
            if (item is PWU fcaSet && step == "fca" && i + 1 < steps.Length)
            {
                // The FCA import (LYU): the gears on basic rack geometry, each reads the FCA input (IYU.SIFT), and the configuration made from it becomes their geometry.
                var import = new LYU(fcaSet);
                import.EPFT();
                var input = new MCV(steps[++i]);
                foreach (IYU gear in import.NTGT)
                    gear.SIFT(input);
                import.JPFT(MastaAPIUtility.TaskProgress.NullTaskProgress);
                return fcaSet.NTGT[0].KSFT.FORT.LPFT;
            }
            if (item is PEU optimiser && step == "search")
            {
                // The design space search over the optimiser's strategy (nothing else in the program runs it); 'Reset Charts' then charts it.
                optimiser.VYV(CALLEMEX.MastaAPIUtility.TaskProgress.NullTaskProgress);
                return optimiser;
            }
            if (item is LLG macroRating && step == "macro")
                return macroRating.JKUT(true, true, true); // the macro geometry optimiser (GUM) of a duty cycle, over helix, pressure angle and module
            if ((item is JKD || item is KKD) && step == "cutter" && i + 1 < steps.Length && (steps[i + 1] == "rough" || steps[i + 1] == "finish"))
            {
                // A suitable new rough or finish cutter of the gear (JKD.JQET), as its cutter simulation's "creating new suitable" fix makes it,
                // or of each gear of a set's configuration; a roughing or finishing method named after it (Shaping, FormWheelGrinding, ...) is set first.
                bool rough = steps[++i] == "rough";
                object method = i + 1 < steps.Length ? Argument(steps[i + 1], rough ? typeof(CylindricalMftRoughingMethods) : typeof(CylindricalMftFinishingMethods)) : null;
                i += method == null ? 0 : 1;
                foreach (JKD gearConfig in item is KKD setConfig ? setConfig.NTGT.ToArray() : new[] { (JKD)item })
                {
                    if (method != null && rough) gearConfig.PEET = (CylindricalMftRoughingMethods)method;
                    if (method != null && !rough) gearConfig.LYHT = (CylindricalMftFinishingMethods)method;
                    if ((rough || gearConfig.LYHT != CylindricalMftFinishingMethods.None) && !gearConfig.JQET(rough)) // an unfinished gear has no finish cutter
                        throw new InvalidOperationException("no suitable cutter can be made: " + Name(gearConfig) + " has errors");
                }
                return item;
            }
            if (item is JKD filletGear && step == "fillet" && i + 1 < steps.Length && Argument(steps[i + 1], typeof(FilletOptimisationMethods)) is FilletOptimisationMethods filletMethod)
            {
                // The rough cutter's fillet optimisation (PRD) on a copy of the configuration by the method (ISO, WorstISO); its HTML report,
                // or, before 'drawing', the optimiser itself, left undisposed for its drawings.
                bool drawn = ++i + 1 < steps.Length && steps[i + 1] == "drawing";
                var optimisation = new PRD(filletGear) { WMET = filletMethod };
                using (drawn ? null : optimisation)
                {
                    optimisation.OMET(MastaAPIUtility.TaskProgress.NullTaskProgress);
                    return drawn ? (object)optimisation : optimisation.CGHT;
                }
            }
            if (item is RQU feMesh && step == "apdl" && i + 1 < steps.Length)
                return feMesh.PCRT(Number(steps[++i]), ((PWU)feMesh.QTGT.MFW).IKL); // the mesh FE model's ANSYS script at a drive angle (rad)
            if (item is PWU tiffSet && step == "tiff" && i + 3 < steps.Length)
            {
                // TIFF of the pinion on the set's loaded tooth contact (the micro geometry's analysis) of one load case.
                var load = (HUU)tiffSet.GHL();
                ((SDU)load.Meshes[0]).ATRT(Number(steps[i + 1]), Number(steps[i + 2]), Number(steps[i + 3]));
                var contact = (NDU)tiffSet.IKL.ZDGT(load, GearSetModes.MicroGeometry);
                contact.WXW();
                NKG tiff = ((GCG)contact.NBQT.PCW(tiffSet.NTGT[0], -1)).EUGT;
                tiff.FT(MastaAPIUtility.TaskProgress.NullTaskProgress);
                i += 3;
                return tiff;
            }
            if (item is DCU lubricated && step == "lubricant" && i + 1 < steps.Length)
            {
                // The set's lubrication detail (its design group's, JRG.YUB), chosen from the database by name, as the design file names it.
                lubricated.CDGT.YUB = PXP.Instance.FCV(steps[++i]) ?? throw new ArgumentException("no lubrication detail " + steps[i] + "; the details are: " + string.Join(", ", PXP.Instance.XCV.Select(Name)));
                return lubricated;
            }
            if (step == "set" && i + 2 < steps.Length)
            {
                // An input of the object reached, by its label or name (a path of them, 'Rough Cutter/Number of Gashes'), set to the
                // word that follows (a number, a flag, a choice's name); the steps go on from the object reached.
                // Each name of the path is refused where a step to it would be (a licensed feature).
                string[] path = steps[i + 1].Split('/');
                object owner = path.Take(path.Length - 1).Aggregate(item, (o, name) =>
                    (Property(o, name) is PropertyInfo through ? Reached(through, o) : null) ?? throw new ArgumentException("no " + name + " on " + Name(o)));
                PropertyInfo setting = Property(owner, path.Last());
                if (setting == null || !Licensed(setting).CanWrite)
                    throw new ArgumentException("no input " + path.Last() + " on " + Name(owner));
                object value = Choice(steps[i + 2], setting.PropertyType, () => setting.GetValue(owner)) ?? Argument(steps[i + 2], setting.PropertyType);
                setting.SetValue(owner, value ?? throw new ArgumentException(steps[i + 2] + " is no " + setting.PropertyType.Name));
                i += 2;
                return item;
            }
            if (item is DCU && Enum.IsDefined(typeof(GearSetModes), step))
                return ((DCU)item).GetInjection((GearSetModes)Enum.Parse(typeof(GearSetModes), step));
            if (item is IEnumerable items && !(item is string))
            {
                object[] all = items.Cast<object>().ToArray();
                object found = all.FirstOrDefault(x => Name(x) == step) ?? (int.TryParse(step, out int index) && index >= 0 && index < all.Length ? all[index] : null);
                if (found != null)
                    return found;
            }
            PropertyInfo property = Property(item, step) ?? item.GetType().GetProperties().FirstOrDefault(p => Api(p) == step);
            if (property != null)
            {
                object value = Reached(property, item);
                if (value == null)
                    throw new InvalidOperationException("nothing is set");
                if (value is AOV button)
                    button.Perform();
                else if (value is JOV command)
                    command.Action(null);
                else
                    return value is Func<object> drawing ? drawing() : value;
                return item;
            }
            foreach (MethodInfo method in item.GetType().GetMethods().Where(m => Api(m) == step).OrderByDescending(m => m.GetParameters().Length))
            {
                int next = i;
                var arguments = new List<object>();
                foreach (ParameterInfo parameter in method.GetParameters())
                {
                    object argument = next + 1 < steps.Length ? Argument(steps[next + 1], parameter.ParameterType) : null;
                    if (argument == null && !parameter.IsOptional)
                        break;
                    arguments.Add(argument ?? parameter.DefaultValue);
                    next += argument == null ? 0 : 1;
                }
                if (arguments.Count < method.GetParameters().Length)
                    continue;
                i = next;
                object result = method.Invoke(item, arguments.ToArray());
                return method.ReturnType == typeof(void) ? item : result;
            }
            return null;
        }

        // A process simulation is run, as its Update button runs it, before it is read (TCD.XNET, behind its licence check).
        private static void Update(object item)
        {
            if (item is TCD simulation && !simulation.FNET)
                simulation.XNET(MastaAPIUtility.TaskProgress.NullTaskProgress);
        }

        private static double Number(string word) => double.Parse(word, NumberStyles.Float, CultureInfo.InvariantCulture);

        // A word as a value of the type, or null when it is none.
        private static object Argument(string word, Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            try
            {
                return type.IsEnum ? Enum.Parse(type, word) : Convert.ChangeType(word, type, CultureInfo.InvariantCulture);
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is ArgumentException || e is OverflowException)
            {
                return null;
            }
        }

        // A word as the choice of that name in a choice list (EnumWithSelectedValue) of the same choices as the current one, or null.
        private static object Choice(string word, Type type, Func<object> current)
        {
            if (!type.IsGenericType || type.GetGenericTypeDefinition() != typeof(Utility.Property.EnumWithSelectedValue<>) || !(current() is object list))
                return null;
            var available = (IEnumerable)type.GetProperty("AvailableValues").GetValue(list);
            object choice = available.Cast<object>().FirstOrDefault(x => x.ToString() == word)
                ?? throw new ArgumentException(word + " is not one of " + string.Join(", ", available.Cast<object>()));
            return Activator.CreateInstance(type, choice, available);
        }

        // Prints the SFL-labelled properties of an object, less those it lists as invalid or hidden (an object that lists them all is its
        // name alone); those tied to licensed features show only when licensed. A property whose value is itself such an object, or a
        // list of them, is printed under its label, each object once; buttons print as [button].
        private static void Print(string title, object item, string indent, List<object> printed)
        {
            Console.WriteLine(indent + "[" + title + "]");
            printed.Add(item);
            ICollection<string> notReported = NotReported(item);
            if (notReported == null)
                return; // an object none of whose properties can be reported is its name alone
            // An object without labels prints as its value, or its public properties that hold plain values.
            if (!Labelled(item).Any())
                foreach (string line in Plain(item.GetType()) || item is IEnumerable ? new[] { Text(item) } : item.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                    .Where(p => p.GetIndexParameters().Length == 0 && Plain(p.PropertyType)).Select(p => p.Name + " = " + Text(Value(p, item))))
                    Console.WriteLine(indent + "  " + line);
            foreach (PropertyInfo property in Labelled(item).Where(p => !notReported.Contains(p.Name)))
            {
                SFL label = Label(property);
                if (label.Features.Length > 0 && !label.Features.Any(feature => WOL.CT(feature)))
                    continue;
                object value = Value(property, item);
                Console.WriteLine(indent + "  " + label.Name + (string.IsNullOrEmpty(label.Symbol) ? "" : " [" + label.Symbol + "]") + " = " + (IsButton(value) ? "[button]" : Text(value)));
                // A list of designs or of a search's candidates prints as its count: each is a step away.
                foreach (object inner in value is IEnumerable list && !(value is string) ? list.Cast<object>().Where(x => !IsDesign(x)) : new[] { value })
                    if (inner != null && !IsButton(inner) && Labelled(inner).Any() && !printed.Any(x => ReferenceEquals(x, inner)))
                        Print(Name(inner), inner, indent + "    ", printed);
            }
        }

        // The names of the properties that the object lists as not to be reported, invalid now or hidden; null where it lists all as invalid.
        private static ICollection<string> NotReported(object item) =>
            item is CALLEMEXObjectBase reportable ? (reportable.AllPropertiesAreInvalid ? null : reportable.InvalidReportablePropertyStrings.Concat(reportable.HiddenReportablePropertyStrings).ToList())
            : item is OQG planets ? (planets.AllPropertiesAreInvalid ? null : planets.InvalidReportablePropertyStrings.Concat(planets.HiddenReportablePropertyStrings).ToList())
            : new List<string>();

        private static bool IsDesign(object item)
        {
            for (Type type = item?.GetType(); type != null; type = type.BaseType)
                if (type == typeof(DCU) || type.IsGenericType && type.GetGenericTypeDefinition() == typeof(OMU<,>))
                    return true;
            return false;
        }

        private static bool Plain(Type type) => type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal);

        // The value of a property, or the reason it cannot be worked out in brackets.
        private static object Value(PropertyInfo property, object item)
        {
            try
            {
                return property.GetValue(item);
            }
            catch (TargetInvocationException e)
            {
                return "(" + e.InnerException?.Message + ")";
            }
        }

        private static string Text(object value) =>
            value is IEnumerable list && !(value is string) ? list.Cast<object>().Count() + " items" : Convert.ToString(value, CultureInfo.InvariantCulture);
    }
}
