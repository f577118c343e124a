/*
 * A method-only attribute carrying an ApiName string, which stays null unless set.
 */
using System;

namespace CALLEMEX
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class WUL : Attribute
    {
        public string ApiName { get; set; }
    }
}
