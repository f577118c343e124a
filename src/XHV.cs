using System;

namespace CALLEMEX
{
    // A call-back receiver that runs the action when called back.
    public sealed class XHV : ZSO
    {
        private readonly Action action;

        public XHV(Action action)
        {
            this.action = action;
        }

        public void CallBack(object sender) => action?.Invoke();
    }
}
