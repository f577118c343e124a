/*
 * The HAL overload runs the base first, then fills a fresh Status through the overridable overload
 * and passes it to status.FZRG.
 */
namespace CALLEMEX
{
    public abstract class ViewModelObjectBase : HDV
    {
        protected override void updateStatus(HAL status)
        {
            base.updateStatus(status);
            var viewModelStatus = new Status();
            updateStatus(viewModelStatus);
            status.FZRG(viewModelStatus);
        }

        protected virtual void updateStatus(Status status)
        {
        }
    }
}
