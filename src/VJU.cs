/*
 * Wraps one invalid-design message with how many designs it invalidated, and shows the message
 * with its repeated errors or warnings header lines stripped.
 */
using CALLEMEX.MathUtility;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    [System.ComponentModel.Description("Reasons For Invalid Designs")]
    public sealed class VJU : HDV
    {
        private readonly string message;
        private readonly int count;

        public VJU(string message,int count)
        {
            this.message=message;
            this.count=count;
        }

        public string EKRT => message;

        /// <summary>
        /// A message starting with "Errors:" loses every "Design has errors!" line and any other
        /// message loses the warnings line; a null message throws NullReferenceException.
        /// </summary>
        [SFL("Status Message")]
        public string KFS => 
            message.StartsWith("Errors:")
                ? RemoveAll(message,"Design has errors!\r\n") 
                : RemoveAll(message,"Design has warnings!\r\n");

        private string RemoveAll(string text,string toRemove)
        {
            int index;
            // The search restarts from the beginning after each removal, so an occurrence formed
            // by joining the remaining text is removed too.
            do
            {
                index=text.IndexOf(toRemove,System.StringComparison.Ordinal);
                if(index!=-1)
                {
                    text=text.Remove(index,toRemove.Length);
                }
            } while(index!=-1);
            return text;
        }

        [SFL("Number of Invalidated Designs")]
        public int QKRT => count;
        public override string Name => message.ToString();
    }
}
