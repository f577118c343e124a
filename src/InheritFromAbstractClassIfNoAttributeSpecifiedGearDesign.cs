/*
 * Provides an abstract base for gear design components that carry a serialized name, a
 * render-request event, validity queries and lazily built geometry drawings. Drawings are cached
 * under one of two keys, chosen by the cut-away flag, and are built on first request by the
 * overridable GetDefaultGeometryA. Dispose and RefreshPolo dispose whatever drawings are cached.
 * Validity queries read the stored Status when it is up to date. Otherwise they run
 * updateValidityMessage on a throwaway ValidityStatus and cache the result per query kind.
 * Subclasses supply the actual checks by overriding updateValidityMessage, which the sealed
 * updateStatus also calls for a full evaluation.
 */
namespace CALLEMEX
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq.Expressions;
    using System.Text;
    using System.Xml;
    using System.Xml.Linq;

    using CALLEMEX.Gears;
    using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
    using CALLEMEX.Materials.Efficiency;
    using CALLEMEX.Utility;
    using CALLEMEX.Utility.Translation;
    using CALLEMEX.UtilityGUI;

    [Description("Gear Design Component")]
    public abstract class GearDesignComponent : CALLEMEXNameableObject, IDisposable
    {
        /// <summary>
        /// Serialized under the key Name; new instances start as Component 1 until a name is
        /// assigned.
        /// </summary>
        [XmlSerialized("Name")]
        protected string _name = "Component 1";

        /// <summary>
        /// Raised by Render; DisposeEvents clears its subscribers.
        /// </summary>
        public event RenderRequestEventHandler RequestRenderEvent;

        [Category("Main")]
        [Nomenclature("Name")]
        [Browsable(false)]
        public override string Name
        {
            get => _name;

            set => _name = value;
        }

        /// <summary>
        /// GetGeometry and InvalidateGeometryCache spell these two keys as literals, so the
        /// literals must stay equal to these constants.
        /// </summary>
        private const string GeometryFullCutAwayCacheID = "Geometry";

        private const string GeometryCacheID = "GeometryNoCutAway";

        [NotReportable]
        public virtual void Dispose()
        {
            ReleaseGeometryCache();
        }

        private void ReleaseGeometryCache()
        {
            if (Cache.TryGetValue(GeometryCacheID, out object result))
            {
                ((Drawing)result).Dispose();
            }

            if (Cache.TryGetValue(GeometryFullCutAwayCacheID, out object result2))
            {
                ((Drawing)result2).Dispose();
            }
        }

        /// <summary>
        /// Raises RequestRenderEvent with this component as sender; with no subscribers nothing
        /// happens.
        /// </summary>
        public virtual void Render(RenderRequestEventArgs e)
        {
            if (RequestRenderEvent != null)
            {
                RequestRenderEvent(this, e);
            }
        }

        public ActionCommand GetRenderCommand(string description)
        {
            // The command calls invokeRequestRender, so running it goes through the virtual Render
            // and any override of it.
            return new ActionCommand(invokeRequestRender)
            {
                CommandDescription = description,
                CommandType = CommandType.Render,
            };
        }

        /// <summary>
        /// Builds a new command on each read, described by FullName.
        /// </summary>
        public ActionCommand RenderCommand => GetRenderCommand(FullName);

        public virtual string FullName => Name;

        public bool HasErrorsOrWarnings()
        {
            // When the stored Status is current it answers directly; otherwise a temporary check
            // runs and is cached under a query-specific key, so the three queries keep separate
            // results.
            if (base.IsStatusUpToDate)
            {
                return base.Status.HasErrorsOrWarnings;
            }

            ValidityStatus temporaryStatus = base.GetCachedStatus("HasErrorsOrWarningsStatus", checkErrorsOrWarnings);

            if (temporaryStatus.HasErrorsOrWarnings)
            {
                return true;
            }

            return false;
        }

        public bool IsValid()
        {
            return !HasErrors();
        }

        public bool HasErrors()
        {
            if (base.IsStatusUpToDate)
            {
                return base.Status.HasErrors;
            }

            ValidityStatus temporaryStatus = base.GetCachedStatus("HasErrorsStatus", checkErrors);

            if (temporaryStatus.HasErrors)
            {
                return true;
            }

            return false;
        }

        public bool HasWarnings()
        {
            if (IsStatusUpToDate)
            {
                return base.Status.HasWarnings;
            }

            ValidityStatus temporaryStatus = base.GetCachedStatus("HasWarningsStatus", checkWarnings);

            if (temporaryStatus.HasWarnings)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Sealed so every full status carries FullName as its report name and the render command
        /// as its information, linking a status entry back to a render of this component. The check
        /// runs with no early stop.
        /// </summary>
        protected sealed override void updateStatus(ValidityStatus status)
        {
            status.ReportName = FullName;
            status.Information = RenderCommand;
            updateValidityMessage(status, stopOnFirstError: false, stopOnFirstErrorOrWarning: false, isTemporaryStatus: false);
        }

        public void InvalidateGeometryCache()
        {
            // These literals match GeometryFullCutAwayCacheID and GeometryCacheID.
            Cache.AT("Geometry");
            Cache.AT("GeometryNoCutAway");
        }

        /// <summary>
        /// Empty by default, so a component that does not override it reports no errors or
        /// warnings. isTemporaryStatus is true only for the three private check methods.
        /// </summary>
        protected virtual void updateValidityMessage(HAL status, bool stopOnFirstError, bool stopOnFirstErrorOrWarning, bool isTemporaryStatus)
        {
        }

        /// <summary>
        /// Picks the cached drawing that matches the global cut-away setting in GuiSettings.
        /// </summary>
        public Drawing DefaultGeometry => GetGeometry(GuiSettings.Instance.IsCutAwayActive);

        public Drawing GetGeometry(bool cutAwayState)
        {
            // Example: true reads the Geometry entry and false reads GeometryNoCutAway, so both
            // variants can be cached at once.
            string key = cutAwayState ? "Geometry" : "GeometryNoCutAway";

            // The factory runs only when the key has no entry; an override of GetDefaultGeometryA
            // supplies the drawing.
            return Cache.GetOrAdd<Drawing>(key, () => GetDefaultGeometryA(cutAwayState));
        }

        /// <summary>
        /// Returns null unless overridden, so a component without geometry yields no drawing.
        /// </summary>
        public virtual Drawing GetDefaultGeometryA(bool cutAway)
        {
            return null;
        }

        public override void RefreshPolo()
        {
            // Cached drawings are disposed before the base refresh runs.
            ReleaseGeometryCache();
            base.RefreshPolo();
        }

        /// <summary>
        /// Drops every subscriber, so the delegate no longer references their handlers; Dispose
        /// does not do this.
        /// </summary>
        public virtual void DisposeEvents()
        {
            if (RequestRenderEvent != null)
            {
                RequestRenderEvent = null;
            }
        }

        private void invokeRequestRender()
        {
            Render(new RenderRequestEventArgs(this));
        }

        private ValidityStatus checkErrorsOrWarnings()
        {
            ValidityStatus statusCheck = new ValidityStatus();
            // Stops at the first error or warning, since only whether one exists matters here.
            updateValidityMessage(statusCheck, stopOnFirstError: true, stopOnFirstErrorOrWarning: true, isTemporaryStatus: true);
            return statusCheck;
        }

        private ValidityStatus checkErrors()
        {
            ValidityStatus statusCheck = new ValidityStatus();
            // Stops at the first error; warnings do not end this check.
            updateValidityMessage(statusCheck, stopOnFirstError: true, stopOnFirstErrorOrWarning: false, isTemporaryStatus: true);
            return statusCheck;
        }

        private ValidityStatus checkWarnings()
        {
            ValidityStatus statusCheck = new ValidityStatus();
            // Sets only stopOnFirstErrorOrWarning; how the flags are honoured depends on the
            // override of updateValidityMessage.
            updateValidityMessage(statusCheck, stopOnFirstError: false, stopOnFirstErrorOrWarning: true, isTemporaryStatus: true);
            return statusCheck;
        }
    } // class GearDesignComponent
}
