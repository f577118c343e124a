/*
 * Keeps a per-set layer of gear and mesh objects over one DCU object held in `real`, built either
 * by walking the DCU's gears and meshes or from XML written by `ZHV`/`AddExtraXmlTo`. When built
 * from a DCU, extra clone entries can be added per gear and per mesh, told apart by `UTGT` and
 * `DTGT` indices. Lookups (`RGGT`, `FGGT`, `PCW`) match entries by gear id and those indices.
 * Copies are made by writing this set to XML and rebuilding the same runtime type against another
 * DCU, then `YHV` carries per-gear state across. A static tracker can record live instances with
 * their creation stack traces, and `Dispose` removes an instance from it.
 */
namespace CALLEMEX
{
    [System.ComponentModel.Description("Abstract Gear Set Shadow")]
    public abstract class YRG : CALLEMEX.Utility.CALLEMEXNameableObject, XYM, CYM, RYM, System.IDisposable, IUL, CUL, QUL, RUL, CLV
    {
        /// <summary>
        /// Set once by SetReal; both public constructors call SetReal before anything reads gears
        /// or meshes through it.
        /// </summary>
        private DCU real;

        [BJV("UsePlanetaryDuplicates")]
        private readonly bool usePlanetaryDuplicates;

        /// <summary>
        /// Holds originals and their clones in one flat list; HDGT may reorder it after
        /// construction.
        /// </summary>
        private System.Collections.Generic.List<NRG> gears = new System.Collections.Generic.List<NRG>();

        private System.Collections.Generic.List<ORG> meshes = new System.Collections.Generic.List<ORG>();

        /// <summary>
        /// Name override; when empty, Name falls back to the DCU's name, and only a non-empty value
        /// is written to XML.
        /// </summary>
        protected string P = string.Empty;

        /// <summary>
        /// When true, Dispose leaves the instance in instanceTracker.
        /// </summary>
        private static bool skipUntrackOnDispose;

        private bool isDisposed;

        [BJV("Id")]
        private System.Guid id = System.Guid.NewGuid();

        private bool countAsLive = true;

        private static readonly APL<YRG> instanceTracker = new APL<YRG>("Abstract Gear Set Shadows", true, true);

        /// <summary>
        /// Tracking starts out on only when YHW.RT reports a test assembly, NBO.P is true and the
        /// process is 64-bit; OGGT can change it later.
        /// </summary>
        private static bool trackInstances = YHW.RT(CMV.HD) == Utility.Reflection.AssemblyType.Test && NBO.P && System.Environment.Is64BitProcess;

        public abstract ORG HTV(CCU P);

        public abstract NRG HTV(JCU P);

        protected abstract NRG TTV(System.Xml.XmlElement P, JCU TT);

        protected abstract ORG GTV(System.Xml.XmlElement P, CCU TT);

        private YRG()
        {
            // Read at construction time, so instances created while OGGT is false are never added
            // to the tracker and never show up in LGGT, WGGT or YGGT.
            if (YRG.OGGT)
            {
                this.TrackInstance();
            }
        }

        /// <summary>
        /// TT is stored as usePlanetaryDuplicates and decides whether the DTGT-indexed duplicates
        /// are created here and matched in later lookups.
        /// </summary>
        protected YRG(DCU P, bool TT)
            : this()
        {
            this.usePlanetaryDuplicates = TT;
            this.SetReal(P);
            foreach (JCU j in P.NTGT)
            {
                this.Gears.Add(this.HTV(j));
                // For each JCU, one entry built from it is added first. When BHV is true and ETGT
                // is set, EBRT clones follow with UTGT 0 to EBRT-1; for example EBRT 2 gives three
                // entries for that gear.
                if (this.BHV && j.ETGT)
                {
                    for (int i = 0; i < j.EBRT; i++)
                    {
                        NRG gearClone = this.HTV(j);
                        gearClone.UTGT = i;
                        this.Gears.Add(gearClone);
                    }
                }

                // This block runs after the ETGT block, so one JCU can get both kinds of clone.
                // The entry picked by VUV.WT gets DTGT 0 and VTL-1 more entries follow with DTGT 1
                // upward; VTL 3 adds two entries with DTGT 1 and 2.
                if (TT && j.OTL)
                {
                    VUV.WT<NRG>(this.Gears).DTGT = 0;
                    for (int i = 0; i < j.VTL - 1; i++)
                    {
                        NRG planetaryClone = this.HTV(j);
                        planetaryClone.DTGT = i + 1;
                        this.Gears.Add(planetaryClone);
                    }
                }
            }

            foreach (CCU mesh in P.JTGT)
            {
                this.Meshes.Add(this.HTV(mesh));
                // Meshes get only the DTGT duplicates; there is no UTGT cloning for meshes.
                if (TT && mesh.OTL)
                {
                    VUV.WT<ORG>(this.Meshes).DTGT = 0;
                    for (int i2 = 0; i2 < mesh.VTL - 1; i2++)
                    {
                        ORG meshClone = this.HTV(mesh);
                        meshClone.DTGT = i2 + 1;
                        this.Meshes.Add(meshClone);
                    }
                }
            }

            // Sorting happens only after all gears and meshes exist, so the clones are placed by
            // the order HDGT reads from the DCU.
            this.HDGT();
        }

        protected YRG(System.Xml.XmlElement P, DCU TT)
            : this()
        {
            // SetReal must come before KUL.JT because ReadAdditionalXml resolves gear and mesh ids
            // through `real`.
            this.SetReal(TT);
            KUL.JT(this, P, null);
        }

        public virtual bool BHV
        {
            get
            {
                return true;
            }
        }

        public virtual void ReadAdditionalXml(System.Xml.XmlElement element, CALLEMEX.MastaAPIUtility.TaskProgress progress)
        {
            QTV qtv = HRV.HG(element.OwnerDocument);
            // Both lists are replaced rather than appended to, so anything already present is
            // dropped from the lists without being disposed.
            this.gears = new System.Collections.Generic.List<NRG>();
            this.meshes = new System.Collections.Generic.List<ORG>();
            if (element.HasAttribute("Name"))
            {
                this.Name = HRV.ReadAttribute<string>(element, "Name");
            }

            System.Xml.XmlElement xmlElement = element["Gears"];
            using (System.Collections.Generic.IEnumerator<System.Xml.XmlElement> enumerator = System.Linq.Enumerable.Cast<System.Xml.XmlElement>(xmlElement).GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    System.Xml.XmlElement element2 = enumerator.Current;
                    // Each stored gear is bound to the JCU that the DCU's GWRT returns for its
                    // GearID attribute.
                    JCU jcu = this.real.GWRT(HRV.ReadAttribute<int>(element2, "GearID"));
                    this.gears.Add(this.TTV(element2, jcu));
                }
            }

            System.Xml.XmlElement xmlElement2 = element["Meshes"];
            using (System.Collections.Generic.IEnumerator<System.Xml.XmlElement> enumerator2 = System.Linq.Enumerable.Cast<System.Xml.XmlElement>(xmlElement2.ChildNodes).GetEnumerator())
            {
                while (enumerator2.MoveNext())
                {
                    System.Xml.XmlElement element3 = enumerator2.Current;
                    int aID = HRV.ReadAttribute<int>(element3, "GearAID");
                    int bID = HRV.ReadAttribute<int>(element3, "GearBID");
                    // A missing CloneIDA or CloneIDB attribute reads as -1 before the ids are
                    // passed to the DCU's FGGT.
                    int cloneIDA;
                    if (!HRV.VT<int>(element3, "CloneIDA", out cloneIDA))
                    {
                        cloneIDA = -1;
                    }

                    int cloneIDB;
                    if (!HRV.VT<int>(element3, "CloneIDB", out cloneIDB))
                    {
                        cloneIDB = -1;
                    }

                    CCU cCU = this.MFW.FGGT(aID, bID, cloneIDA, cloneIDB);
                    this.meshes.Add(this.GTV(element3, cCU));
                }
            }
        }

        /// <summary>
        /// Writes this set through KUL.MT under the element name from SHV; MJY(DCU, RQV) reads back
        /// the element with that same name.
        /// </summary>
        public virtual void ZHV(System.Xml.XmlNode P)
        {
            KUL.MT(this, P, this.SHV, null, false, false);
        }

        /// <summary>
        /// Subclasses overriding this change the XML element name on both the write side and the
        /// read side.
        /// </summary>
        protected virtual string SHV
        {
            get
            {
                return "AbstractSetShadow";
            }
        }

        public void AddExtraXmlTo(System.Xml.XmlElement setElement, CALLEMEX.MastaAPIUtility.TaskProgress progress, bool forComparison = false, bool isAutoSave = false)
        {
            System.Xml.XmlElement xmlElement = HRV.WT(setElement, "Gears");
            System.Xml.XmlElement xmlElement2 = HRV.WT(setElement, "Meshes");
            foreach (NRG nrg in this.Gears)
            {
                nrg.ZHV(xmlElement);
            }

            foreach (ORG org in this.Meshes)
            {
                org.ZHV(xmlElement2);
            }

            // The name is written only when P was set explicitly, so a name inherited from the DCU
            // is not stored and is read back from the DCU instead.
            if (!string.IsNullOrEmpty(this.P))
            {
                HRV.NT(setElement, "Name", this.Name);
            }

            // Extension point that runs after the base content is written; the base does nothing
            // here.
            this.YGO(setElement);
        }

        protected virtual void YGO(System.Xml.XmlElement P)
        {
        }

        /// <summary>
        /// Like FHL and STGT, builds a DCU with one of the DCU's MJY, FHL or XHL methods and then
        /// copies this set onto it.
        /// </summary>
        public YRG MJY()
        {
            return this.MJY(MFW.MJY(false));
        }

        public YRG FHL(bool P)
        {
            return this.MJY(MFW.FHL(P));
        }

        public YRG STGT(bool P)
        {
            return this.MJY(MFW.XHL(P));
        }

        /// <summary>
        /// The first RQV is passed as the XML holder for the copy, so this overload does not create
        /// or dispose one of its own.
        /// </summary>
        public YRG MJY(RQV P, RQV TT, bool GT)
        {
            return this.MJY(MFW.MJY(TT, GT), P);
        }

        public bool HGGT
        {
            get
            {
                return this.usePlanetaryDuplicates;
            }
        }

        /// <summary>
        /// The temporary RQV receives this set's XML and is disposed once the copy exists, so the
        /// copy must not keep references into it.
        /// </summary>
        public YRG MJY(DCU P)
        {
            YRG result;
            using (RQV rqv = new RQV())
            {
                RQV rqv2 = rqv;
                this.ZHV(rqv2.UD);
                result = this.MJY(P, rqv2);
            }

            return result;
        }

        public YRG MJY(DCU P, RQV TT)
        {
            System.Xml.XmlElement xmlElement = TT.UD[this.SHV];
            // Reflection calls the (XmlElement, DCU) constructor of the runtime type, so each
            // concrete subclass needs a constructor with exactly that parameter shape; Activator
            // throws if none exists.
            YRG yrg = (YRG)System.Activator.CreateInstance(base.GetType(), new object[] { xmlElement, P });
            this.YHV(yrg);
            return yrg;
        }

        /// <summary>
        /// Each gear finds its counterpart in P by id, DTGT and UTGT and passes it to its own YHV;
        /// meshes are not visited here.
        /// </summary>
        protected void YHV(YRG P)
        {
            foreach (NRG nrg in this.Gears)
            {
                nrg.YHV(P.RGGT(nrg.HYTT, nrg.DTGT, nrg.UTGT));
            }
        }

        /// <summary>
        /// Throws on a second call so a set is bound to one DCU; MSTT here and ESTT in UTV are the
        /// calls that pass this set to that DCU.
        /// </summary>
        private void SetReal(DCU P)
        {
            if (this.real != null)
            {
                throw new System.InvalidOperationException("Real is already set on GearSetDesignShadow");
            }

            this.real = P;
            this.real.MSTT(this);
        }

        public DCU MFW
        {
            get
            {
                return this.real;
            }
        }

        /// <summary>
        /// Gives the set a new identity; the id otherwise stays the Guid created with the instance
        /// unless HOO assigns one.
        /// </summary>
        protected void GGGT()
        {
            this.id = System.Guid.NewGuid();
        }

        public System.Guid HOO
        {
            get
            {
                return this.id;
            }

            set
            {
                this.id = value;
            }
        }

        /// <summary>
        /// Builds a new list on each call, holding the gears whose WCW is false.
        /// </summary>
        public System.Collections.Generic.List<NRG> DGGT
        {
            get
            {
                System.Collections.Generic.List<NRG> list = new System.Collections.Generic.List<NRG>();
                foreach (NRG nrg in this.Gears)
                {
                    if (!nrg.WCW)
                    {
                        list.Add(nrg);
                    }
                }

                return list;
            }
        }

        public System.Collections.Generic.List<NRG> Gears
        {
            get
            {
                return this.gears;
            }
        }

        /// <summary>
        /// Hands Meshes and the WCW predicate to VUV.BT; the result is whatever that helper yields.
        /// </summary>
        public System.Collections.Generic.IEnumerable<ORG> UGGT
        {
            get
            {
                return VUV.BT<ORG>(this.Meshes, (ORG P) => P.WCW);
            }
        }

        public System.Collections.Generic.List<ORG> Meshes
        {
            get
            {
                return this.meshes;
            }
        }

        public void MGGT(JCU P)
        {
            this.Gears.Add(this.HTV(P));
        }

        public void EGGT(JCU P, int TT)
        {
            // ToList materialises the lazy CGGT results first, because removing from Gears while
            // that iterator is still running would throw.
            foreach (NRG nrg in System.Linq.Enumerable.ToList<NRG>(this.CGGT(P, TT)))
            {
                this.Gears.Remove(nrg);
                nrg.Dispose();
            }
        }

        public void JGGT(CCU P)
        {
            this.Meshes.Add(this.HTV(P));
        }

        /// <summary>
        /// Same snapshot reasoning as EGGT; here each mesh is disposed before it is removed.
        /// </summary>
        public void QGGT(CCU P)
        {
            foreach (ORG org in System.Linq.Enumerable.ToList<ORG>(this.CGGT(P)))
            {
                org.Dispose();
                this.Meshes.Remove(org);
            }
        }

        /// <summary>
        /// Matches on the JCU's HYTT, ignoring clone indices, and returns the first match or null.
        /// </summary>
        public NRG RGGT(int P) => this.Gears.Find(nrg => nrg.MFW.HYTT == P);

        public NRG RGGT(int P, int TT)
        {
            return this.RGGT(P, 0, TT);
        }

        /// <summary>
        /// The DTGT check applies only when the gear has OTL and HGGT is on, and the UTGT check
        /// only when the gear has ETGT and BHV is true. With HGGT off, RGGT(5, 2, 1) ignores the 2
        /// and returns the first id-5 gear whose UTGT is 1. Returns null when nothing matches.
        /// </summary>
        public NRG RGGT(int P, int TT, int GT)
        {
            foreach (NRG nrg in this.Gears)
            {
                if (nrg.MFW.HYTT == P && (!nrg.OTL || !this.HGGT || TT == nrg.DTGT) && (!nrg.ETGT || !this.BHV || GT == nrg.UTGT))
                {
                    return nrg;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the meshes that have P as either ITGT or PTGT; Contains keeps a mesh from being
        /// added twice.
        /// </summary>
        public System.Collections.Generic.List<ORG> KGGT(NRG P)
        {
            System.Collections.Generic.List<ORG> list = new System.Collections.Generic.List<ORG>();
            foreach (ORG org in this.Meshes)
            {
                if (!list.Contains(org) && (org.ITGT == P || org.PTGT == P))
                {
                    list.Add(org);
                }
            }

            return list;
        }

        /// <summary>
        /// The PCW overloads find, in this set, the entry that corresponds to a gear or mesh by id
        /// and clone indices, for example one taken from another set.
        /// </summary>
        public NRG PCW(NRG P)
        {
            return this.PCW(P.MFW, P.DTGT, P.UTGT);
        }

        public ORG PCW(ORG P)
        {
            return this.PCW(P.MFW, P.DTGT);
        }

        /// <summary>
        /// TT is passed on as the clone index GT of the three-argument RGGT with DTGT 0, not as a
        /// DTGT.
        /// </summary>
        public NRG PCW(JCU P, int TT)
        {
            return this.RGGT(P.HYTT, TT);
        }

        /// <summary>
        /// Lazy iterator: it reads Gears only when enumerated, and it compares UTGT exactly without
        /// the OTL/ETGT exceptions that RGGT applies.
        /// </summary>
        public System.Collections.Generic.IEnumerable<NRG> CGGT(JCU P, int TT)
        {
            foreach (NRG nrg in this.Gears)
            {
                if (nrg.HYTT == P.HYTT && nrg.UTGT == TT)
                {
                    yield return nrg;
                }
            }
        }

        public NRG PCW(JCU P, int TT, int GT)
        {
            return this.RGGT(P.HYTT, TT, GT);
        }

        public ORG PCW(CCU P)
        {
            return this.PCW(P, 0);
        }

        /// <summary>
        /// Uses the CCU's own gear ids and FTGT/XTGT values, and TT as the duplicate index.
        /// </summary>
        public ORG PCW(CCU P, int TT)
        {
            return this.FGGT(P.ITGT.HYTT, P.PTGT.HYTT, P.FTGT, P.XTGT, TT);
        }

        public System.Collections.Generic.IEnumerable<ORG> CGGT(CCU P)
        {
            foreach (ORG org in this.Meshes)
            {
                if (org.ITGT.HYTT == P.ITGT.HYTT && org.PTGT.HYTT == P.PTGT.HYTT && org.FTGT == P.FTGT && org.XTGT == P.XTGT)
                {
                    yield return org;
                }
            }
        }

        /// <summary>
        /// -1 as the duplicate index accepts any duplicate, so the first matching mesh in list
        /// order is returned.
        /// </summary>
        public ORG FGGT(int P, int TT, int GT, int DT)
        {
            return this.FGGT(P, TT, GT, DT, -1);
        }

        public ORG FGGT(int P, int TT, int GT, int DT, int UT)
        {
            foreach (ORG org in this.Meshes)
            {
                // A mesh matches in either direction, with FTGT and XTGT swapped when the ids are
                // reversed. A mesh from gear 4 to gear 7 with FTGT 0 and XTGT 1 is also found by
                // FGGT(7, 4, 1, 0).
                if ((org.ITGT.HYTT == P && org.PTGT.HYTT == TT && org.MFW.FTGT == GT && org.MFW.XTGT == DT) || (org.ITGT.HYTT == TT && org.PTGT.HYTT == P && org.MFW.FTGT == DT && org.MFW.XTGT == GT))
                {
                    // The DTGT check is skipped when the mesh lacks OTL, when HGGT is off, or when
                    // UT is -1.
                    if (!org.OTL || !this.HGGT || UT == org.DTGT || UT == -1)
                    {
                        return org;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the list position, which HDGT may change, or -1 when P is not in Meshes.
        /// </summary>
        public int VTGT(ORG P)
        {
            return this.Meshes.IndexOf(P);
        }

        protected virtual void DTV()
        {
        }

        public override string ToString()
        {
            return this.Name;
        }

        /// <summary>
        /// Any non-zero requirement value triggers the same full refresh; DTV is the hook that runs
        /// after it.
        /// </summary>
        public void XGGT(CALLEMEX.Utility.UpdateRequirements P)
        {
            if (P != 0)
            {
                this.IGGT();
                this.DTV();
            }
        }

        /// <summary>
        /// Only instances with this flag set are counted by YGGT and BGGT.
        /// </summary>
        public bool AGGT
        {
            get
            {
                return this.countAsLive;
            }

            set
            {
                this.countAsLive = value;
            }
        }

        public void IGGT()
        {
            // KWRT before the updates and RWRT(true) in the finally block are paired, so RWRT runs
            // even when an IOO call throws. Both are skipped once the set is disposed, while the
            // IOO calls still run.
            if (!this.ZGGT)
            {
                this.MFW.KWRT();
            }

            try
            {
                this.IOO();
                foreach (NRG nrg in this.Gears)
                {
                    nrg.IOO();
                }

                foreach (ORG org in this.Meshes)
                {
                    org.IOO();
                }
            }
            finally
            {
                if (!this.ZGGT)
                {
                    this.MFW.RWRT(true);
                }
            }
        }

        /// <summary>
        /// Process-wide switch read by every Dispose call.
        /// </summary>
        public static bool PGGT
        {
            get
            {
                return skipUntrackOnDispose;
            }

            set
            {
                skipUntrackOnDispose = value;
            }
        }

        /// <summary>
        /// Calls the tracker's BAL; it does not dispose any tracked instance.
        /// </summary>
        public static void NGGT()
        {
            YRG.instanceTracker.BAL();
        }

        public static bool OGGT
        {
            get
            {
                return trackInstances;
            }

            set
            {
                trackInstances = value;
            }
        }

        private void TrackInstance()
        {
            YRG.instanceTracker.FGO(this, System.Environment.StackTrace);
        }

        /// <summary>
        /// Each entry pairs a tracked set with the stack trace taken when it was tracked and a
        /// creation time.
        /// </summary>
        public static System.Collections.Generic.IReadOnlyList<System.Collections.Generic.KeyValuePair<YRG, (string stacktrace, System.DateTime creationTime)>> LGGT()
        {
            return YRG.instanceTracker.HTKG();
        }

        public static int WGGT
        {
            get
            {
                return YRG.instanceTracker.Count;
            }
        }

        /// <summary>
        /// Builds a new list on each call from the tracked keys whose AGGT is true, so untracked
        /// instances are never included.
        /// </summary>
        public static System.Collections.Generic.List<YRG> YGGT
        {
            get
            {
                return System.Linq.Enumerable.ToList<YRG>(System.Linq.Enumerable.Where<YRG>(YRG.instanceTracker.Keys, (YRG P) => P.AGGT));
            }
        }

        public static int BGGT
        {
            get
            {
                return YRG.YGGT.Count;
            }
        }

        public bool ZGGT
        {
            get
            {
                return this.isDisposed;
            }

            private set
            {
                this.isDisposed = value;
            }
        }

        /// <summary>
        /// Returns early after the first call. The flag is set before UTV, so a nested Dispose
        /// reached from UTV also returns at once.
        /// </summary>
        public void Dispose()
        {
            if (this.ZGGT)
            {
                return;
            }

            this.ZGGT = true;
            this.UTV(true);
            if (!YRG.PGGT)
            {
                YRG.instanceTracker.PWY(this);
            }

            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// UTV runs IGGT after ZGGT is already true, so this refresh skips the DCU's KWRT/RWRT
        /// pair. Gears and meshes are disposed but stay in their lists.
        /// </summary>
        protected virtual void UTV(bool P)
        {
            if (P)
            {
                this.NHL();
                this.IGGT();
                foreach (NRG nrg in this.Gears)
                {
                    nrg.Dispose();
                }

                foreach (ORG org in this.Meshes)
                {
                    org.Dispose();
                }

                if (this.real != null)
                {
                    this.MFW.ESTT(this);
                }
            }
        }

        public void NHL()
        {
        }

        /// <summary>
        /// Merges the results of AZRG from every gear and mesh, then the DCU's status when one is
        /// attached.
        /// </summary>
        protected override void updateStatus(HAL status)
        {
            foreach (NRG nrg in this.Gears)
            {
                status.FZRG(nrg.Status.AZRG());
            }

            foreach (ORG org in this.Meshes)
            {
                status.FZRG(org.Status.AZRG());
            }

            DCU mfw = this.MFW;
            if (mfw != null)
            {
                status.FZRG(mfw.Status);
            }
        }

        [SFL("Name", new UVL[] { })]
        public override string Name
        {
            get
            {
                if (!string.IsNullOrEmpty(this.P))
                {
                    return this.P;
                }

                if (this.MFW == null)
                {
                    return "Destroyed Shadow";
                }

                return this.MFW.Name;
            }

            // Setting Name triggers the full IGGT refresh; SGGT changes the same field without it.
            set
            {
                this.P = value;
                this.IGGT();
            }
        }

        public void SGGT(string P)
        {
            this.P = P;
        }

        /// <summary>
        /// This and the other drawing members pass through to the DCU, returning an empty result
        /// when the set is disposed or has no DCU.
        /// </summary>
        public System.Collections.Generic.List<LYM> OptionsForDrawing(string drawing)
        {
            if (this.ZGGT || this.MFW == null)
            {
                return new System.Collections.Generic.List<LYM>();
            }

            return this.MFW.OptionsForDrawing(drawing);
        }

        public VYM CreateDrawable(string drawingName, params string[] selectedDrawingOptions)
        {
            if (this.ZGGT || this.MFW == null)
            {
                return new VYM();
            }

            return this.MFW.CreateDrawable(drawingName, selectedDrawingOptions);
        }

        public System.Collections.Generic.List<string> AvailableDrawings
        {
            get
            {
                if (this.ZGGT || this.MFW == null)
                {
                    return new System.Collections.Generic.List<string>();
                }

                return this.MFW.AvailableDrawings;
            }
        }

        public System.Collections.Generic.List<string> AvailableContinuousAnimatableDrawings
        {
            get
            {
                if (this.ZGGT || this.MFW == null)
                {
                    return new System.Collections.Generic.List<string>();
                }

                return this.MFW.AvailableContinuousAnimatableDrawings;
            }
        }

        public VYM CreateContinuousAnimatableDrawing(string drawingName, double t, params string[] selectedDrawingOptions)
        {
            if (this.ZGGT || this.MFW == null)
            {
                return new VYM();
            }

            return this.MFW.CreateContinuousAnimatableDrawing(drawingName, t, selectedDrawingOptions);
        }

        public System.Collections.Generic.List<LYM> OptionsForContinuousAnimatableDrawing(string drawing)
        {
            if (this.ZGGT || this.MFW == null)
            {
                return new System.Collections.Generic.List<LYM>();
            }

            return this.MFW.OptionsForContinuousAnimatableDrawing(drawing);
        }

        public void HDGT()
        {
            // Sorting needs both a non-null LVRT and ETL set on the DCU; otherwise the
            // construction order is kept.
            if (this.MFW.LVRT == null)
            {
                return;
            }

            if (!this.MFW.ETL)
            {
                return;
            }

            System.Collections.Generic.List<System.Tuple<int, int>> gearOrder = this.MFW.LVRT.FHV;
            // List.Sort is not stable, so entries that compare equal may change their relative
            // order.
            this.gears.Sort((NRG first, NRG second) => this.CompareGears(first, second, gearOrder));
            System.Collections.Generic.List<BEG> meshOrder = this.MFW.LVRT.XHV;
            this.meshes.Sort((ORG first, ORG second) => this.CompareMeshes(first, second, meshOrder));
        }

        private int CompareGears(NRG first, NRG second, System.Collections.Generic.List<System.Tuple<int, int>> order)
        {
            // Two entries of the same gear that both have UTGT -1 are ordered by DTGT, so 0, 1 and
            // 2 come out in that order.
            if (first.HYTT == second.HYTT && first.UTGT == -1 && second.UTGT == -1)
            {
                return first.DTGT.CompareTo(second.DTGT);
            }

            // Other pairs are ordered by where the (HYTT, UTGT) tuple appears in the DCU's order
            // list. Tuple equality is by value, so IndexOf finds matching entries, and an unlisted
            // pair gives -1 and sorts first.
            return order.IndexOf(new System.Tuple<int, int>(first.HYTT, first.UTGT)).CompareTo(order.IndexOf(new System.Tuple<int, int>(second.HYTT, second.UTGT)));
        }

        /// <summary>
        /// Same position-in-list ordering, keyed on each mesh's ZTGT; meshes whose ZTGT is absent
        /// from the list sort first.
        /// </summary>
        private int CompareMeshes(ORG first, ORG second, System.Collections.Generic.List<BEG> order)
        {
            int num = order.IndexOf(first.ZTGT);
            int num2 = order.IndexOf(second.ZTGT);
            return num.CompareTo(num2);
        }

        /// <summary>
        /// Returns null once the set is disposed; otherwise defers to the virtual JTV.
        /// </summary>
        UZV CALLEMEX.CLV.JTV(CALLEMEX.Utility.Report.CustomReporterDisplayTypes P)
        {
            if (this.ZGGT)
            {
                return null;
            }

            return this.JTV(P);
        }

        public virtual UZV JTV(CALLEMEX.Utility.Report.CustomReporterDisplayTypes P)
        {
            return this;
        }

        /// <summary>
        /// Exposes the base Status under the API name given in the attribute.
        /// </summary>
        [YUL(ApiName = "Status")]
        public HAL GDGT
        {
            get
            {
                return base.Status;
            }
        }
    }
}
